/*
 * The signed-in user as held per thread in ServerApplication.User. Logger uses its Organization to
 * file log rows.
 */
using Light.Framework.Model;

namespace Light.Framework.Contract
{
    /// <summary>
    /// 当前用户
    /// </summary>
    public interface IUser
    {
        int ID { get; }

        string Name { get; }

        bool IsSuper { get; }

        Organization Organization { get; }

        bool HasTask(string taskCode);
    }
}
