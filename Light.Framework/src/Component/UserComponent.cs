/*
 * Applies business rules for user accounts on top of the generic BaseComponent<User>. Create,
 * update and delete check for duplicate names, system users and self-deletion before calling the
 * base operations, and searches are narrowed for non-super users. Login, logout and the password
 * methods read and write the current user through ServerApplication.User and record each outcome
 * with ServerApplication.Logger. Passwords are stored through Base64StringCryptor: login and
 * password change compare the decrypted stored value with the input, and new passwords are
 * encrypted before UpdateAndFlush.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Light.Utility;
using Light.Utility.Security;
using Light.Framework.Model;
using Light.Framework.Contract;
using Light.Framework.Castle;
using NHibernate.Criterion;

namespace Light.Framework.Component
{
    public class UserComponent : BaseComponent<User>, IUserComponent
    {
        public override OperateResult Create(User obj)
        {
            OperateResult result = new OperateResult();
            // The name must be unique among all users; a duplicate returns a failed result without
            // calling the base create.
            int res = EntityMediator<User>.Count(Restrictions.Eq("Name", obj.Name));
            if (res > 0)
            {
                result.IsSucced = false;
                result.Message = "此用户名已被使用，请重新输入！";
            }
            else
            {
                result = base.Create(obj);
            }
            return result;
        }

        public override OperateResult Update(User obj)
        {
            OperateResult result = new OperateResult();
            // Only super users may change a system user.
            if (!ServerApplication.User.IsSuper && obj.IsSystem)
            {
                result.IsSucced = false;
                result.Message = "系统用户，不允许修改！";
                return result;
            }
            // The duplicate check excludes the user's own ID, so saving a user whose name is
            // unchanged passes.
            int res = EntityMediator<User>.Count(Restrictions.And(Restrictions.Eq("Name", obj.Name),Restrictions.Not(Restrictions.Eq("ID", obj.ID))));
            if (res > 0)
            {
                result.IsSucced = false;
                result.Message = "此用户名已被使用，请重新输入！";
            }
            else
            {
                result = base.Update(obj);
                // If the edited user is the one logged in, the current user is replaced with the
                // saved object so the change shows at once.
                if (result.IsSucced && obj.ID == ServerApplication.User.ID)
                {
                    ServerApplication.User = obj;
                }
            }
            return result;
        }

        public override OperateResult Delete(User obj)
        {
            OperateResult result = new OperateResult();
            // The logged-in user cannot delete their own account, and system users cannot be
            // deleted; a null obj skips both checks and goes straight to base.Delete.
            if (obj != null && obj.ID == ServerApplication.User.ID)
            {
                result.IsSucced = false;
                result.Message = "安全性措施,禁止当前操作！";
                return result;
            }
            if (obj != null && obj.IsSystem)
            {
                result.IsSucced = false;
                result.Message = "系统用户，不允许删除！";
                return result;
            }
            return base.Delete(obj);
        }

        protected override IList<User> Search(DetachedCriteria criterion, int pageIndex, int pageSize, out int totalResult)
        {
            // Non-super users see only non-super users in their own organization; super users are
            // unrestricted.
            if (!ServerApplication.User.IsSuper)
            {
                criterion.Add(Restrictions.Eq("IsSuper", false));
                criterion.Add(Restrictions.Eq("Organization", ServerApplication.User.Organization));
            }
            return base.Search(criterion, pageIndex, pageSize, out totalResult);
        }

        public User GetUserByName(string name)
        {
            // Returns null when no user matches; the result is passed to ServerApplication.Evit
            // before it is returned.
            User obj = EntityMediator<User>.FindByProperty("Name", name);
            ServerApplication.Evit(obj);
            return obj;
        }

        public User GetUserByPhone(string phone)
        {
            User obj = EntityMediator<User>.FindByProperty("Phone", phone);
            ServerApplication.Evit(obj);
            return obj;
        }

        public OperateResult Login(string username, string password)
        {
            OperateResult result = new OperateResult();
            User user = this.GetUserByName(username);
            // The name is tried first, then the same input as a phone number.
            if (user == null)//手机登陆
                user = this.GetUserByPhone(username);
            if (user != null && Base64StringCryptor.Decrypt(user.Password) == password)
            {
                // Expiry blocks login only when the user is not super, the organization is not
                // free, the application is not permanent and the organization's TimeExpire has
                // passed. For example, a TimeExpire of yesterday with all three flags false is
                // rejected.
                if (!user.IsSuper && !user.Organization.IsFree && !ServerApplication.IsPermanent && user.Organization.TimeExpire < DateTime.Now)
                {
                    result.IsSucced = false;
                    result.Message = "使用期限已到，请联系软件供应商充值！";
                }
                else
                {
                    result.IsSucced = true;
                    result.Message = "登录成功！";
                    // A successful login saves the login stats before making this user current.
                    user.IsGuest = false;
                    user.TimeLastLogin = DateTime.Now;
                    user.LoginTimes += 1;
                    user.Update();
                    ServerApplication.User = user;
                    string str = "用户【" + user.Name + "】" + result.Message;
                    // The IP is appended only when running inside a web request.
                    if (System.Web.HttpContext.Current != null)
                    {
                        str += string.Format(" IP：{0}({1})", System.Web.HttpContext.Current.Request.UserHostAddress, WebHelper.GetBelongsInfo());
                    }
                    ServerApplication.Logger.LogLogin(str);
                }
            }
            else
            {
                result.IsSucced = false;
                result.Message = "输入的用户名或密码有误！";
            }
            return result;
        }

        public override System.Collections.Generic.Dictionary<string, string>  SearchFields
        {
            get
            {
                // Rebuilt on every read, mapping each display label to the entity property that is
                // searched.
                base.SearchFields.Clear();
                base.SearchFields.Add("名称", "Name");
                base.SearchFields.Add("邮箱", "Email");
                base.SearchFields.Add("真实姓名", "RealName");
                base.SearchFields.Add("电话", "Phone");
                base.SearchFields.Add("地址", "Address");
                return base.SearchFields;
            }
        }

        public void Logout()
        {
            // Does nothing when no user is logged in.
            if (ServerApplication.User != null)
            {
                string str = "用户【" + ServerApplication.User.Name + "】已安全退出！";
                if (System.Web.HttpContext.Current != null)
                {
                    str += " IP：" + System.Web.HttpContext.Current.Request.UserHostAddress;
                }
                ServerApplication.Logger.LogLogin(str);
                ServerApplication.User = null;
            }
        }

        public OperateResult ChangePassword(string username, string oldpassword, string newpassword)
        {
            OperateResult result = new OperateResult();
            // The old password must match the decrypted stored one. Only CustomException becomes a
            // failed result; other exceptions propagate.
            User user =this.GetUserByName(username);
            if (user == null)
            {
                result.IsSucced = false;
                result.Message = "此用户名不存在！";
            }
            else if (Base64StringCryptor.Decrypt(user.Password) != oldpassword)
            {
                result.IsSucced = false;
                result.Message = "原密码输入错误！";
            }
            else
            {
                try
                {
                    user.Password = Base64StringCryptor.Encrypt(newpassword);
                    user.UpdateAndFlush();
                    result.IsSucced = true;
                    result.Message = "密码修改成功！";
                    ServerApplication.Logger.LogOperation("用户【" + user.Name + "】" + result.Message);
                }
                catch (CustomException ex)
                {
                    result.IsSucced = false;
                    result.Message = "密码修改失败：" + ex.Message;
                    ServerApplication.Logger.LogError("用户【" + user.Name + "】" + result.Message);
                }
            }
            return result;
        }

        public OperateResult ResetPassword(string username,string newpassword)
        {
            OperateResult result = new OperateResult();
            // Resets by user name without checking the old password.
            User user = this.GetUserByName(username);
            if (user == null)
            {
                result.IsSucced = false;
                result.Message = "此用户名不存在！";
            }
            else
            {
                try
                {
                    user.Password = Base64StringCryptor.Encrypt(newpassword);
                    user.UpdateAndFlush();
                    result.IsSucced = true;
                    result.Message = "密码重置成功！";
                    ServerApplication.Logger.LogOperation("用户【" + user.Name + "】" + result.Message);
                }
                catch (CustomException ex)
                {
                    result.IsSucced = false;
                    result.Message = "密码重置失败：" + ex.Message;
                    ServerApplication.Logger.LogError("用户【" + user.Name + "】" + result.Message);
                }
            }
            return result;
        }

        public OperateResult ResetPassword(int id, string newpassword)
        {
            OperateResult result = new OperateResult();
            // Same reset as the name-based overload, but the user is looked up by ID.
            User user = this.Get(id);
            if (user == null)
            {
                result.IsSucced = false;
                result.Message = "此用户不存在！";
            }
            else
            {
                try
                {
                    user.Password = Base64StringCryptor.Encrypt(newpassword);
                    user.UpdateAndFlush();
                    result.IsSucced = true;
                    result.Message = "密码重置成功！";
                    ServerApplication.Logger.LogOperation("用户【" + user.Name + "】" + result.Message);
                }
                catch (CustomException ex)
                {
                    result.IsSucced = false;
                    result.Message = "密码重置失败：" + ex.Message;
                    ServerApplication.Logger.LogError("用户【" + user.Name + "】" + result.Message);
                }
            }
            return result;
        }

    }
}
