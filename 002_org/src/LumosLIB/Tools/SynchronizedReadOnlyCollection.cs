// first form, written for issue 10; the owning area completes it
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LumosLIB.Tools
{
    /// <summary>
    /// Read-only copy of a list, taken under the list's lock; name says which list it came from.
    /// </summary>
    public class SynchronizedReadOnlyCollection<T> : ReadOnlyCollection<T>
    {
        public readonly string Name;

        public SynchronizedReadOnlyCollection(List<T> list, string name) : base(Copy(list))
        {
            Name = name;
        }

        private static List<T> Copy(List<T> list)
        {
            lock (list) return new List<T>(list);
        }
    }
}
