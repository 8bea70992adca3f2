using System.ComponentModel;
using Castle.ActiveRecord;
using Light.Utility;

namespace Light.Framework.Model
{
    /// <summary>
    /// 任务项的状态
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// Enable is the first member, so a new Task starts as Enable.
        /// </summary>
        Enable,
        Disable
    }

    /// <summary>
    /// 角色权限类
    /// </summary>
    [ActiveRecord]
    [DisplayName("权限项")]
    [Traceable]
    public class Task : Entity
    {
        /// <summary>
        /// 权限编码
        /// </summary>
        private string taskCode;

        [Property]
        public string Code
        {
            get { return taskCode; }
            set { taskCode = value; }
        }

        /// <summary>
        /// 权限名称
        /// </summary>
        private string taskName;

        [Property("FName")]
        public string Name
        {
            get { return taskName; }
            set { taskName = value; }
        }

        /// <summary>
        /// 权限分类名称
        /// </summary>
        private string groupName;

        [Property]
        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string remark;

        [Property]
        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }

        private Status status;

        [Property]
        public Status Status
        {
            get { return status; }
            set { status = value; }
        }

        public string StatusDesc
        {
            get
            {
                return ReflectionHelper.GetEnumDescription<Status>(this.Status);
            }
        }

        /// <summary>
        /// Equality uses Code only: two Task objects with the same code are equal whatever their
        /// IDs, and share the Code's hash code. Role.HasTask(Task) depends on this.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Null or a non-Task object is never equal.
            Task other = obj as Task;
            return other != null && Code == other.Code;
        }
        public override int GetHashCode()
        {
            return Code == null ? 0 : Code.GetHashCode();
        }
    }
}
