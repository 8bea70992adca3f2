/*
 * Keeps every stored Cell pointing back at this collection's Row.
 */
using System;
using System.Collections;

namespace Light.Utility.HtmlTable
{
    /// <summary>
    /// A collection of Cell objects; every Cell added gets this collection's Row.
    /// </summary>
    [Serializable()]
    public class CellCollection : CollectionBase
    {
        private Row _row = null;

        public int Add(Cell value)
        {
            // The back-reference is stamped only here and in the indexer setter. Row should
            // therefore be set before cells are added, since changing it later leaves existing
            // cells on the old row.
            value.Row = this.Row;
            return List.Add(value);
        }

        public Cell this[int index]
        {
            get
            {
                return ((Cell)(List[index]));
            }
            set
            {
                List[index] = value;
                value.Row = this.Row;
            }
        }

        public Row Row
        {
            get { return _row; }
            set { _row = value; }
        }
    }
}
