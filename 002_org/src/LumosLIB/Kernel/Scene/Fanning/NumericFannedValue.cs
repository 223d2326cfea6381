/*
 * Holds a fanned set of doubles together with an operator and a value type. Its operations build
 * new instances and leave the current one unchanged. The base container is handed convertToDouble,
 * which turns each raw object into a double using the context's format provider. An empty operator
 * marks a single value, so add and trimToRange keep only the first value in that case, and only a
 * single value with equal bounds can be cast to double. ToString renders values as times for
 * "time-" formats and the FadeTime type, and as plain numbers otherwise.
 */
namespace LumosLIB.Kernel.Scene.Fanning
{
    using Lumos.GUI.UICustomization;
    using LumosLIB.Tools;
    using org.symefen.lumos.Kernel;
    using org.symefen.lumos.Kernel.PropertyType;
    using org.symefen.lumos.Kernel.Time;
    using System;
    using System.Linq;

    [Serializable]
    public class NumericFannedValue : AbstractFannedValueContainer<double>, IFormattable
    {
        /// <summary>
        /// Shared by all instances for formatting time values in ToString.
        /// </summary>
        private static readonly TimeConverter TC = new TimeConverter();

        public NumericFannedValue(FannedValueCreationContext ctx)
            : base(ctx, convertToDouble)
        {
        }

        /// <summary>
        /// Throws rather than falling back to a default, so a value that cannot be parsed fails
        /// construction.
        /// </summary>
        private static double convertToDouble(object o, FannedValueCreationContext ctx)
        {
            if (o.TryConvertToDouble(out double d, ctx.FormatProvider))
            {
                return d;
            }

            throw new ArgumentException("Unable to Convert to Double", "o");
        }

        /// <summary>
        /// Adds delta to each value. For example, [1, 5] with operator "&gt;" and delta 2 becomes
        /// [3, 7]; with an empty operator the result is just [3].
        /// </summary>
        public NumericFannedValue add(double delta)
        {
            var cast = Values.Select(c => c + delta).Cast<object>();
            // An empty operator means a single value, so any extra values are dropped to keep that
            // form.
            if (string.IsNullOrEmpty(Operator))
            {
                cast = cast.Take(1);
            }

            FannedValueCreationContext ctx = new FannedValueCreationContext(Operator, cast.ToArray(), ValueType);
            return new NumericFannedValue(ctx);
        }

        /// <summary>
        /// Widens the fan by lowering the first value and raising the last, leaving the middle
        /// values unchanged. For example, [10, 20, 30] with delta 5 becomes [5, 20, 35].
        /// </summary>
        public NumericFannedValue shift(double delta)
        {
            if (Values.Length >= 2)
            {
                var cast = Values.ToArray();

                cast[0] -= delta;
                cast[cast.Length - 1] += delta;

                // An empty operator becomes ">", so the widened set is not collapsed to its first
                // value.
                FannedValueCreationContext ctx = new FannedValueCreationContext(
                    string.IsNullOrEmpty(Operator) ? ">" : Operator,
                    cast.Cast<object>().ToArray(), ValueType);
                return new NumericFannedValue(ctx);
            }

            // With fewer than two values there is nothing to spread, so the result is a copy made
            // by add(0).
            return add(0);
        }

        /// <summary>
        /// Clamps each value into lb and hb. For example, lb 0 and hb 100 turn [-5, 50, 120] into
        /// [0, 50, 100]. The lower bound is checked first.
        /// </summary>
        public NumericFannedValue trimToRange(double lb, double hb)
        {
            var cast = Values.Select(c =>
            {
                if (c < lb)
                {
                    return lb;
                }
                if (c > hb)
                {
                    return hb;
                }

                return c;
            }).Cast<object>();
            if (string.IsNullOrEmpty(Operator))
            {
                cast = cast.Take(1);
            }

            FannedValueCreationContext ctx = new FannedValueCreationContext(Operator, cast.ToArray(), ValueType);
            return new NumericFannedValue(ctx);
        }

        protected override bool RangeCompareSupported => true;

        /// <summary>
        /// True as soon as any single value is above HB. isLowerThen below works the same way for
        /// values under LB.
        /// </summary>
        protected override bool isGreaterThen(double HB) => Values.Any(c => c > HB);

        protected override bool isLowerThen(double LB) => Values.Any(c => c < LB);

        /// <summary>
        /// The format is lowercased first. For example, "Time-xyz" passes "xyz" to the time
        /// converter, with each value truncated to long. The time branches ignore provider, which
        /// is used only by the plain numeric path.
        /// </summary>
        public string ToString(string format, IFormatProvider provider = null)
        {
            if (format != null)
            {
                format = format.ToLowerInvariant();
                if (format.StartsWith("time-"))
                {
                    format = format.Substring("time-".Length);
                    return ToString(c => TC.FormatTime((long)c, format));
                }

                // Compares against the enum member's name ignoring case, and formats with the
                // "flat" time style.
                if (format.EqualsIgnoreCase(EUiValueType.FadeTime.ToString()))
                {
                    return ToString(c => TC.FormatTime((long)c, "flat"));
                }
            }

            return ToString(c => c.FormatDouble(provider));
        }

        public static NumericFannedValue FromInt(int value) => FromDouble(value, EUiValueType.Unknown);

        public static NumericFannedValue FromDouble(double value, EUiValueType type = EUiValueType.Unknown,
            IFormatProvider provider = null) =>
            FromOperatorAndValues(string.Empty, new object[] { value }, type, provider);

        /// <summary>
        /// Succeeds only for a single value, meaning an empty operator and HB equal to LB. For
        /// example, an empty operator with [4] gives 4, while "&gt;" with [1, 5] throws
        /// InvalidCastException.
        /// </summary>
        public static explicit operator double(NumericFannedValue value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (!string.IsNullOrEmpty(value.Operator) || !(value.HB == value.LB))
            {
                throw new InvalidCastException();
            }

            return value.HB;
        }

        /// <summary>
        /// Takes each entry's MinValue and drops nulls. It returns null instead of an empty
        /// instance when nothing remains.
        /// </summary>
        public static NumericFannedValue FromLumosDoubleFannedValue(LumosDoubleFannedValue value, IFormatProvider provider = null)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var values = value.Values.Select(c => c.MinValue).NotNull().Cast<object>().ToArray();
            if (values.Empty())
            {
                return null;
            }

            return FromOperatorAndValues(value.Operator, values, value.ValueType, provider);
        }

        /// <summary>
        /// Same as the overload above, but reads each entry's value at index.
        /// </summary>
        public static NumericFannedValue FromLumosDoubleFannedValue(LumosDoubleFannedValue value, int index, IFormatProvider provider = null)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var values = value.Values.Select(c => c.GetValueFor(index)).NotNull().Cast<object>().ToArray();

            if (values.Empty())
            {
                return null;
            }

            return FromOperatorAndValues(value.Operator, values, value.ValueType, provider);
        }

        public static NumericFannedValue FromOperatorAndValues(string op, object[] values, EUiValueType type = EUiValueType.Unknown,
            IFormatProvider provider = null)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }
            if (op == null)
            {
                op = string.Empty;
            }

            // With an empty operator, several values that Same reports as matching collapse to the
            // first one.
            if (op == string.Empty && values.Length > 1 && values.Same(null))
            {
                values = values.Take(1).ToArray();
            }

            FannedValueCreationContext ctx = new FannedValueCreationContext(op, values, type);
            // The provider is stored on the context so that convertToDouble parses the values with
            // it.
            ctx.FormatProvider = provider;
            return new NumericFannedValue(ctx);
        }
    }
}
