/*
 * Persists a role in the Roles table with a name, remark, system and super-user flags, and a
 * many-to-many list of Task objects. HasTask answers permission checks either by comma-separated
 * codes or by a Task object, and roles compare equal by ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Castle.ActiveRecord;
using Light.Utility;

namespace Light.Framework.Model
{
    /// <summary>
    /// 角色类
    /// </summary>
    [Traceable]
    [ActiveRecord("Roles")]
    [DisplayName("角色")]
    public class Role : Entity
    {
        /// <summary>
        /// 角色名称
        /// </summary>
        private string name;

        [DisplayName("角色名称")]
        [Property("FName")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string remark;

        [DisplayName("备注")]
        [Property]
        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }

        /// <summary>
        /// 是否系统角色（true不可改动，false可更改）
        /// </summary>
        private bool isSystem;

        [DisplayName("系统角色")]
        [Property]
        public bool IsSystem
        {
            get { return isSystem; }
            set { isSystem = value; }
        }

        /// <summary>
        /// 是否超级管理员
        /// </summary>
        private bool isSuper = false;

        [Property]
        public bool IsSuper
        {
            get { return isSuper; }
            set { isSuper = value; }
        }

        private IList tasks = new List<Task>();

        /// <summary>
        /// The collection is loaded and saved through the R_Role_Task join table, with Role_ID
        /// pointing to this role and Task_ID to each task.
        /// </summary>
        [HasAndBelongsToMany(typeof(Task), Table = "R_Role_Task", ColumnRef = " Task_ID ", ColumnKey = " Role_ID ")]
        public IList Tasks
        {
            get { return tasks; }
            set { tasks = value; }
        }


        /// <summary>
        /// 是否包含某种权限。
        /// </summary>
        /// <param name="taskCode">固定权限</param>
        /// <returns></returns>
        public bool HasTask(string taskCode)
        {
            // A null or empty code means no requirement, so the check passes even for a role with
            // no tasks.
            if (string.IsNullOrEmpty(taskCode)) return true;
            // Any one listed code is enough: for "view, EDIT" a task whose Code is "edit" matches,
            // since each part is trimmed and both sides are upper-cased.
            string[] tasks = taskCode.Split(',');

            // Iterates the field through this., because the local array above reuses the name
            // tasks.
            foreach (Task item in this.tasks)
            {
                foreach (string t in tasks)
                {
                    if (item.Code.ToUpper() == t.Trim().ToUpper())
                        return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 是否包含任务
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public bool HasTask(Task task)
        {
            return tasks.Contains(task);
        }

        public override bool Equals(object obj)
        {
            Role other = obj as Role;
            return other != null && other.ID == this.ID;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
