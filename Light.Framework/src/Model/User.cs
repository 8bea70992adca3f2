/*
 * Defines a user entity that Castle ActiveRecord persists to the Users table, keeping account,
 * contact and login data in private fields behind properties. Roles are loaded through a
 * many-to-many join table into one list. HasTask, HasRole, RoleNames and FriendlyName all read
 * that list, so replacing it through the Roles setter changes every one of their answers. Equality
 * for saved users compares IDs, while unsaved users fall back to the base class.
 */
namespace Light.Framework.Model
{

    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Collections.Generic;
    using Light;
    using Light.Utility;

    using global::Castle.ActiveRecord;

    /// <summary>
    ///  用户定义
    /// </summary>
    [Serializable]
    [Traceable]
    [ActiveRecord("Users")]
    [DisplayName("用户")]
    [ImportField]
    public class User : Entity, Contract.IUser
    {
        #region 字段
        private string name;
        private string realName;
        private string sex;
        private string phone;
        private bool isSystem;
        private bool isSuper;
        private string address;
        private string email;
        private string emailPassword;
        private string password;
        private int loginTimes;
        private bool isGuest;
        private DateTime? timeLastLogin;
        private bool isApprole;
        /// <summary>
        /// Starts as an empty List&lt;Role&gt;, so permission checks on a fresh user return false
        /// instead of failing; the Roles setter may swap in any IList.
        /// </summary>
        IList roles = new List<Role>();
        #endregion
        /// <summary>
        /// 用户名
        /// </summary>
        [Property("FName")]
        [DisplayName("用户名")]
        public string Name
        {
            // Stored in column FName rather than a column named after the property, and reused by
            // ToString and FriendlyName.
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// 真实姓名
        /// </summary>
        [Property]
        [DisplayName("真实姓名")]
        public string RealName
        {
            get { return this.realName; }
            set { this.realName = value; }
        }

        /// <summary>
        /// 性别
        /// </summary>
        [DisplayName("性别")]
        [Property]
        public string Sex
        {
            get { return this.sex; }
            set { this.sex = value; }
        }

        /// <summary>
        /// 手机号码
        /// </summary>
        [DisplayName("手机号码")]
        [Property]
        public string Phone
        {
            get { return this.phone; }
            set { this.phone = value; }
        }

        /// <summary>
        /// 是否系统
        /// </summary>
        [Property]
        public bool IsSystem
        {
            get { return this.isSystem; }
            set { this.isSystem = value; }
        }

        /// <summary>
        /// 是否系统管理员
        /// </summary>
        [Property]
        public bool IsSuper
        {
            get { return this.isSuper; }
            set { this.isSuper = value; }
        }


        /// <summary>
        /// 联系地址
        /// </summary>
        [Property]
        [DisplayName("联系地址")]
        public string Address
        {
            get { return this.address; }
            set { this.address = value; }
        }

        /// <summary>
        /// 邮箱
        /// </summary>
        [Property]
        [DisplayName("邮箱")]
        public string Email
        {
            get { return this.email; }
            set { this.email = value; }
        }

        /// <summary>
        /// 用于发送消息的密码(外部邮箱)
        /// </summary>
        [Property]
        public string EmailPassword
        {
            get { return this.emailPassword; }
            set { this.emailPassword = value; }
        }

        /// <summary>
        /// 登录密码
        /// </summary>
        [Property("FPassword")]
        public string Password
        {
            // Mapped to column FPassword and kept exactly as assigned.
            get { return this.password; }
            set { this.password = value; }
        }

        /// <summary>
        /// 登录次数
        /// </summary>
        [Property]
        public int LoginTimes
        {
            get { return this.loginTimes; }
            set { this.loginTimes = value; }
        }

        /// <summary>
        /// 是否为匿名用户
        /// </summary>
        public bool IsGuest
        {
            // Carries no Property attribute, so ActiveRecord does not map it and it stays in
            // memory only.
            get { return this.isGuest; }
            set { this.isGuest = value; }
        }

        /// <summary>
        /// 最后登录时间
        /// </summary>
        [Property]
        public DateTime? TimeLastLogin
        {
            get { return this.timeLastLogin; }
            set { this.timeLastLogin = value; }
        }

        /// <summary>
        /// Links users to roles through the R_User_Role table, with the user's key in User_ID and
        /// the role's key in Role_ID.
        /// </summary>
        [HasAndBelongsToMany(typeof(Role), Table = "R_User_Role", ColumnRef = " Role_ID ", ColumnKey = " User_ID ")]
        public IList Roles
        {
            get
            {
                return this.roles;
            }
            set
            {
                roles = value;
            }
        }

        /// <summary>是否拥有某个权限任务</summary>
        /// <param name="taskCode">权限的编码名称</param>
        public bool HasTask(string taskCode)
        {
            foreach(Role role in roles)
            {
                // The code is trimmed before each role is asked, so " X " behaves like "X"; the
                // loop stops at the first role that grants it, and with no roles taskCode is never
                // read.
                if (role.HasTask(taskCode.Trim())) return true;
            }
            return false;
        }

        /// <summary>是否拥有某个角色</summary>
        public bool HasRole(Role task)
        {
            // Membership uses the list's Contains, so a separately loaded Role counts only if
            // Role's own equality treats it as the same.
            return roles.Contains(task);
        }

        public string FriendlyName
        {
            // With Name "admin" and roles A and B, this yields "admin (A、B) " with a trailing
            // space; with no named roles it is just "admin".
            get { return Name + (!string.IsNullOrEmpty(RoleNames) ? " ("+RoleNames+") " : ""); }
        }

        public string RoleNames
        {
            get
            {
                var ls = new List<string>();
                // Null entries are skipped, so they add no empty names or extra separators.
                foreach (Role role in roles)
                    if (role != null)
                        ls.Add(role.Name);
                // Names are joined with "、"; an empty list gives "", which FriendlyName treats as
                // having no roles.
                return string.Join("、",ls.ToArray());
            }
        }

        public override  string ToString()
        {
            // Unlike FriendlyName, leaves the role names out.
            return Name;
        }

        /// <summary>
        /// 是否是流程中添加的用户
        /// </summary>
        public bool IsApprole
        {
            // Like IsGuest, this has no Property attribute and is not persisted.
            get { return this.isApprole; }
            set { this.isApprole = value; }
        }

        public override bool Equals(object obj)
        {
            var rtn = false;
            // A user that is still new, or any object that is not a User, is compared by the base
            // class instead of by ID.
            if (obj != null && obj is User && !IsNew)
            {
                // Two distinct instances loaded for the same row count as equal here.
                rtn = ID == (obj as User).ID;
            }
            else
            {
                rtn = base.Equals(obj);
            }
            return rtn;
        }


        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
