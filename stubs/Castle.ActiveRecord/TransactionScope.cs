// Stand-in for Castle ActiveRecord, which no package registry serves: a unit of work over one
// NHibernate session and transaction for the calls made while it is open on this thread. A failed
// call rolls the scope back; a failure of the flush or commit at its end throws an
// ActiveRecordException around NHibernate's exception.
using System;
using NHibernate;

namespace Castle.ActiveRecord
{
    public class TransactionScope : IDisposable
    {
        [ThreadStatic]
        private static TransactionScope current;

        private readonly TransactionScope outer;
        private readonly ISession session;
        private readonly ITransaction transaction;
        private bool rollback;

        /// <summary>Opens a session and a transaction, or joins the scope already open on this thread.</summary>
        public TransactionScope()
        {
            outer = current;
            if (outer == null)
            {
                session = SessionFactoryHolder.Instance.GetSessionFactory(null).OpenSession();
                transaction = session.BeginTransaction();
            }
            current = this;
        }

        internal static TransactionScope Current
        {
            get { return current; }
        }

        internal ISession Session
        {
            get { return outer != null ? outer.Session : session; }
        }

        public void VoteCommit()
        {
        }

        /// <summary>A joined scope's vote counts for the outermost one.</summary>
        public void VoteRollBack()
        {
            if (outer != null)
            {
                outer.VoteRollBack();
            }
            rollback = true;
        }

        /// <summary>The outermost scope commits unless a rollback was voted, else rolls back; the transaction's
        /// Dispose rolls back a commit that failed.</summary>
        public void Dispose()
        {
            current = outer;
            if (outer != null)
            {
                return;
            }
            try
            {
                if (rollback)
                {
                    transaction.Rollback();
                }
                else
                {
                    session.Flush();
                    transaction.Commit();
                }
            }
            catch (HibernateException e)
            {
                throw new ActiveRecordException(e.Message, e);
            }
            finally
            {
                transaction.Dispose();
                session.Dispose();
            }
        }
    }
}
