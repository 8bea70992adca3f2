/*
 * Tests the user component's create, update, delete, password, search and login rules against the
 * database. The constructor keeps an organization and a user with the password secret from Db, and
 * the tests then switch ServerApplication.User, because the outcomes depend on who is acting: the
 * acting user's own record is refreshed on update, an ordinary user's search is limited to its
 * organization, and system users are protected from change and deletion. LoginLogs counts
 * login-type log entries that mention a user's name.
 */
using System.Collections.Generic;
using System.Linq;
using Light.Framework.Castle;
using Light.Framework.Contract;
using Light.Framework.Model;
using Light.Utility;
using Light.Utility.Security;
using NHibernate.Criterion;
using Xunit;

namespace Light.Tests.Framework
{
    public class UserTests
    {
        private readonly IUserComponent users;
        private readonly Organization org;
        private readonly User super;

        public UserTests()
        {
            Db.Start();
            users = ServerApplication.ComponentFactory.Create<IUserComponent>();
            org = Db.Organization();
            super = Db.User(org, true, "secret");
        }

        private static int LoginLogs(string name)
        {
            // Logout also writes a login-type entry, as the login test's third count shows.
            return EntityMediator<Log>.Count(Restrictions.And(Restrictions.Eq("LogType", LogType.Login), Restrictions.Like("Content", "%" + name + "%")));
        }

        [Fact]
        public void CreateUpdateAndDeleteKeepTheirRules()
        {
            ServerApplication.User = super;
            // Creating a user with a name already in use is refused.
            Assert.Equal("此用户名已被使用，请重新输入！", users.Create(new User { Name = super.Name, Organization = org }).Message);
            User plain = new User { Name = Db.Unique("p"), Organization = org, Password = Base64StringCryptor.Encrypt("x") };
            Assert.True(users.Create(plain).IsSucced);
            User system = Db.User(org, false);
            system.IsSystem = true;
            // Marking a user as system goes through Update, which succeeds while the acting user
            // is super.
            Assert.True(users.Update(system).IsSucced);

            plain.Name = super.Name;
            // Renaming to a name already in use is refused on update as well.
            Assert.Equal("此用户名已被使用，请重新输入！", users.Update(plain).Message);
            User me = users.GetUserByName(super.Name);
            me.RealName = "超级";
            Assert.True(users.Update(me).IsSucced);
            // Updating the acting user's own record refreshes ServerApplication.User.
            Assert.Equal("超级", ((User)ServerApplication.User).RealName);
            Assert.Equal(super.Phone, users.GetUserByPhone(super.Phone).Phone);
            Assert.Null(users.GetUserByName(Db.Unique("none")));

            // The acting user cannot delete itself, and a system user cannot be deleted.
            Assert.Equal("安全性措施,禁止当前操作！", users.Delete(me).Message);
            Assert.Equal("系统用户，不允许删除！", users.Delete(system).Message);
            ServerApplication.User = Db.User(org, false);
            // Once an ordinary user is acting, the system user cannot be modified either.
            Assert.Equal("系统用户，不允许修改！", users.Update(system).Message);
            Assert.True(users.Delete(users.Get(plain.ID)).IsSucced);
            Assert.Null(users.Get(plain.ID));
            // Deleting by an ID that no longer exists reports that no record matches.
            Assert.Equal("没有符合条件的记录！", users.Delete(plain.ID).Message);
        }

        [Fact]
        public void PasswordsChangeAndReset()
        {
            Assert.Equal("原密码输入错误！", users.ChangePassword(super.Name, "wrong", "new").Message);
            Assert.Equal("密码修改成功！", users.ChangePassword(super.Name, "secret", "new").Message);
            // Passwords are stored encrypted with Base64StringCryptor, so decrypting shows the new
            // value.
            Assert.Equal("new", Base64StringCryptor.Decrypt(users.GetUserByName(super.Name).Password));
            Assert.Equal("密码重置成功！", users.ResetPassword(super.Name, "again").Message);
            // ResetPassword by name or by ID needs no old password, unlike ChangePassword.
            Assert.Equal("密码重置成功！", users.ResetPassword(super.ID, "third").Message);
            Assert.Equal("third", Base64StringCryptor.Decrypt(users.GetUserByName(super.Name).Password));
            Assert.Equal("此用户名不存在！", users.ResetPassword(Db.Unique("none"), "x").Message);
            // A missing name and a missing ID give different messages.
            Assert.Equal("此用户不存在！", users.ResetPassword(-1, "x").Message);
            Assert.Equal("此用户名不存在！", users.ChangePassword(Db.Unique("none"), "x", "y").Message);
        }

        [Fact]
        public void SearchKeepsOrdinaryUsersToTheirOrganization()
        {
            User mate = Db.User(org, false);
            Db.User(Db.Organization(), false);
            ServerApplication.User = mate;
            int total;
            // With a page size of 1000, an ordinary user's search returns users of its own
            // organization only, and never a super user.
            IList<User> seen = users.Search(new SearchArgs(), 1, 1000, out total);
            Assert.Contains(seen, u => u.ID == mate.ID);
            Assert.DoesNotContain(seen, u => u.IsSuper || u.Organization.ID != org.ID);
            ServerApplication.User = super;
            // The search fields cover both the name and the phone number.
            Assert.Contains(users.Search(new SearchArgs(super.Name, users.SearchFields), 1, 10, out total), u => u.ID == super.ID);
            Assert.Contains(users.Search(new SearchArgs(super.Phone, users.SearchFields), 1, 10, out total), u => u.ID == super.ID);
        }

        [Fact]
        public void LoginAndLogout()
        {
            OperateResult byName = users.Login(super.Name, "secret");
            Assert.True(byName.IsSucced);
            Assert.Equal("登录成功！", byName.Message);
            Assert.Equal(super.ID, ServerApplication.User.ID);
            Assert.Equal(1, LoginLogs(super.Name));
            // Login accepts the phone number as well as the name; LoginTimes counts both logins,
            // and TimeLastLogin is set.
            Assert.True(users.Login(super.Phone, "secret").IsSucced);
            User stored = users.GetUserByName(super.Name);
            Assert.Equal(2, stored.LoginTimes);
            Assert.NotNull(stored.TimeLastLogin);

            users.Logout();
            Assert.Null(ServerApplication.User);
            // Logout clears the user and adds a third login-type entry.
            Assert.Equal(3, LoginLogs(super.Name));

            Assert.Equal("输入的用户名或密码有误！", users.Login(super.Name, "wrong").Message);
            User ordinary = Db.User(org, false, "pw");
            // This ordinary user is refused with the term-expired message even with the right
            // password, while the super user got through, and no user is set.
            OperateResult expired = users.Login(ordinary.Name, "pw");
            Assert.False(expired.IsSucced);
            Assert.Equal("使用期限已到，请联系软件供应商充值！", expired.Message);
            Assert.Null(ServerApplication.User);
        }
    }
}
