/*
 * Compares by object identity, ignoring any Equals override, and hashes with
 * RuntimeHelpers.GetHashCode, so equal references always hash alike; null hashes to 0.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace LumosLIB.Tools
{
    public class ReferenceEqualsEqualityComparer<T> : IEqualityComparer<T>
    {
        public bool Equals(T x, T y)
        {
            return ReferenceEquals(x, y);
        }

        public int GetHashCode(T obj)
        {
            return obj != null ? RuntimeHelpers.GetHashCode(obj) : 0;
        }
    }
}
