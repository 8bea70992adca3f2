/*
 * Typed static wrapper over Castle ActiveRecord's mediator for one entity type T, covering create,
 * update, delete, lookup by key, property or NHibernate criteria, counts and paged queries. The
 * paged overloads first count the matching rows and clamp the requested page into the valid range.
 * They then write the clamped page back to both pageIndex and realPageIndex and fetch that slice.
 * ActiveRecord must already be initialized through ServerApplication.Start before any call.
 */
using System;
using System.Collections.Generic;
using Castle.ActiveRecord;
using NHibernate.Criterion;

namespace Light.Framework.Castle
{
    /// <summary>
    /// 实体的保存、查询与删除
    /// </summary>
    public static class EntityMediator<T> where T : class
    {
        public static void Create(T obj)
        {
            ActiveRecordMediator.Create(obj);
        }

        public static void Update(T obj)
        {
            ActiveRecordMediator.Update(obj);
        }

        public static void Delete(T obj)
        {
            ActiveRecordMediator.Delete(obj);
        }

        /// <summary>
        /// 主键为 id 的实体，没有则为 null
        /// </summary>
        public static T Find(int id)
        {
            return ActiveRecordMediator<T>.FindByPrimaryKey(id);
        }

        public static IList<T> FindAll()
        {
            return ActiveRecordMediator<T>.FindAll();
        }

        public static IList<T> FindAll(ICriterion criterion)
        {
            return ActiveRecordMediator<T>.FindAll(criterion);
        }

        /// <summary>
        /// 属性等于 value 的第一个实体，没有则为 null
        /// </summary>
        public static T FindByProperty(string property, object value)
        {
            return ActiveRecordMediator<T>.FindFirst(Restrictions.Eq(property, value));
        }

        public static int Count()
        {
            return ActiveRecordMediator<T>.Count();
        }

        public static int Count(ICriterion criterion)
        {
            return ActiveRecordMediator<T>.Count(criterion);
        }

        public static int Count(DetachedCriteria criteria)
        {
            return ActiveRecordMediator<T>.Count(criteria);
        }

        /// <summary>
        /// Paged query with no filter. It passes a null criterion on, and the next overload turns
        /// that into an empty criteria array.
        /// </summary>
        public static IList<T> SlicedFindAll(ref int pageIndex, out int realPageIndex, out int totalResult, int pageSize, Order[] orders)
        {
            return SlicedFindAll(ref pageIndex, out realPageIndex, out totalResult, pageSize, orders, (ICriterion)null);
        }

        public static IList<T> SlicedFindAll(ref int pageIndex, out int realPageIndex, out int totalResult, int pageSize, Order[] orders, ICriterion criterion)
        {
            // An empty array rather than an array holding null, so Count and SlicedFindAll apply
            // no restriction at all.
            ICriterion[] criteria = criterion != null ? new[] { criterion } : new ICriterion[0];
            // Counting before slicing lets the page be clamped; for example, 23 matches with
            // pageSize 10 allow pages 1 to 3.
            totalResult = ActiveRecordMediator<T>.Count(criteria);
            realPageIndex = pageIndex = PageInRange(pageIndex, pageSize, totalResult);
            // The first row offset is (page - 1) * pageSize, so page 3 of size 10 starts at row 20
            // and returns rows 20 to 22 of 23.
            return ActiveRecordMediator<T>.SlicedFindAll((pageIndex - 1) * pageSize, pageSize, orders, criteria);
        }

        public static IList<T> SlicedFindAll(ref int pageIndex, out int realPageIndex, out int totalResult, int pageSize, Order[] orders, DetachedCriteria criteria)
        {
            totalResult = ActiveRecordMediator<T>.Count(criteria);
            realPageIndex = pageIndex = PageInRange(pageIndex, pageSize, totalResult);
            return ActiveRecordMediator<T>.SlicedFindAll((pageIndex - 1) * pageSize, pageSize, orders, criteria);
        }

        /// <summary>
        /// 页码从 1 开始；超出 1 到末页的页码取最近的有效页
        /// </summary>
        private static int PageInRange(int pageIndex, int pageSize, int totalResult)
        {
            // Ceiling division: 23 rows of 10 give (23 + 9) / 10 = 3 pages. Zero rows give 0,
            // which is raised to 1 so an empty result still has page 1. pageSize must be positive,
            // or this divides by zero.
            int lastPage = Math.Max(1, (totalResult + pageSize - 1) / pageSize);
            // Clamps below to 1 and above to lastPage: with 3 pages, 0 becomes 1 and 5 becomes 3.
            return Math.Min(Math.Max(pageIndex, 1), lastPage);
        }
    }
}
