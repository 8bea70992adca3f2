/*
 * Stores a configuration entry keyed by a string: Key maps to the FKey primary-key column and
 * Value to FValue. It derives from the generic ActiveRecordBase rather than Entity, so it has no
 * ID, timestamps, organization or validation.
 */
using Castle.ActiveRecord;

namespace Light.Framework.Model
{
    /// <summary>
    /// 系统配置信息
    /// </summary>
    [ActiveRecord]
    public class SysParameter : ActiveRecordBase<SysParameter>
    {
        private string key;
        [PrimaryKey("FKey")]
        public string Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }

        private string value;
        [Property("FValue")]
        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                // this. selects the field, since value alone is the setter's parameter.
                this.value = value;
            }
        }

        private string desc;
        [Property]
        public string Description
        {
            get
            {
                return desc;
            }
            set
            {
                desc = value;
            }
        }
    }
}
