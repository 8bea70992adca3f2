/*
 * Task component that adds lookup by Code on top of the generic component.
 */
using Light.Framework.Castle;
using Light.Framework.Contract;
using Light.Framework.Model;

namespace Light.Framework.Component
{
    public class TaskComponent : BaseComponent<Task>, ITaskComponent
    {
        /// <summary>
        /// 编码为 code 的权限项，没有则为 null
        /// </summary>
        public Task GetTaskByCode(string code)
        {
            Task obj = EntityMediator<Task>.FindByProperty("Code", code);
            // Evicting detaches the found Task from the session, so later changes to it are not
            // flushed by that session.
            ServerApplication.Evit(obj);
            return obj;
        }
    }
}
