/*
 * Holds NHibernate sort orders for searches. It starts as an empty array rather than null.
 */
using NHibernate.Criterion;

namespace Light.Framework.Model
{
    /// <summary>
    /// 查询结果的排序
    /// </summary>
    public class ModelOrder
    {
        private Order[] orders = new Order[0];

        public Order[] Orders
        {
            get { return orders; }
            set { orders = value; }
        }
    }
}
