/*
 * User component contract adding sign-in and sign-out, password change, password reset by name or
 * by id, and lookups by name or phone. These sit on top of the generic CRUD of IComponent<User>.
 */
using Light.Framework.Model;
using Light.Utility;

namespace Light.Framework.Contract
{
    /// <summary>
    /// 用户组件
    /// </summary>
    public interface IUserComponent : IComponent<User>
    {
        OperateResult Login(string username, string password);

        void Logout();

        OperateResult ChangePassword(string username, string oldpassword, string newpassword);

        OperateResult ResetPassword(string username, string newpassword);

        OperateResult ResetPassword(int id, string newpassword);

        User GetUserByName(string name);

        User GetUserByPhone(string phone);
    }
}
