/*
 * Wraps an array of doubles as a value type whose text form joins the formatted numbers with "; "
 * and whose equality compares contents. A default instance holds a null array, which Cardinality
 * reports as 0 and ToString as an empty string.
 */
using System;
using System.Linq;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.PropertyType
{
    [Serializable]
    public struct MultiDouble
    {
        private double[] _values;

        public MultiDouble(params double[] values)
        {
            _values = values;
        }

        public int Cardinality
        {
            get { return _values != null ? _values.Length : 0; }
        }

        public override string ToString()
        {
            return _values == null
                ? string.Empty
                : _values.Select(c => LumosTools.FormatDouble(c)).Implode("; ");
        }

        public override bool Equals(object obj)
        {
            if (obj is MultiDouble)
            {
                var b = (MultiDouble) obj;
                // Two instances with no values are equal whether their arrays are null or empty;
                // otherwise the contents are compared through EqualsContent.
                return Cardinality == 0 && b.Cardinality == 0 || b._values.EqualsContent(_values);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return _values.CalculateHash();
        }
    }
}
