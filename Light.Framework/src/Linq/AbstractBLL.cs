/*
 * Gives entity business classes generic create, update, delete and read operations over an
 * injected data-access object. Each write is passed as a delegate to Excute, which runs it and
 * turns success or any exception into an OperateResult with a localized message instead of letting
 * the exception escape. Submit picks create or update from the entity ID. Reads go straight to the
 * data-access object without that wrapping.
 */
using System;
using System.Collections.Generic;
using Light.Framework.Contract;
using Light.Utility;
using Light.Framework.Model;
using System.Transactions;
namespace Light.Framework.Linq
{
    public class AbstractBLL<T> where T : IEntity
    {

        /// <summary>
        /// Must be set before any operation. If it is null, building the delegate in Create,
        /// Delete, Modify or Add throws outside Excute's try block.
        /// </summary>
        protected  IDataAccess<T> IDAL
        {
            get { return dataAccess; }
            set { dataAccess = value; }
        }

        protected List<T> CacheResult = new List<T>();

        private IDataAccess<T> dataAccess;

        #region IBusinessObject<T> 成员

        public virtual OperateResult Create(T obj)
        {
            return this.Excute(new Action<T>(IDAL.Insert), obj, OperateType.Create);
        }

        public virtual OperateResult Delete(T data)
        {
            return this.Excute(new Action<T>(IDAL.Delete), data, OperateType.Delete);
        }

        public virtual OperateResult Modify(T obj)
        {
            return this.Excute(new Action<T>(IDAL.Update), obj, OperateType.Update);
        }

        public virtual OperateResult Add(List<T> list)
        {
            // Binds the Insert overload that takes a whole list, so the list is passed in a single
            // call.
            return this.Excute(new Action<List<T>>(IDAL.Insert), list, OperateType.Create);
        }

        public virtual OperateResult Submit(T obj)
        {
            // A non-positive ID is treated as new: ID 0 goes to Create, while ID 5 goes to Modify.
            if (obj.ID <= 0)
                return Create(obj);
            else
                return Modify(obj);
        }

        public List<T> GetAll()
        {
            return IDAL.SelectAll();
        }

        public virtual T GetDetails(int id)
        {
            return IDAL.SelectById(id);
        }

        #endregion

        /// <summary>
        /// Any exception from the delegate is caught, so callers learn of failure only through
        /// IsSucced and Message.
        /// </summary>
        protected OperateResult Excute<TObj>(Action<TObj> method, TObj data, OperateType type)
        {
            OperateResult or = new OperateResult();
            try
            {

                method.Invoke(data);

                or.IsSucced = true;

                // Operation types not listed here leave Message unset on success.
                switch (type)
                {
                    case OperateType.Create:
                        or.Message = "添加成功！";
                        break;
                    case OperateType.Update:
                        or.Message = "更新成功！";
                        break;
                    case OperateType.Delete:
                        or.Message = "删除成功！";
                        break;
                }

            }
            catch (Exception ex)
            {
                switch (type)
                {
                    case OperateType.Create:
                        or.Message = "添加失败";
                        break;
                    case OperateType.Update:
                        or.Message = "更新失败";
                        break;
                    case OperateType.Delete:
                        or.Message = "删除失败";
                        break;
                }

                or.IsSucced = false;
                // The prefix and the exception text are joined directly, giving for example
                // "添加失败Sorry, system error occured :" followed by the exception message.
                or.Message = or.Message + "Sorry, system error occured :" + ex.Message;
            }
            //获取数据返回操作执行结果
            return or;
        }

    }
}
