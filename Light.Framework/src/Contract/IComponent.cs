/*
 * Generic CRUD and search contract for entity type T, implemented by BaseComponent<T>. Writes
 * return an OperateResult. Searches take SearchArgs plus either a page number and size with an out
 * total, or PageArgs. ModelOrder can be set per component instance, as the example does before
 * searching logs.
 */
using System.Collections.Generic;
using System.Data;
using Light.Framework.Model;
using Light.Utility;

namespace Light.Framework.Contract
{
    /// <summary>
    /// 实体的增删改查组件
    /// </summary>
    public interface IComponent<T> where T : class, IEntity, new()
    {
        Dictionary<string, string> SearchFields { get; }

        List<string> OrderFields { get; }

        ModelOrder ModelOrder { get; set; }

        OperateResult Create(T obj);

        OperateResult Update(T obj);

        OperateResult Save(T obj);

        OperateResult Delete(int id);

        OperateResult Delete(T obj);

        OperateResult Delete(IList<T> models);

        T Get(int id);

        T Get();

        IList<T> GetAll();

        IList<T> GetAll(SearchArgs args);

        IList<T> Search(SearchArgs args, int pageIndex, int pageSize, out int totalResult);

        IList<T> Search(SearchArgs searchArgs, PageArgs pageArgs);

        DataTable SearchTable(SearchArgs searchArgs, PageArgs pageArgs);

        int Count();

        int Count(SearchArgs searchArgs);

        OperateResult Import(List<T> models);

        OperateResult Import(DataSet ds);
    }
}
