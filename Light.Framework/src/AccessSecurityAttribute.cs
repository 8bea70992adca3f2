/*
 * Declarative security attribute for classes and methods: it holds a task-code string and a
 * demand-all flag and, when the runtime asks, turns them into an AccessPermission.
 */
using System;
using System.Security;
using System.Security.Permissions;
using System.Web;

namespace Light.Framework {
	[Serializable]
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
	public sealed class AccessSecurityAttribute : CodeAccessSecurityAttribute {

		private String _taskCodes = null;
		/// <summary>
		/// When false, AccessPermission admits a user who holds any one of the task codes.
		/// </summary>
		private bool demandAll = false;

		public AccessSecurityAttribute(SecurityAction action) : base(action) {
			// Every instance starts unrestricted, and CreatePermission passes that flag on to
			// AccessPermission.
			this.Unrestricted = true;
		}

		public String TaskCodes {
			get { return _taskCodes; }
			set { 
				_taskCodes = value;
			}
		}

		public bool DemandAll {
			get { return demandAll; }
			set { demandAll = value; }
		}

		public override IPermission CreatePermission() {
			return new AccessPermission(
				this.Unrestricted, this.TaskCodes, this.DemandAll);
		}
	}
}
