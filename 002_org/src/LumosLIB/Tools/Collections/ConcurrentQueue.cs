using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace LumosLIB.Tools.Collections
{
	

	/// <summary>
	/// Beschreibt eine Multithread-Queue, welches die SynchonisierungsAnnotations beinhaltet
	/// </summary>
	public class ConcurrentQueue<T> : IEnumerable<T>, ICollection
	{
		/// <summary>
		/// Every member locks on this inner queue.
		/// </summary>
		private readonly Queue<T> _queue;
		
		/// <summary>
		/// Erzeugt eine neue ThreadQueue
		/// </summary>
		public ConcurrentQueue() {
			_queue = new Queue<T>();
		}
		
		/// <summary>
		/// Erzeugt ein neues ConcurrentQueue-Objekt
		/// </summary>
		/// <param name="capacity">Die Initialkapazität</param>
		public ConcurrentQueue(int capacity) {
			// A negative capacity throws ArgumentOutOfRangeException.
			_queue = new Queue<T>(capacity);
		}

		/// <summary>
		/// Erzeugt ein neues ConcurrentQueue-Objekt
		/// </summary>
		/// <param name="values">Die Initialen Werte für die Queue</param>
		public ConcurrentQueue(IEnumerable<T> values) {
			// Copies the sequence in order. A null sequence throws ArgumentNullException.
			_queue = new Queue<T>(values);
		}
		
		/// <summary>
		/// Fügt einen Wert in die Queue hinzu
		/// </summary>
		/// <param name="value">Der neue Wert</param>
		public void Enqueue(T value) {
		    lock (_queue)
		    {
                _queue.Enqueue(value);
		    }
		}
		
		/// <summary>
		/// Versucht ein einen Wert einzufügen
		/// </summary>
		/// <param name="value">Der einzufügende Wert</param>
		/// <returns>True wenn erfolgreich</returns>
		public bool TryEnqueue(T value) {
		    // Does not wait, and returns false whenever another thread holds the lock.
		    if (Monitor.TryEnter(_queue))
		    {
		        try
		        {
		            _queue.Enqueue(value);
                    return true;
		        }
                finally
		        {
		            Monitor.Exit(_queue);
		        }
		    }
            return false;
		}
		
		/// <summary>
		/// Entfernt einen Wert aus der Queue
		/// </summary>
		/// <returns>Der entnommene Wert</returns>
		public T Dequeue() {
			T result;
            lock (_queue)
            {
                // An empty queue throws InvalidOperationException. Use TryDequeue to avoid that.
                result = _queue.Dequeue();
            }
			return result;
		}
		
		/// <summary>
		/// Versucht einen Wert zu entfernen
		/// </summary>
		/// <param name="value">Der Wert der Variable</param>
		/// <returns>True, wenn erfolgreich</returns>
		public bool TryDequeue(out T value) {
            // Returns false with a default value both when the queue is empty and when another
            // thread holds the lock, so false does not mean empty.
            if (Monitor.TryEnter(_queue))
            {
                try
                {
                    if (_queue.Count > 0)
                    {
                        value = _queue.Dequeue();
                        return true;
                    }
                }
                finally
                {
                    Monitor.Exit(_queue);
                }
            }
            value = default(T);
		    return false;
		}
		
		/// <summary>
		/// Holt die Anzahl der Einträge
		/// </summary>
		public int Count {
			get {
                int count;
                lock (_queue)
                {
                    count = _queue.Count;
                }
                // This is only a snapshot, and other threads may change the count before the
                // caller uses it.
                return count;
			}
		}

        public IEnumerator<T> GetEnumerator()
        {
            return new SynchronizedEnumerator<T>(_queue, "ConcurrentQueue");
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /*
         * ICollection Implementierung
         */


        void ICollection.CopyTo(Array array, int index)
        {
            // Copies under the lock, in dequeue order.
            lock (_queue)
            {
                ICollection collection = _queue;
                if(collection != null)
                    collection.CopyTo(array, index);
            }
        }

        bool ICollection.IsSynchronized
        {
            get { return true;}
        }

        object ICollection.SyncRoot
        {
            get { return _queue; }
        }
    }
}
