/*
 * Basic data-access contract for T: single and batch insert, delete, update, select all, and
 * select by integer id.
 */
using System.Collections.Generic;

namespace Light.Framework.Contract
{
    /// <summary>
    /// 数据访问，由 AbstractBLL 的子类提供
    /// </summary>
    public interface IDataAccess<T>
    {
        void Insert(T obj);

        void Insert(List<T> list);

        void Delete(T obj);

        void Update(T obj);

        List<T> SelectAll();

        T SelectById(int id);
    }
}
