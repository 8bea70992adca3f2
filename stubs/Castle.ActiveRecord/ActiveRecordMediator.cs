// Stand-in for Castle ActiveRecord, which no package registry serves: saves, loads, queries and
// deletes through NHibernate. Inside a TransactionScope every call shares the scope's session and
// transaction, and a call that fails votes the scope's rollback and throws an ActiveRecordException
// around the error; outside one each call opens a session and a transaction, flushes, commits and
// closes.
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;

namespace Castle.ActiveRecord
{
    /// <summary>
    /// Every call runs through Execute, so the public methods differ only in which NHibernate
    /// session call they make.
    /// </summary>
    [Serializable]
    public abstract class ActiveRecordBase
    {
        /// <summary>Inserts a new record or updates a stored one.</summary>
        public virtual void Save()
        {
            ActiveRecordMediator.Save(this);
        }

        public virtual void Update()
        {
            ActiveRecordMediator.Update(this);
        }

        public virtual void UpdateAndFlush()
        {
            ActiveRecordMediator.Execute(session =>
            {
                session.Update(this);
                session.Flush();
            });
        }
    }

    [Serializable]
    public abstract class ActiveRecordBase<T> : ActiveRecordBase where T : class
    {
    }

    public class ActiveRecordMediator
    {
        public static SessionFactoryHolder GetSessionFactoryHolder()
        {
            return SessionFactoryHolder.Instance;
        }

        public static void Save(object instance)
        {
            Execute(session => session.SaveOrUpdate(instance));
        }

        public static void Create(object instance)
        {
            Execute(session => session.Save(instance));
        }

        public static void Update(object instance)
        {
            Execute(session => session.Update(instance));
        }

        public static void Delete(object instance)
        {
            Execute(session => session.Delete(instance));
        }

        public static void DeleteAndFlush(object instance)
        {
            Execute(session =>
            {
                session.Delete(instance);
                session.Flush();
            });
        }

        /// <summary>Detaches the object from the open scope's session; outside a scope nothing holds it.</summary>
        public static void Evict(object instance)
        {
            TransactionScope scope = TransactionScope.Current;
            if (scope != null && instance != null)
            {
                scope.Session.Evict(instance);
            }
        }

        internal static void Execute(Action<ISession> work)
        {
            Execute(session =>
            {
                work(session);
                return true;
            });
        }

        internal static TResult Execute<TResult>(Func<ISession, TResult> work)
        {
            TransactionScope scope = TransactionScope.Current;
            if (scope != null)
            {
                try
                {
                    return work(scope.Session);
                }
                catch (Exception e)
                {
                    scope.VoteRollBack();
                    throw new ActiveRecordException(e.Message, e);
                }
            }
            // Outside a scope a failure is not wrapped: the original exception leaves this method,
            // and the uncommitted transaction is rolled back when it is disposed. Castle
            // ActiveRecord wraps failures in ActiveRecordException here as well.
            using (ISession session = SessionFactoryHolder.Instance.GetSessionFactory(null).OpenSession())
            using (ITransaction transaction = session.BeginTransaction())
            {
                TResult result = work(session);
                session.Flush();
                transaction.Commit();
                return result;
            }
        }
    }

    /// <summary>An operation that failed inside a TransactionScope; the inner exception is the failure (NHibernate's for a database error).</summary>
    [Serializable]
    public class ActiveRecordException : Exception
    {
        public ActiveRecordException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class ActiveRecordMediator<T> : ActiveRecordMediator where T : class
    {
        /// <summary>The record with that key, or null.</summary>
        public static T FindByPrimaryKey(object id)
        {
            // session.Get gives null for a missing key, unlike Castle ActiveRecord, whose
            // FindByPrimaryKey(id) throws NotFoundException.
            return Execute(session => session.Get<T>(id));
        }

        /// <summary>The first record that matches, or null.</summary>
        public static T FindFirst(params ICriterion[] criteria)
        {
            return Execute(session => Criteria(session, criteria).SetMaxResults(1).List<T>().FirstOrDefault());
        }

        public static T[] FindAll(params ICriterion[] criteria)
        {
            return Execute(session => Criteria(session, criteria).List<T>().ToArray());
        }

        public static T[] FindAll(DetachedCriteria criteria)
        {
            return Execute(session => criteria.GetExecutableCriteria(session).List<T>().ToArray());
        }

        public static int Count(params ICriterion[] criteria)
        {
            return Execute(session => Convert.ToInt32(Criteria(session, criteria).SetProjection(Projections.RowCount()).UniqueResult()));
        }

        public static int Count(DetachedCriteria criteria)
        {
            return Execute(session => Convert.ToInt32(CriteriaTransformer.TransformToRowCount(criteria)
                .GetExecutableCriteria(session).UniqueResult()));
        }

        public static T[] SlicedFindAll(int firstResult, int maxResults, Order[] orders, params ICriterion[] criteria)
        {
            return Execute(session => Slice(Criteria(session, criteria), firstResult, maxResults, orders));
        }

        public static T[] SlicedFindAll(int firstResult, int maxResults, Order[] orders, DetachedCriteria criteria)
        {
            return Execute(session => Slice(CriteriaTransformer.Clone(criteria).GetExecutableCriteria(session), firstResult, maxResults, orders));
        }

        private static T[] Slice(ICriteria criteria, int firstResult, int maxResults, Order[] orders)
        {
            foreach (Order order in orders ?? new Order[0])
            {
                criteria.AddOrder(order);
            }
            return criteria.SetFirstResult(firstResult).SetMaxResults(maxResults).List<T>().ToArray();
        }

        private static ICriteria Criteria(ISession session, IEnumerable<ICriterion> criteria)
        {
            ICriteria result = session.CreateCriteria(typeof(T));
            foreach (ICriterion criterion in criteria ?? new ICriterion[0])
            {
                result.Add(criterion);
            }
            return result;
        }
    }
}
