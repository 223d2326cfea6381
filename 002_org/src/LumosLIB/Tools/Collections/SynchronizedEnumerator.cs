using System;
using System.Collections;
using System.Collections.Generic;

namespace LumosLIB.Tools.Collections
{
	/// <summary>
	/// Enumerates a snapshot of a collection taken under the collection's lock, so the collection
	/// may change while the snapshot is walked. The name says whose items these are in errors.
	/// </summary>
	public class SynchronizedEnumerator<T> : IEnumerator<T>
	{
		private readonly T[] _items;
		private readonly string _name;
		private int _index = -1;

		/// <summary>
		/// The source itself is the lock, as ConcurrentQueue locks on its inner queue.
		/// </summary>
		public SynchronizedEnumerator(IEnumerable<T> source, string name)
		{
			if (source == null) throw new ArgumentNullException(nameof(source));
			_name = name;
			lock (source)
			{
				_items = new List<T>(source).ToArray();
			}
		}

		public T Current
		{
			get
			{
				if (_index < 0 || _index >= _items.Length)
					throw new InvalidOperationException("The enumerator of " + _name + " is not on an item");
				return _items[_index];
			}
		}

		object IEnumerator.Current => Current;

		public bool MoveNext()
		{
			if (_index < _items.Length) _index++;
			return _index < _items.Length;
		}

		public void Reset()
		{
			_index = -1;
		}

		public void Dispose()
		{
		}
	}
}
