using System;
using System.Collections;

namespace Light.Utility.HtmlTable
{
    /// <summary>
    /// A collection of Row objects.
    /// </summary>
    [Serializable()]
    public class RowCollection : CollectionBase
    {
        /// <summary>
        /// The owning table; every Row added through Add or the indexer gets this value copied into
        /// Row.Table.
        /// </summary>
        private Table _table;
        /// <summary>
        /// Initializes a new instance of the RowCollection class.
        /// </summary>
        public RowCollection()
        {
            this._table = null;
        }

        /// <summary>
        /// Initializes a new instance of the RowCollection class.
        /// </summary>
        public RowCollection(RowCollection value)
        {
            this._table = null;
            // Rows added through AddRange are given this collection's Table, which is still null
            // at construction.
            this.AddRange(value);
        }

        /// <summary>
        /// Initializes a new instance of the RowCollection class.
        /// </summary>
        public RowCollection(Row[] value)
        {
            this._table = null;
            this.AddRange(value);
        }

        /// <summary>
        /// Adds the specified Row to the collection.
        /// </summary>
        public int Add(Row value)
        {
            // The Table is copied at the time of the Add, so setting Table later does not update
            // rows already in the collection.
            value.Table = this.Table;
            return List.Add(value);

        }

        /// <summary>
        /// Adds the specified Row array to the collection.
        /// </summary>
        public void AddRange(Row[] value)
        {
            for (int i = 0; (i < value.Length); i = (i + 1))
            {
                this.Add(value[i]);
            }
        }

        /// <summary>
        /// Adds the content of a RowCollection to current collection.
        /// </summary>
        public void AddRange(RowCollection value)
        {
            for (int i = 0; (i < value.Count); i = (i + 1))
            {
                this.Add(value[i]);
            }
        }

        /// <summary>
        /// Returns true if collection contains the specified Row, false otherwise.
        /// </summary>
        public bool Contains(Row value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Copies the collection to the specified Row array.
        /// </summary>
        public void CopyTo(Row[] array, int index)
        {
            List.CopyTo(array, index);
        }

        /// <summary>
        /// Returns an enumerator object.
        /// </summary>
        public RowEnumerator GetEnumerator()
        {
            return new RowEnumerator(this);
        }

        /// <summary>
        /// Returns the index of the specified Row in the collection.
        /// </summary>
        public int IndexOf(Row value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Inserts a Row into collection at the specified index.
        /// </summary>
        public void Insert(int index, Row value)
        {
            value.Table = this.Table;
            List.Insert(index, value);
        }

        /// <summary>
        /// Removes the specified Row from the collection.
        /// </summary>
        public void Remove(Row value)
        {
            List.Remove(value);
        }

        /// <summary>
        /// Provides indexed access to the Row contained in this collection.
        /// </summary>
        public Row this[int index]
        {
            get
            {
                return ((Row)(List[index]));
            }
            set
            {
                List[index] = value;
                ((Row)(List[index])).Table = this.Table;
            }
        }

        public Table Table
        {
            get { return _table; }
            set { _table = value; }
        }

        /// <summary>
        /// Listing of Row objects.
        /// </summary>
        public class RowEnumerator : IEnumerator
        {
            private IEnumerator baseEnumerator;
            /// <summary>
            /// Holds the collection that the enumerator was built from; it walks the underlying
            /// CollectionBase list, which throws if that list changes during enumeration.
            /// </summary>
            private IEnumerable temp;

            public RowEnumerator(RowCollection mappings)
            {
                this.temp = mappings;
                this.baseEnumerator = temp.GetEnumerator();
            }

            /// <summary>
            /// The public members and the explicit IEnumerator members forward to the same base
            /// enumerator, so the typed and untyped calls share one position.
            /// </summary>
            public bool MoveNext()
            {
                return baseEnumerator.MoveNext();
            }

            bool IEnumerator.MoveNext()
            {
                return baseEnumerator.MoveNext();
            }

            public void Reset()
            {
                baseEnumerator.Reset();
            }

            void IEnumerator.Reset()
            {
                baseEnumerator.Reset();
            }

            public Row Current
            {
                get
                {
                    return ((Row)(baseEnumerator.Current));
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return baseEnumerator.Current;
                }
            }
        }
    }
}
