/*
 * Generic service layer for an entity type T, wrapping EntityMediator calls for fetching, paged
 * searching, counting, deleting and bulk importing. Filtered queries are built by GetCriterion or
 * GetDetachedCriteria, which add an Organization equality restriction for users who are not super
 * users, so ServerApplication.User must be set before they run. Writes go through Excute, which
 * validates the entity, runs the action in a transaction, turns exceptions into an OperateResult
 * message and writes an operation log for entities marked Traceable. Import validates every row,
 * then works in batches of SizePerBatch, using the overridable CreateCriterion and CreateFunc
 * hooks to skip rows that already exist.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Castle.ActiveRecord;
using Light.Framework.Model;
using NHibernate.Criterion;
using System.Text;
using Light.Framework.Castle;
using Light.Framework.Contract;
using Light.Utility;
using NHibernate;
using System.Security.Permissions;
using System.Data;

namespace Light.Framework.Component
{
    public partial class BaseComponent<T> where T : class, IEntity, new()
    {
        /// <summary>
        /// Sort orders applied by both paged Search overloads; callers can replace them through the
        /// ModelOrder property.
        /// </summary>
        private ModelOrder modelOrder = new ModelOrder();
        /// <summary>
        /// These two caches are filled lazily from a fresh T by OrderFields and SearchFields; while
        /// they stay empty, the entity is asked again on every access.
        /// </summary>
        private List<string> orderFields = new List<string>();
        private Dictionary<string, string> searchFields = new Dictionary<string, string>();
        /// <summary>
        /// Rows per batch in Import; with 50, a 120-row import runs as batches of 50, 50 and 20.
        /// </summary>
        protected int SizePerBatch = 50;//每批次数据数量
        #region 保存，更新和删除
        private bool needLog;
        protected bool NeedLog { get {return needLog; } set { needLog=value; }} //默认是false
        public virtual Dictionary<string, string> SearchFields
        {
            get
            {
                // The entity's dictionary is adopted only when it has entries, so an entity
                // without search fields leaves this empty and is queried again next time.
                if (searchFields.Count == 0)
                {
                    var o = new T();
                    var temp = o.GetSearchFields();
                    if (temp != null && temp.Keys.Count > 0)
                    {
                        searchFields = temp;
                    }
                }
                return searchFields;
            }
        }
        /// <summary>
        /// 查询
        /// </summary>
        public virtual List<string> OrderFields
        {
            get
            {
                if (orderFields.Count == 0)
                {
                    var o = new T();
                    var temp = o.GetOrderFields();
                    if (temp != null && temp.Keys.Count > 0)
                    {
                        // Only the dictionary's values are kept, in its enumeration order; the
                        // display keys are dropped.
                        orderFields = temp.Values.ToList();
                    }
                }
                return orderFields;
            }
        }
        public virtual ModelOrder ModelOrder
        {
            get
            {
                return modelOrder;
            }
            set
            {
                modelOrder = value;
            }
        }

        [AccessSecurity(SecurityAction.Demand)]
        public virtual OperateResult Delete(int id)
        {
            // Get returns null for an unknown id, which Delete(T) reports as no matching record
            // rather than throwing.
            return Delete(Get(id));
        }

        [AccessSecurity(SecurityAction.Demand)]
        public virtual OperateResult Save(T obj)
        {
            // An ID above zero marks a persisted entity; zero or a negative ID goes to Create.
            if (obj.ID > 0)
            {
                return Update(obj);
            }

            return Create(obj);
        }



        [AccessSecurity(SecurityAction.Demand)]
        public virtual OperateResult Delete(T obj)
        {
            // Starts as a failure, so the null case only needs its message filled in.
            var operateResult = new OperateResult(){IsSucced = false};

            if (obj == null) operateResult.Message = "没有符合条件的记录！";
            else operateResult = Excute(EntityMediator<T>.Delete, obj, OperateType.Delete);
             
            return operateResult;
        }

        /// <summary>
        /// Deletes the models one at a time, each in its own Excute transaction, so earlier
        /// deletions stay in place when a later one fails.
        /// </summary>
        public virtual OperateResult Delete(IList<T> models)
        {
            var rs = new OperateResult();

            bool result = true;
            if (models == null || models.Count == 0)
            {
                result = false;
                rs.Message = "要删除的记录不能为空！";
            }
            else
            {
                var sb = new StringBuilder();
                foreach (var item in models)
                {
                    // A failed item's message is moved into sb and cleared, so the final message
                    // is the last item's own message followed by every failure message; for A ok,
                    // B failing, C ok it reads 删除成功！ followed by B's error.
                    rs = Delete(item);
                    if (!rs.IsSucced)
                    {
                        result = false;
                        sb.Append(rs.Message);
                        rs.Message = string.Empty;
                    }
                }
                rs.Message = rs.Message + sb.ToString();
            }
            // Overall success requires a non-empty list and no failed item.
            rs.IsSucced = result;
            return rs;
        }

        #endregion 保存，更新和删除

        #region 查询

        [AccessSecurity(SecurityAction.Demand)]
        public virtual T Get(int id)
        {
            T obj = null;
            // Any exception from the lookup is logged and swallowed, so the caller just receives
            // null.
            try
            {
                obj = EntityMediator<T>.Find(id);
                //由于这里是远程共享实例，采取驱除技术
                ServerApplication.Evit(obj);
            }
            catch (Exception ex)
            {
                ServerApplication.Logger.LogError("试图获取一个不存在实体，ID：" + id + " " + ex.Message);
            }

            return obj;

        }

        [AccessSecurity(SecurityAction.Demand)]
        public virtual T Get()
        {
            // Returns an unsaved, default-constructed instance without touching the database.
            return new T();
        }

        [AccessSecurity(SecurityAction.Demand)]
        public virtual IList<T> GetAll()
        {
            // Null args still yield the always-true SQL 1=1 plus the organization restriction for
            // non-super users.
            IList<T> list = GetAll(GetCriterion(null));

            //由于这里是远程共享实例，采取驱除技术
            ServerApplication.Evit(list);
            return list;
        }

        [AccessSecurity(SecurityAction.Demand)]
        public virtual IList<T> GetAll(SearchArgs args)
        {
            var exp = GetCriterion(args);
            return GetAll(exp);
        }

        public virtual IList<T> Search(SearchArgs args, int pageIndex, int pageSize, out int totalResult)
        {
            var dc = GetDetachedCriteria(args);
            return Search(dc, pageIndex, pageSize, out totalResult);
        }

        public virtual IList<T> Search(SearchArgs searchArgs, Light.Framework.Model.PageArgs pageArgs)
        {
            int totalResult;
            var dc = GetDetachedCriteria(searchArgs);
            var result = Search(dc, pageArgs.PageIndex, pageArgs.PageSize, out totalResult);
            // The total row count is written back into pageArgs so the caller can build its paging
            // display.
            pageArgs.TotalResults = totalResult;
            return result;
        }

        public virtual DataTable SearchTable(SearchArgs searchArgs, Light.Framework.Model.PageArgs pageArgs)
        {
            int totalResult;
            var dc = GetDetachedCriteria(searchArgs);
            var result = Search(dc, pageArgs.PageIndex, pageArgs.PageSize, out totalResult);
            pageArgs.TotalResults = totalResult;
            // A null result gives a null table rather than an empty one.
            if (result != null) 
                return result.ToArray().ToDisplayTable();
            return null;
        }
        public virtual int Count()
        {
            // The literal SQL 1=1 matches every row and, unlike Count(SearchArgs), adds no
            // organization restriction.
            ICriterion exp = NHibernate.Criterion.Expression.Sql("1=1");
            return Count(exp);
        }
        public virtual int Count(SearchArgs searchArgs)
        {
            var dc = GetDetachedCriteria(searchArgs);
            return Count(dc);
        }

        /// <summary>
        /// Runs the paged query inside a transaction, ordered by modelOrder; totalResult comes back
        /// from SlicedFindAll, while the adjusted pageIndex and realPageIndex it returns are
        /// discarded.
        /// </summary>
        protected virtual IList<T> Search(ICriterion criterion, int pageIndex, int pageSize, out int totalResult)
        {
            using (var ts = new TransactionScope())
            {
                try
                {
                    IList<T> result = null;
                    int realPageIndex = 0;

                    if (criterion != null)
                    {
                        result = EntityMediator<T>.SlicedFindAll(ref pageIndex, out realPageIndex, out totalResult, pageSize, this.modelOrder.Orders, criterion);
                    }
                    else
                    {
                        result = EntityMediator<T>.SlicedFindAll(ref pageIndex, out realPageIndex, out totalResult, pageSize, this.modelOrder.Orders);
                    }
                    ts.VoteCommit();
                    return result;
                }
                catch (Exception ex)
                {
                    // Rolls back and logs before rethrowing, so the caller still receives the
                    // exception.
                    ts.VoteRollBack();
                    ServerApplication.Logger.LogError(ex.Message);
                    throw ex;
                }
            }

        }

        /// <summary>
        /// Same flow as the ICriterion overload, but for the criteria built by GetDetachedCriteria.
        /// </summary>
        protected virtual IList<T> Search(DetachedCriteria criterion, int pageIndex, int pageSize, out int totalResult)
        {
            using (var ts = new TransactionScope())
            {
                try
                {
                    IList<T> result = null;
                    int realPageIndex = 0;

                    if (criterion != null)
                    {
                        result = EntityMediator<T>.SlicedFindAll(ref pageIndex, out realPageIndex, out totalResult, pageSize, this.modelOrder.Orders, criterion);
                    }
                    else
                    {
                        result = EntityMediator<T>.SlicedFindAll(ref pageIndex, out realPageIndex, out totalResult, pageSize, this.modelOrder.Orders);
                    }
                    ts.VoteCommit();
                    return result;
                }
                catch (Exception ex)
                {
                    ts.VoteRollBack();
                    ServerApplication.Logger.LogError(ex.Message);
                    throw ex;
                }
            }
        }

        /// <summary>
        /// The args' criterion is used, or the always-true SQL 1=1 when there are no args or they
        /// yield nothing; unless the user is a super user, Organization equal to the user's
        /// organization is then ANDed on.
        /// </summary>
        protected virtual ICriterion GetCriterion(SearchArgs args)
        {
            ICriterion ex = null;
            if (args != null) ex = args.ToCriterion<T>();
            if (ex == null) ex = NHibernate.Criterion.Expression.Sql("1=1");
            //不是超级用户则只显示本单位的数据
            if (!ServerApplication.User.IsSuper)
            {
                ex = NHibernate.Criterion.Restrictions.And(ex, NHibernate.Criterion.Restrictions.Eq("Organization", ServerApplication.User.Organization));
            }
            return ex;
        }
        /// <summary>
        /// Criteria counterpart of GetCriterion; the organization restriction is added in place, so
        /// the criteria object returned by args is changed as well.
        /// </summary>
        protected virtual DetachedCriteria GetDetachedCriteria(SearchArgs args)
        {
            DetachedCriteria ex = null;
            if (args != null)
                ex = args.ToDetachedCriteria<T>();
            if (ex == null)
            {
                ex = DetachedCriteria.For<T>();
                ex = ex.Add(NHibernate.Criterion.Expression.Sql("1=1"));
            }
            //不是超级用户则只显示本单位的数据
            if (!ServerApplication.User.IsSuper)
            {
                ex.Add(NHibernate.Criterion.Restrictions.Eq("Organization", ServerApplication.User.Organization));
            }
            return ex;
        }

        /// <summary>
        /// Runs one write action; a validation failure returns the entity's error text before any
        /// transaction is opened, and nothing is logged for it.
        /// </summary>
        protected OperateResult Excute(Action<T> method, T data, OperateType type)
        {
            OperateResult rs = new OperateResult();
            try
            {
                if (!data.IsValidated)
                {
                    rs.IsSucced = false;
                    rs.Message = data.GetErrorMessage();
                    return rs;
                }

                switch (type)
                {
                    // Failure text is set before the write so the catch block below can append
                    // error details to the matching operation's message.
                    case OperateType.Create: rs.Message = "添加失败！"; break;
                    case OperateType.Update: rs.Message = "更新失败！"; break;
                    case OperateType.Delete: rs.Message = "删除失败！"; break;
                }
                using (var ts = new TransactionScope())
                {
                    try
                    {
                        method(data);
                        ts.VoteCommit();
                    }
                    catch (Exception ex)
                    {
                        // The rethrown exception skips VoteCommit and reaches the outer catch,
                        // which builds the failure result from it.
                        throw ex;
                    }
                }
                
                rs.IsSucced = true;

                switch (type)
                {
                    case OperateType.Create:rs.Message = "添加成功！";break;
                    case OperateType.Update:rs.Message = "更新成功！"; break;
                    case OperateType.Delete:rs.Message = "删除成功！"; break;
                }
                //记录日志
                bool isNeedLog = typeof(T).HasAttribute<TraceableAttribute>();
                if (isNeedLog)
                {
                    string entityName = typeof(T).GetAttributeValue<TraceableAttribute>("Name");
                    if (string.IsNullOrEmpty(entityName))
                    {
                        entityName = typeof(T).GetDisplayName();
                    }
                    string strTip = string.Format("{0}【{1}】{2} 操作人：{3}", entityName, data.ToString(), rs.Message, ServerApplication.User.Name);
                    ServerApplication.Logger.LogOperation(strTip);
                }

            }
            catch (Exception e)
            {
                rs.IsSucced = false;
                // With two levels of inner exception, the innermost message replaces the preset
                // text; if it contains FOREIGN KEY in any letter case, such as a delete blocked by
                // a referencing row, it becomes an in-use notice instead.
                if (e.InnerException != null && e.InnerException.InnerException != null)
                {
                    rs.Message = e.InnerException.InnerException.Message;
                    //这里的错误提示是显示给客户机
                    if (rs.Message.ToUpper().Contains("FOREIGN KEY"))
                    {
                        rs.Message = " 数据正在使用中,请先删除其他相关信息！";
                    }
                }
                else if (e.InnerException != null)
                {
                    // With one level of wrapping, the preset text such as 删除失败！ is kept and the
                    // inner message appended.
                    rs.Message = rs.Message + " 错误详细：" + e.InnerException.Message;
                }
                else
                {
                    rs.Message = rs.Message + " 错误详细：" + e.Message;
                }
                ServerApplication.Logger.LogError(rs.Message);
            }

            return rs;
        }

        [AccessSecurity(SecurityAction.Demand)]
        protected virtual IList<T> GetAll(ICriterion criterion)
        {
            IList<T> result = null;
            // A null criterion loads every row with no organization filter; the public GetAll
            // overloads always pass one built by GetCriterion.
            if (criterion == null)
            {
                result = EntityMediator<T>.FindAll();
            }
            else
            {
                result = EntityMediator<T>.FindAll(criterion);
            }
            //由于这里是远程共享实例，采取驱除技术
            ServerApplication.Evit(result);
            return result;
        }

        protected virtual int Count(ICriterion criterion)
        {
            var totalResult = 0;

            // Null counts all rows; otherwise the criterion is counted exactly as given.
            if (criterion == null)
            {
                totalResult = EntityMediator<T>.Count();
            }
            else
            {
                totalResult = EntityMediator<T>.Count(criterion);
            }
            return totalResult;
        }
        protected virtual int Count(DetachedCriteria dc)
        {
            var totalResult = 0;
            if (dc == null)
            {
                totalResult = EntityMediator<T>.Count();
            }
            else
            {
                totalResult = EntityMediator<T>.Count(dc);
            }
            return totalResult;
        }

        #endregion

        #region 数据导入

        public OperateResult Import(List<T> models)
        {
            // All rows are validated up front; if any row is invalid the whole import is refused
            // with the row numbers before the database is queried.
            var rs = Validate(models.ToArray());

            if (rs.IsSucced)
            {
                var importSuccessCount = 0;//导入成功的条数
                var importFailCount = 0;//导入失败的条统计
                int batch = 1;//批次编号 从1开始
                var sbExist = new StringBuilder();
                // One transaction spans all batches; an exception anywhere rolls it back and
                // returns the exception message.
                using (var ts = new TransactionScope())
                {
                    try
                    {
                        // Batches are numbered from 1, and the loop stops when GetByPage returns
                        // an empty list, i.e. once (batch - 1) × SizePerBatch reaches the end of
                        // models.
                        for (var batchModels = GetByPage(models, batch, SizePerBatch);
                             batchModels != null && batchModels.Count > 0;
                             batch++, batchModels = GetByPage(models, batch, SizePerBatch))
                        {
                            ICriterion criterion = null;
                            foreach (var model in batchModels)
                            {
                                // One existence criterion per model is ORed together so each batch
                                // needs a single query; with the default CreateCriterion every
                                // term is 1<>1, so nothing is found and every row is created.
                                if (criterion == null) criterion = CreateCriterion(model);
                                else criterion = Restrictions.Or(criterion, CreateCriterion(model));
                            }

                            IList<T> realExist = EntityMediator<T>.FindAll(criterion);

                            foreach (var model in batchModels)
                            {
                                // CreateFunc picks this model's counterpart out of the batch's
                                // query results.
                                T existReal = realExist.FirstOrDefault(CreateFunc(model));//已经存在在数据库

                                if (existReal != null)
                                {
                                    //如果存在，则设置为导入失败
                                    importFailCount++;
                                    sbExist.Append(GetExistMessage(model));
                                }
                                else
                                {
                                    // A failed Create is counted as a failure and reported through
                                    // GetExistMessage, the same as a duplicate.
                                    rs = Create(model);
                                    if (rs.IsSucced)
                                    {
                                        importSuccessCount++;
                                    }
                                    else
                                    {
                                        importFailCount++;
                                        sbExist.Append(GetExistMessage(model));
                                    }
                                }

                            }
                        }

                        // Fails only when nothing was imported; a partial import succeeds, e.g. 3
                        // duplicates and 7 new rows give success with the 3 listed followed by a
                        // count of 7.
                        if (importSuccessCount == 0 && importFailCount > 0)
                        {
                            rs.IsSucced = false;
                            rs.Message = sbExist.ToString();
                        }
                        else
                        {
                            rs.IsSucced = true;
                            rs.Message = sbExist.ToString() + "成功导入" + importSuccessCount + "条记录！";
                        }

                        ts.VoteCommit();
                    }
                    catch (Exception ex)
                    {
                        rs.IsSucced = false;
                        rs.Message = ex.Message;
                        ts.VoteRollBack();
                    }
                }
            }
            return rs;
        }

        public OperateResult Import(DataSet ds)
        {
            var rs = new OperateResult();
            if (ds == null || ds.Tables.Count == 0)
            {
                rs.IsSucced = false;
                rs.Message = "导入的数据为空！";
            }
            else
            {
                // Only the first table of the DataSet is converted; any others are ignored.
                var models = ds.Tables[0].ConvertTo<T>();

                if (models != null && models.Count > 0)
                {
                    //models 有数据则将它转成泛型
                    rs = Import(models.ToList());
                }
                else
                {
                    rs.IsSucced = false;
                    rs.Message = "导入的数据为空！";
                }
            }

            return rs;
        }

        /// <summary>
        /// Override point for Import's duplicate check; the default matches no rows.
        /// </summary>
        protected virtual ICriterion CreateCriterion(T model)
        {
            //总是使查询条件返回false
            return NHibernate.Criterion.Expression.Sql("1<>1");
        }

        /// <summary>
        /// Default pairing of an existing row with an import model by equal ID.
        /// </summary>
        protected virtual Func<T, bool> CreateFunc(T model)
        {
            Func<T, bool> func = m => { return m.ID == model.ID; };
            return func;
        }

        protected virtual ICriterion UpdateCriterion(T model)
        {
            return NHibernate.Criterion.Restrictions.Eq("ID", model.ID);
        }

        protected virtual Func<T, bool> UpdateFunc(T model)
        {
            Func<T, bool> func = m => { return m.ID == model.ID; };
            return func;
        }
        /// <summary>
        /// Text appended for each rejected row in Import's message; defaults to the model's
        /// ToString.
        /// </summary>
        protected virtual string GetExistMessage(T model)
        {
            return model.ToString();
        }
        /// <summary>
        /// 依据分批索引取批次数据
        /// </summary>
        /// <param name="models"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        internal List<T> GetByPage(List<T> models, int pageIndex, int pageSize)
        {
            // pageIndex is 1-based: page 2 of size 50 covers indices 50 to 99, clipped at
            // models.Count; past the end the list is empty, and null input is returned as null.
            if (models == null)
            {
                return models;
            }
            var results = new List<T>();
            int index = (pageIndex - 1) * pageSize;
            int end = pageIndex * pageSize;
            for (int j = index; j < end && j < models.Count; j++)
            {
                results.Add(models[j]);
            }
            return results;
        }

        /// <summary>
        /// Collects every invalid row instead of stopping at the first, numbering rows from 1, e.g.
        /// invalid entries at indices 0 and 2 report rows 1 and 3; success means no messages were
        /// collected.
        /// </summary>
        private OperateResult Validate(params T[] models)
        {
            var r = new OperateResult();
            if (models == null || models.Length == 0)
            {
                r.IsSucced = false;
                r.Message = "导入的记录为空！";
            }
            else
            {
                var sb = new StringBuilder();
                var length = models.Length;
                for (var i = 0; i < length; i++)
                {
                    var m = models[i];
                    if (!m.IsValidated)
                    {
                        sb.Append("第" + (i + 1) + "行记录：" + m.GetErrorMessage() + " ");
                    }
                }
                r.IsSucced = sb.Length == 0;
                r.Message = sb.ToString();

            }
            return r;
        }
        #endregion 数据导入

        protected void SetValue(string name, object value)
        {
            // Stores the value in the current AppDomain's data slots, so it is shared by every
            // thread in the domain rather than held per call.
            System.Threading.Thread.GetDomain().SetData(name, value);
        }
        protected T0 GetValue<T0>(string name)
        {
            T0 val = default(T0);
            object o = System.Threading.Thread.GetDomain().GetData(name);
            // A missing name yields default(T0); a stored value of another type makes the cast
            // throw.
            if (o != null) val = (T0)o;

            return val;
        }
    }

}
