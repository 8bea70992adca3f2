/*
 * Log-specific component: searches restricted to one LogType, a delete that records who cleared
 * which log type, and a search-field list limited to log content.
 */
using System.Collections.Generic;
using Light.Framework.Contract;
using Light.Framework.Model;
using NHibernate.Criterion;
using Light.Utility;
using Light.Framework.Castle;

namespace Light.Framework.Component
{
    public class LogComponent : BaseComponent<Light.Framework.Model.Log>, Light.Framework.Contract.ILogComponent
    {

        public IList<Log> Search(SearchArgs args, int pageIndex, int pageSize, out int totalResult, LogType type)
        {
            // Builds its own criterion, so unlike the base searches no organization restriction is
            // added for non-super users.
            ICriterion exp = NHibernate.Criterion.Restrictions.Eq("LogType", type);
            if (args != null && args.ToCriterion<Log>() != null)
            {
                exp = NHibernate.Criterion.Restrictions.And(exp, args.ToCriterion<Log>());
            }
            return Search(exp, pageIndex, pageSize, out totalResult);

        }

        public override OperateResult Delete(IList<Log> models)
        {
            this.NeedLog = false;
            OperateResult operateResult = base.Delete(models);
            // base.Delete fails for an empty list, so models[0] is only read when at least one log
            // was deleted; the first item's log type names the cleared log.
            if (operateResult.IsSucced)
            {
                ServerApplication.Logger.LogOperation("用户【" + ServerApplication.User.Name + "】清空【" + EnumHelper.GetEnumDesc(models[0].LogType) + "日志】");
            }
            return operateResult;
        }

        public override Dictionary<string, string> SearchFields
        {
            get
            {
                // Clears and refills the shared base dictionary on every read, so Content is the
                // only field offered.
                base.SearchFields.Clear();
                base.SearchFields.Add("内容", "Content");
                return base.SearchFields;
            }
        }
    }
}
