using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LumosLIB.Tools
{
    /// <summary>
    /// A read-only snapshot of a list, taken while holding the list's lock, so it can be enumerated
    /// while other threads change the list. The name tells in logs which list it was taken from.
    /// </summary>
    public class SynchronizedReadOnlyCollection<T> : ReadOnlyCollection<T>
    {
        private readonly string name;

        public SynchronizedReadOnlyCollection(List<T> list, string name) : base(Snapshot(list))
        {
            this.name = name;
        }

        private static List<T> Snapshot(List<T> list)
        {
            lock (list)
                return new List<T>(list);
        }

        public override string ToString()
        {
            return name + " [" + Count + "]";
        }
    }
}
