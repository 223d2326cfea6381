using System.Collections.Generic;
using System.Linq;

namespace org.symefen.lumos.Kernel.DMX
{
    /// <summary>
    /// Hands out enumerators over the changed channels of one output universe. Universe is indexed
    /// by the absolute channel counted from 1 (index 0 unused), as FullOutUniverse. Each enumerator
    /// has its own cursor, so parallel senders can each take one.
    /// </summary>
    public class UniverseEnumeratorFactory
    {
        private readonly int[] _changed;

        public UniverseEnumeratorFactory(byte[] universe, IEnumerable<int> changedAddresses)
        {
            Universe = universe;
            _changed = changedAddresses.Where(c => c >= 1 && c < universe.Length).Distinct().OrderBy(c => c).ToArray();
        }

        public byte[] Universe { get; }

        /// <summary>
        /// Runs of adjacent changed channels from firstAddress on.
        /// </summary>
        public PackEnumerator GetPackEnumerator(int firstAddress) => new PackEnumerator(this, firstAddress);

        /// <summary>
        /// The changed channels one by one, after the cursor Address.
        /// </summary>
        public Enumerator GetEnumerator() => new Enumerator(this);

        public class PackEnumerator
        {
            private readonly UniverseEnumeratorFactory _f;
            private int _next;

            internal PackEnumerator(UniverseEnumeratorFactory f, int firstAddress)
            {
                _f = f;
                _next = 0;
                while (_next < f._changed.Length && f._changed[_next] < firstAddress) _next++;
            }

            /// <summary>
            /// Channel of Values[0].
            /// </summary>
            public int Address { get; private set; }

            public byte[] Values { get; private set; }

            public bool MoveNext()
            {
                int[] ch = _f._changed;
                if (_next >= ch.Length) return false;
                int end = _next;
                while (end + 1 < ch.Length && ch[end + 1] == ch[end] + 1) end++;
                Address = ch[_next];
                Values = new byte[ch[end] - Address + 1];
                System.Array.Copy(_f.Universe, Address, Values, 0, Values.Length);
                _next = end + 1;
                return true;
            }
        }

        public class Enumerator
        {
            private readonly UniverseEnumeratorFactory _f;

            internal Enumerator(UniverseEnumeratorFactory f)
            {
                _f = f;
            }

            /// <summary>
            /// The current channel; set it to start after a given channel.
            /// </summary>
            public int Address { get; set; }

            public byte Value => _f.Universe[Address];

            public bool MoveNext()
            {
                int i = System.Array.BinarySearch(_f._changed, Address + 1);
                if (i < 0) i = ~i;
                if (i >= _f._changed.Length) return false;
                Address = _f._changed[i];
                return true;
            }
        }
    }
}
