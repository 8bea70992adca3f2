/*
 * Acts as the built-in system user: creating one installs it as ServerApplication.User, and
 * disposing it sets that slot back to null.
 */
using System;
using Castle.Windsor;
using Light.Framework.Model;
using Light.Framework.Castle;

namespace Light.Framework
{
    public class AppUser : User, IDisposable
    {
        public AppUser()
        {
            Name = "系统用户";
            IsApprole = true;
            ServerApplication.User = this;
        }

        public void Dispose()
        {
            ServerApplication.User = null;
        }
    }
}
