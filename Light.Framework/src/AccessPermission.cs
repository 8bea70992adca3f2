/*
 * Defines a code-access-style permission object that checks a logged-in user against a
 * semicolon-separated list of task codes. Demand reads the current user from ServerApplication,
 * rejects a missing user, and then requires either any one task or all tasks, depending on the
 * demand-all flag. When the check fails, it resolves a task component from the shared component
 * factory to put readable task names into the denial message. ToXml and FromXml round-trip the
 * three fields as attributes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;
using Light.Framework.Castle;
using Light.Framework.Contract;

namespace Light.Framework
{
    [Serializable]
    public class AccessPermission : IPermission, IUnrestrictedPermission
    {
        /// <summary>
        /// Reported only through IsUnrestricted; Demand does not read it.
        /// </summary>
        private bool _unrestricted = true;
        /// <summary>
        /// Null or empty means Demand only checks that a user is logged in.
        /// </summary>
        private string _taskCodes = null;
        /// <summary>
        /// False means holding any one listed task is enough; true means every listed task is
        /// required.
        /// </summary>
        private bool _demandAll = false;
        public AccessPermission(bool unrestricted, string taskCodes)
        {
            _unrestricted = unrestricted;
            _taskCodes = taskCodes;
        }
        public AccessPermission(bool unrestricted, string taskCodes, bool demandAll)
            : this(unrestricted, taskCodes)
        {
            _demandAll = demandAll;
        }
        /// <summary>
        /// Leaves task codes null, so Demand on this instance only checks that a user is logged in.
        /// </summary>
        public AccessPermission(PermissionState state)
        {
            _unrestricted = (state == PermissionState.Unrestricted);
        }

        public IPermission Copy()
        {
            return new AccessPermission(_unrestricted, _taskCodes, _demandAll);
        }
        public virtual void Demand()
        {
            IUser _user = ServerApplication.User;
            if (_user == null)
                throw new AccessSecurityException("因为未执行登录或者身份未验证，用户访问已被拒绝。");
            // An AppUser passes without any task check, as does any user when no codes are set.
            if (!String.IsNullOrEmpty(_taskCodes) && !(_user is AppUser))
            {
                // Codes are split on ';', so "a;b" names two tasks.
                string[] _tasks = _taskCodes.Split(';');
                int heldCount = 0;
                List<string> missingTasks = new List<string>();
                // Used only to look up display names for tasks the user lacks.
                ITaskComponent tc = ServerApplication.ComponentFactory.Create<ITaskComponent>();
                foreach (string s in _tasks)
                {
                    if (_user.HasTask(s))
                    {
                        // In any-mode the first held task returns at once. In all-mode it is
                        // counted and the loop keeps going, so every missing task is collected.
                        if (_demandAll)
                            heldCount += 1;
                        else
                            return;
                    }
                    else
                    {
                        missingTasks.Add(tc.GetTaskByCode(s).Name + "(" + s + ")");
                    }
                }
                // This only succeeds in all-mode with every task held. In any-mode, reaching here
                // means none were held, so heldCount is 0 and the demand fails. For "a;b" in
                // all-mode with only a held, heldCount is 1, not 2, and the message lists b.
                if (heldCount == _tasks.Length)
                    return;
                throw new AccessSecurityException("用户 (" + _user.Name + ") 访问已被拒绝，需要获得权限 [" + string.Join("、", missingTasks.ToArray()) + "] 才能执行此操作。");
            }
        }
        public bool IsSubsetOf(IPermission target)
        {
            return false;
        }
        public IPermission Intersect(IPermission target)
        {
            return null;
        }
        public IPermission Union(IPermission target)
        {
            return null;
        }
        /// <summary>
        /// Attributes that are absent keep the current field values. Boolean.Parse throws
        /// FormatException on text other than true or false.
        /// </summary>
        public void FromXml(SecurityElement elem)
        {
            if (elem == null)
                throw new ArgumentNullException("elem");

            string s = elem.Attribute("Unrestricted");
            if (s != null)
                _unrestricted = Boolean.Parse(s);

            s = elem.Attribute("TaskCodes");
            if (s != null)
                _taskCodes = s;

            s = elem.Attribute("DemandAll");
            if (s != null)
                _demandAll = Boolean.Parse(s);
        }
        public SecurityElement ToXml()
        {
            SecurityElement esd = new SecurityElement("IPermission");
            esd.AddAttribute("class", this.GetType().AssemblyQualifiedName);
            esd.AddAttribute("version", "1");
            esd.AddAttribute("Unrestricted", _unrestricted.ToString());
            // Omitted when null, so FromXml on that element keeps whatever task codes the target
            // already has.
            if (_taskCodes != null)
                esd.AddAttribute("TaskCodes", _taskCodes);
            esd.AddAttribute("DemandAll", _demandAll.ToString());
            return esd;
        }
        public bool IsUnrestricted()
        {
            return _unrestricted;
        }
    }
}
