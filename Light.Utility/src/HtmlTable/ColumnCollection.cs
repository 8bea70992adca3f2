/*
 * Keeps a typed list of Column objects on top of CollectionBase. Every member casts or forwards to
 * the inner List, so indexes, order and equality follow that list. A nested ColumnEnumerator wraps
 * the base enumerator so that foreach over the collection yields Column without a cast.
 */
using System;
using System.Collections;

namespace Light.Utility.HtmlTable
{
	/// <summary>
	/// Serializable, so it can go through BinaryFormatter as in Serializer, provided Column is
	/// serializable too.
	/// </summary>
	[Serializable]
	public class ColumnCollection:CollectionBase
	{
		// Initializes a new instance of ColumnCollection
		public ColumnCollection()
		{

		}

		public ColumnCollection(ColumnCollection value)
		{
			this.AddRange(value);
		}
		public ColumnCollection(Column[] value)
		{
			this.AddRange(value);
		}

				
		// Add an array of Column objects
		public void AddRange(Column[] value)
		{
			// A null array throws NullReferenceException; items are appended in array order after
			// the existing ones.
			for(int i=0; i<value.Length; i++)
			{
				Add(value[i]);
			}
		}
		
		// AddRange
		public void AddRange(ColumnCollection value) 
		{
			for (int i = 0; i < value.Count; i++) 
			{
				Add(value[i]);
			}
		}


		// Add Column
		public int Add(Column value)
		{
			// Returns the index where the item was stored, which equals the previous Count.
			return(List.Add(value));
		}

		// IndexOf
		public int IndexOf(Column value)
		{
			return(List.IndexOf(value));
		}

		// Insert
		public void Insert(int index, Column value)
		{
			List.Insert(index, value);
		}

		// Remove
		public void Remove(Column value)
		{
			List.Remove(value);
		}

		// Contains
		public bool Contains(Column value)
		{
			return(List.Contains(value));
		}

		// CopyTo
		public void CopyTo(Column[] array, int index)
		{
			List.CopyTo(array, index);
		}

		// GetEnumerator
		public ColumnEnumerator GetEnumerator() 
		{
			// foreach binds to this public typed method, so it yields Column items directly.
			return new ColumnEnumerator(this);
		}

		// Item
		public Column this[int index]
		{
			get
			{
				return((Column) List[index]);
			} 
			set
			{ 
				List[index] = value; 
			}
		}

		public class ColumnEnumerator:System.Collections.IEnumerator 
		{
			System.Collections.IEnumerator baseEnumerator;
			System.Collections.IEnumerable temp;
			public ColumnEnumerator(ColumnCollection mappings) 
			{
				// The cast reaches CollectionBase's enumerator over the inner list, so changing
				// the collection during enumeration makes MoveNext throw
				// InvalidOperationException.
				temp = (System.Collections.IEnumerable) (mappings);
				this.baseEnumerator = temp.GetEnumerator();
			}
			public bool MoveNext() 
			{
				return baseEnumerator.MoveNext();
			}

			public void Reset() 
			{
				baseEnumerator.Reset();
			}
			bool System.Collections.IEnumerator.MoveNext() 
			{
				return baseEnumerator.MoveNext();
			}
			void System.Collections.IEnumerator.Reset() 
			{
				baseEnumerator.Reset();
			}
			public Column Current 
			{
				get {return(Column) (baseEnumerator.Current);}
			}
			object System.Collections.IEnumerator.Current 
			{
				get {return baseEnumerator.Current;}
			}
		}
	}
}
