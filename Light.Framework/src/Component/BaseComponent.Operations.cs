/*
 * Create and Update for BaseComponent<T>. Each hands Excute the matching EntityMediator<T> method,
 * the entity and its OperateType, and returns Excute's OperateResult. Both methods are virtual and
 * carry an AccessSecurity demand.
 */
using System.Security.Permissions;
using Light.Framework.Castle;
using Light.Framework.Contract;
using Light.Utility;

namespace Light.Framework.Component
{
    public partial class BaseComponent<T> : IComponent<T> where T : class, IEntity, new()
    {
        [AccessSecurity(SecurityAction.Demand)]
        public virtual OperateResult Create(T obj)
        {
            return Excute(EntityMediator<T>.Create, obj, OperateType.Create);
        }

        [AccessSecurity(SecurityAction.Demand)]
        public virtual OperateResult Update(T obj)
        {
            return Excute(EntityMediator<T>.Update, obj, OperateType.Update);
        }
    }
}
