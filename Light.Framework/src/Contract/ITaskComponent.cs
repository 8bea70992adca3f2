/*
 * Task component contract that adds lookup by Code, implemented by TaskComponent.
 */
using Light.Framework.Model;

namespace Light.Framework.Contract
{
    /// <summary>
    /// 权限项组件
    /// </summary>
    public interface ITaskComponent : IComponent<Task>
    {
        Task GetTaskByCode(string code);
    }
}
