/*
 * Reads and writes SysParameter rows directly through ActiveRecordMediator, without
 * BaseComponent's validation, organization filter or operation logging. Get looks a row up by
 * primary key, while GetValue queries the Key property and returns an empty string when nothing
 * matches. Save and Delete catch every exception and report it as a failed OperateResult carrying
 * the exception message.
 */
using System;
using System.Collections.Generic;
using Castle.ActiveRecord;
using Light.Framework.Model;
using Light.Utility;

namespace Light.Framework.Component
{
    public class SysParameterComponent : Light.Framework.Contract.ISysParameterComponent
    {
        public SysParameter Get(string key)
        {
            return ActiveRecordMediator<SysParameter>.FindByPrimaryKey(key);
        }
        public string GetValue(string key)
        {
            var m = ActiveRecordMediator<SysParameter>.FindFirst(NHibernate.Criterion.Restrictions.Eq("Key", key));

            if (m != null) return m.Value;
            return string.Empty;
        }

        public IList<SysParameter> Get()
        {
            return ActiveRecordMediator<SysParameter>.FindAll();
        }

        #region 保存
        public OperateResult Save(string key, string value)
        {
            var r = new OperateResult();
            try
            {
                // An existing row keeps its other fields and takes the new value.
                var m = Get(key) ?? new SysParameter { Key = key };
                m.Value = value;
                m.Save();
                r.IsSucced = true;
                r.Message = "保存成功！";
            }
            catch (Exception ex)
            {
                r.IsSucced = false;
                r.Message = "保存失败！" + ex.Message;
            }
            return r;
        }

        public OperateResult Save(params SysParameter[] models)
        {
            var r = new OperateResult();
            try
            {
                // Saves the models in order and stops at the first exception, reporting failure
                // with its message.
                foreach (var m in models)
                    m.Save();
                r.IsSucced = true;
                r.Message = "保存成功！";
            }
            catch (Exception ex)
            {
                r.IsSucced = false;
                r.Message = "保存失败！" + ex.Message;
            }
            return r;
        }
        #endregion 保存

        #region 删除
        public OperateResult Delete(string key)
        {
            // An unknown key passes null on to the overload below, and any exception that raises
            // becomes a failed result.
            SysParameter m = Get(key);
            return Delete(m);
        }
        public OperateResult Delete(SysParameter model)
        {
            var r = new OperateResult();
            try
            {
                // Flushes immediately, so a database error such as a constraint violation surfaces
                // here and is caught.
                ActiveRecordMediator.DeleteAndFlush(model);
                r.IsSucced = true;
                r.Message = "删除成功！";
            }
            catch (Exception ex)
            {
                r.IsSucced = false;
                r.Message = "删除失败！" + ex.Message;
            }
            return r;
        }
        #endregion 删除

    }


}
