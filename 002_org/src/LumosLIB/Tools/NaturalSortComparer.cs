using System;
using System.Collections.Generic;

namespace LumosLIB.Tools
{
    /// <summary>
    /// Orders objects by their ToString() text the way people read it: runs of digits compare as
    /// numbers, so "Item 2" comes before "Item 10". Descending reverses the order; null sorts first.
    /// </summary>
    public class NaturalSortComparer<T> : IComparer<T>
    {
        private readonly ESortOrder sortOrder;
        private readonly StringComparison comparison;

        public NaturalSortComparer(ESortOrder sortOrder, bool ignoreCase = false)
        {
            this.sortOrder = sortOrder;
            comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        }

        public int Compare(T x, T y)
        {
            var r = CompareText(x == null ? null : x.ToString(), y == null ? null : y.ToString());
            return sortOrder == ESortOrder.Descending ? -r : r;
        }

        private int CompareText(string a, string b)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            int i = 0, j = 0;
            while (i < a.Length && j < b.Length)
            {
                int si = i, sj = j;
                var digits = char.IsDigit(a[i]);
                if (digits != char.IsDigit(b[j])) return string.Compare(a, i, b, j, 1, comparison);
                while (i < a.Length && char.IsDigit(a[i]) == digits) i++;
                while (j < b.Length && char.IsDigit(b[j]) == digits) j++;
                string ca = a.Substring(si, i - si), cb = b.Substring(sj, j - sj);
                int r;
                if (digits)
                {
                    // Numbers: fewer significant digits is smaller; equal lengths compare digit by digit.
                    var ta = ca.TrimStart('0');
                    var tb = cb.TrimStart('0');
                    r = ta.Length != tb.Length ? ta.Length.CompareTo(tb.Length) : string.CompareOrdinal(ta, tb);
                    if (r == 0) r = ca.Length.CompareTo(cb.Length);
                }
                else r = string.Compare(ca, cb, comparison);
                if (r != 0) return r;
            }
            return (a.Length - i).CompareTo(b.Length - j);
        }
    }
}
