/*
 * Defines fanned-value containers for several value types, each a subclass of
 * AbstractFannedValueContainer<T> that supplies a converter from loose objects to T,
 * range-comparison hooks and static factories. The factories turn a null operator into an empty
 * one, and with no operator they collapse a multi-value array for which Same() holds down to its
 * first element. They then build a FannedValueCreationContext and pass it to the constructor,
 * which hands the converter to the base. Raw and Strobe containers send sub-value names ending in
 * "type" to first-value extraction or object injection, while the other ILumosValue types always
 * use the numeric fanned-value helpers.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

using log4net;

using org.symefen.lumos.Kernel.PropertyType;

using Lumos.GUI.UICustomization;

using LumosLIB.Tools;

namespace LumosLIB.Kernel.Scene.Fanning {
    /// <summary>
    /// Holds Raw values with an operator; range checks compare the values numerically.
    /// </summary>
    [Serializable]
    public class RawFannedValue : AbstractFannedValueContainer<Raw>, IFormattable, ILumosValue {

        public RawFannedValue(FannedValueCreationContext ctx) : base(ctx, convertToRaw) { }

        /// <summary>
        /// A Raw passes through unchanged; anything else must convert to double through LumosTools,
        /// using the context's format provider when a context is given. A null ctx means a null
        /// provider, and input that does not convert throws ArgumentException.
        /// </summary>
        private static Raw convertToRaw(object o, FannedValueCreationContext ctx) {
            if (o is Raw r) return r;
            if (LumosTools.TryConvertToDouble(o, out double d, ctx?.FormatProvider)) {
                return (Raw)d;
            }
            throw new ArgumentException("Unable to Convert to Raw", nameof(o));
        }

        protected override bool RangeCompareSupported => true;

        public override bool? isInRange(object lb, object hb) {
            // Both bounds go through the same conversion as the values, so callers may pass
            // doubles or strings; input that cannot be converted throws ArgumentException. No
            // context is passed, so no format provider is used for parsing here. A null bound
            // stays null and is ignored.
            if (lb != null) lb = convertToRaw(lb, null);
            if (hb != null) hb = convertToRaw(hb, null);
            return base.isInRange(lb, hb);
        }

        /// <summary>
        /// Returns true as soon as any one fanned value exceeds the bound, so a fan of 10 and 50
        /// counts as above a bound of 30 even though 10 is below it.
        /// </summary>
        protected override bool isGreaterThen(Raw HB) => Values.Any(c => c > HB);
        /// <summary>
        /// Mirrors the check above: a single value under the bound is enough for true.
        /// </summary>
        protected override bool isLowerThen(Raw LB) => Values.Any(c => c < LB);

        /// <summary>
        /// Each fanned value is formatted with the given format and provider, and the base ToString
        /// overload combines the pieces.
        /// </summary>
        public string ToString(string format, IFormatProvider provider) => ToString(c => c.ToString(format, provider));

        bool ILumosValue.EqualsBaseValue(ILumosValue baseValue) => this.EqualsBaseValue(baseValue);
        bool ILumosValue.SetBaseValue(ILumosValue baseValue) => this.SetBaseValue(baseValue);

        /// <summary>
        /// Null or whitespace names yield null. Names ending in "type" match case-insensitively, so
        /// "ValueType" and "valuetype" both take the first-value path; every other name goes to
        /// numeric fanned-value extraction.
        /// </summary>
        object ILumosValue.GetSubValue(string subName) {
            if (string.IsNullOrWhiteSpace(subName)) return null;
            if (subName.EndsWith("type", StringComparison.InvariantCultureIgnoreCase)) {
                return this.ExtractFirstValue(subName);
            }

            return this.ExtractNumericFannedValue(subName);
        }

        /// <summary>
        /// Uses the same name routing as GetSubValue, returning false for a null or whitespace name
        /// instead of throwing.
        /// </summary>
        bool ILumosValue.SetSubValue(string subName, object value) {
            if (string.IsNullOrWhiteSpace(subName)) return false;
            if (subName.EndsWith("type", StringComparison.InvariantCultureIgnoreCase)) {
                return this.InjectObjectValue(value, subName);
            }

            return this.InjectNumericFannedValue(value, subName);
        }

        /// <summary>
        /// Builds a new context with the same Operator and ValueType, and values cloned one by one
        /// through GetFanningValues, so the copy does not share Raw instances with this one.
        /// </summary>
        public ILumosValue Clone() {
            FannedValueCreationContext ctx = new FannedValueCreationContext(Operator, GetFanningValues(c => (Raw)c.Clone()), ValueType);
            return new RawFannedValue(ctx);
        }

        /// <summary>
        /// Yields a single default Raw with no operator and an unknown value type.
        /// </summary>
        ILumosValue ILumosValue.New() => FromRaw(new Raw());

        /// <summary>
        /// Copies the operator, the values boxed as objects, and the value type. Each value must
        /// then be a Raw or be convertible to double by convertToRaw.
        /// </summary>
        public static RawFannedValue FromNumericFannedValue(NumericFannedValue v) => FromOperatorAndValues(v.Operator, v.Values.Cast<object>().ToArray(), v.ValueType);

        public static RawFannedValue FromRaw(Raw r, EUiValueType type = EUiValueType.Unknown) => FromOperatorAndValues(string.Empty, new object[] { r }, type);

        /// <summary>
        /// With op "" and values [5, 5, 5], Same() holding leaves just [5]. With op "&lt;" and the
        /// same values, all three are kept because an operator is present. A null op is treated
        /// exactly like "".
        /// </summary>
        public static RawFannedValue FromOperatorAndValues(string op, object[] values, EUiValueType type = EUiValueType.Unknown) {
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (op == null) op = string.Empty;
            if (op == string.Empty && values.Length > 1 && values.Same()) {
                values = values.Take(1).ToArray();
            }
            FannedValueCreationContext ctx = new FannedValueCreationContext(op, values, type);
            return new RawFannedValue(ctx);
        }
    }

    /// <summary>
    /// Has the same structure as RawFannedValue, with Strobe in place of Raw throughout.
    /// </summary>
    [Serializable]
    public class StrobeFannedValue : AbstractFannedValueContainer<Strobe>, IFormattable, ILumosValue {

        public StrobeFannedValue(FannedValueCreationContext ctx) : base(ctx, convertToStrobe) { }

        /// <summary>
        /// Passes a Strobe through and otherwise casts a double parsed with the context's format
        /// provider; unconvertible input throws ArgumentException.
        /// </summary>
        private static Strobe convertToStrobe(object o, FannedValueCreationContext ctx) {
            if (o is Strobe strobe) return strobe;
            if (LumosTools.TryConvertToDouble(o, out double d, ctx?.FormatProvider)) {
                return (Strobe)d;
            }
            throw new ArgumentException("Unable to Convert to Strobe", nameof(o));
        }

        protected override bool RangeCompareSupported => true;

        public override bool? isInRange(object lb, object hb) {
            // Bounds are converted like values; a bound that cannot be converted throws rather
            // than returning null. A null bound stays null and is ignored.
            if (lb != null) lb = convertToStrobe(lb, null);
            if (hb != null) hb = convertToStrobe(hb, null);
            return base.isInRange(lb, hb);
        }

        /// <summary>
        /// True when any single fanned strobe value exceeds the bound.
        /// </summary>
        protected override bool isGreaterThen(Strobe HB) => Values.Any(c => c > HB);
        protected override bool isLowerThen(Strobe LB) => Values.Any(c => c < LB);

        public string ToString(string format, IFormatProvider provider) => ToString(c => c.ToString(format, provider));

        bool ILumosValue.EqualsBaseValue(ILumosValue baseValue) => this.EqualsBaseValue(baseValue);
        bool ILumosValue.SetBaseValue(ILumosValue baseValue) => this.SetBaseValue(baseValue);

        /// <summary>
        /// A null or whitespace name gives null; names ending in "type" (any case) read the first
        /// value, and all others use numeric extraction.
        /// </summary>
        object ILumosValue.GetSubValue(string subName) {
            if (string.IsNullOrWhiteSpace(subName)) return null;
            if (subName.EndsWith("type", StringComparison.InvariantCultureIgnoreCase)) {
                return this.ExtractFirstValue(subName);
            }
            return this.ExtractNumericFannedValue(subName);
        }

        bool ILumosValue.SetSubValue(string subName, object value) {
            if (string.IsNullOrWhiteSpace(subName)) return false;
            if (subName.EndsWith("type", StringComparison.InvariantCultureIgnoreCase)) {
                return this.InjectObjectValue(value, subName);
            }
            return this.InjectNumericFannedValue(value, subName);
        }

        /// <summary>
        /// Clones every value, so the new container shares no Strobe instances with the original.
        /// </summary>
        public ILumosValue Clone() {
            FannedValueCreationContext ctx = new FannedValueCreationContext(Operator, GetFanningValues(c => (Strobe)c.Clone()), ValueType);
            return new StrobeFannedValue(ctx);
        }

        ILumosValue ILumosValue.New() => FromStrobe(new Strobe());

        public static StrobeFannedValue FromNumericFannedValue(NumericFannedValue v) => FromOperatorAndValues(v.Operator, v.Values.Cast<object>().ToArray(), v.ValueType);

        public static StrobeFannedValue FromStrobe(Strobe s, EUiValueType type = EUiValueType.Unknown) => FromOperatorAndValues(string.Empty, new object[] { s }, type);

        /// <summary>
        /// Normalises a null operator to empty and, when there is no operator, reduces values for
        /// which Same() holds to their first element.
        /// </summary>
        public static StrobeFannedValue FromOperatorAndValues(string op, object[] values, EUiValueType type = EUiValueType.Unknown) {
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (op == null) op = string.Empty;
            if (op == string.Empty && values.Length > 1 && values.Same()) {
                values = values.Take(1).ToArray();
            }
            FannedValueCreationContext ctx = new FannedValueCreationContext(op, values, type);
            return new StrobeFannedValue(ctx);
        }
    }

    /// <summary>
    /// AllowMultiple lets one class carry this attribute several times, once per supported type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class SupportsTypeAttribute: Attribute {
        public readonly Type SupportedType;
        public SupportsTypeAttribute(Type type) {
            // A null type is rejected immediately, so SupportedType is never null.
            if (type == null) throw new ArgumentNullException();
            SupportedType = type;
        }
    }

    /// <summary>
    /// Base for values made of two doubles; subclasses supply the factory that builds a T from two
    /// numbers, plus Clone and New.
    /// </summary>
    [Serializable]
    [SuppressMessage("ReSharper", "ConvertToAutoProperty")]
    public abstract class Abstract2DFannedValue<T>: AbstractFannedValueContainer<T>, ILumosValue, IFormattable where T:ILumosValue, IFormattable {

        /// <summary>
        /// The lambda captures createNew, so the base receives a two-argument converter that still
        /// knows how to build this subclass's T.
        /// </summary>
        protected Abstract2DFannedValue(FannedValueCreationContext ctx, Func<double, double, T> createNew): base(ctx, (c, t) => Abstract2DFannedValue<T>.convertToT(c, createNew, t)) { }
        private static T convertToT(object o, Func<double, double, T> createNew, FannedValueCreationContext ctx) {
            if (o is T value) return value;
            if (o is string s) {
                string[] strings = s.Split(';');
                if (strings.Length == 2) return createNew(Convert.ToDouble(strings[0], CultureInfo.InvariantCulture), Convert.ToDouble(strings[1], CultureInfo.InvariantCulture));
            }
            throw new ArgumentException("Unable to Convert to " + typeof(T).Name, nameof(o));
        }

        bool ILumosValue.EqualsBaseValue(ILumosValue baseValue) => this.EqualsBaseValue(baseValue);
        bool ILumosValue.SetBaseValue(ILumosValue baseValue) => this.SetBaseValue(baseValue);
        /// <summary>
        /// Unlike Raw and Strobe, names ending in "type" get no special case here; every non-blank
        /// name uses numeric extraction.
        /// </summary>
        object ILumosValue.GetSubValue(string subName) {
            if (string.IsNullOrWhiteSpace(subName)) return null;
            return this.ExtractNumericFannedValue(subName);
        }
        bool ILumosValue.SetSubValue(string subName, object value) {
            if (string.IsNullOrWhiteSpace(subName)) return false;
            return this.InjectNumericFannedValue(value, subName);
        }

        public abstract ILumosValue Clone();
        
        /// <summary>
        /// Formats each element with the given format and provider through the base ToString
        /// overload.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider) => ToString(c => c.ToString(format, formatProvider));

        public abstract ILumosValue New();
    }

    /// <summary>
    /// Holds Kelvin values; it has no ILumosValue support and no value type parameter in its
    /// factories.
    /// </summary>
    [Serializable]
    public class ColorTempNumericFannedValue : AbstractFannedValueContainer<Kelvin> {

        public ColorTempNumericFannedValue(FannedValueCreationContext ctx) : base(ctx, convertToKelvin) { }

        /// <summary>
        /// Conversion relies entirely on Kelvin.TryConvertToKelvin, with no format provider from
        /// the context.
        /// </summary>
        private static Kelvin convertToKelvin(object o, FannedValueCreationContext ctx) {
            if (Kelvin.TryConvertToKelvin(o, out Kelvin k)) return k;
            throw new ArgumentException("Unable to Convert to Color Temperature", nameof(o));
        }

        /// <summary>
        /// Range comparison is allowed when there are no values, or when the first value is not
        /// empty; an empty first Kelvin turns it off.
        /// </summary>
        protected override bool RangeCompareSupported => Values.Length == 0 || !Values.FirstOrDefault().IsEmpty;
        protected override bool isGreaterThen(Kelvin HB) => Values.Any(c => c > HB);
        protected override bool isLowerThen(Kelvin LB) => Values.Any(c => c < LB);

        /// <summary>
        /// The cast works only for a plain single value. Any operator, or HB differing from LB,
        /// throws InvalidCastException; otherwise HB is returned.
        /// </summary>
        public static explicit operator Kelvin(ColorTempNumericFannedValue value) {
            if (value == null) throw new ArgumentNullException(nameof(value));
            if(!string.IsNullOrEmpty(value.Operator) || value.HB!=value.LB) throw new InvalidCastException();
            return value.HB;
        }

        /// <summary>
        /// Wraps the int in a Kelvin and builds a single-value container with no operator.
        /// </summary>
        public static ColorTempNumericFannedValue FromInt(int value) => FromKelvin(new Kelvin(value));

        public static ColorTempNumericFannedValue FromKelvin(Kelvin value) => FromOperatorAndValues(string.Empty, new object[] { value });

        /// <summary>
        /// Always creates the context with EUiValueType.Unknown, because this type takes no value
        /// type from callers.
        /// </summary>
        public static ColorTempNumericFannedValue FromOperatorAndValues(string op, object[] values) {
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (op == null) op = string.Empty;
            if (op == string.Empty && values.Length > 1 && values.Same()) {
                values = values.Take(1).ToArray();
            }
            FannedValueCreationContext ctx = new FannedValueCreationContext(op, values, EUiValueType.Unknown);
            return new ColorTempNumericFannedValue(ctx);
        }

        
    }

    /// <summary>
    /// Holds Blades values; blades support formatting but no range comparison.
    /// </summary>
    [Serializable]
    public class BladesFannedValue : AbstractFannedValueContainer<Blades>, IFormattable {

        public BladesFannedValue(FannedValueCreationContext ctx) : base(ctx, convertToBlades) { }


        /// <summary>
        /// Only an existing Blades instance passes; every other input ends in ArgumentException.
        /// </summary>
        private static Blades convertToBlades(object o, FannedValueCreationContext ctx)
        {
            if (o is Blades b) return b;
            else if (o is string s)
            {
            }
            throw new ArgumentException("Unable to Convert to Blade", nameof(o));
        }

        /// <summary>
        /// Range comparison is off for blades, and the two hooks below throw NotSupportedException
        /// if they are called anyway.
        /// </summary>
        protected override bool RangeCompareSupported => false;
        protected override bool isGreaterThen(Blades HB) => throw new NotSupportedException("BladesFannedValue doesn't support this!");
        protected override bool isLowerThen(Blades LB) => throw new NotSupportedException("BladesFannedValue doesn't support this!");

        public static BladesFannedValue FromBlades(Blades p) => FromOperatorAndValues(string.Empty, new object[] { p });

        /// <summary>
        /// Uses the same normalisation as the other factories, with an unknown value type.
        /// </summary>
        public static BladesFannedValue FromOperatorAndValues(string op, object[] values) {
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (op == null) op = string.Empty;
            if (op == string.Empty && values.Length > 1 && values.Same()) {
                values = values.Take(1).ToArray();
            }
            FannedValueCreationContext ctx = new FannedValueCreationContext(op, values, EUiValueType.Unknown);
            return new BladesFannedValue(ctx);
        }

        public string ToString(string format, IFormatProvider formatProvider) => ToString(c => c.ToString(format, formatProvider));
    }

    /// <summary>
    /// Holds LumosDouble values and supports range checks, formatting, ILumosValue access and an
    /// explicit cast to double.
    /// </summary>
    [Serializable]
    public class LumosDoubleFannedValue : AbstractFannedValueContainer<LumosDouble>, IFormattable, ILumosValue {

        public LumosDoubleFannedValue(FannedValueCreationContext ctx) : base(ctx, convertToLumosDouble) { }

        /// <summary>
        /// A LumosDouble passes through; other input is parsed as a double with the context's
        /// format provider and cast, or ArgumentException is thrown.
        /// </summary>
        private static LumosDouble convertToLumosDouble(object o, FannedValueCreationContext ctx) {
            if (o is LumosDouble l) return l;
            if (LumosTools.TryConvertToDouble(o, out double d, ctx?.FormatProvider)) {
                return (LumosDouble)d;
            }
            throw new ArgumentException("Unable to Convert to LumosDouble", nameof(o));
        }

        protected override bool RangeCompareSupported => true;

        public override bool? isInRange(object lb, object hb) {
            // Bounds are converted without a context, so text bounds are parsed with no format
            // provider. A null bound stays null and is ignored.
            if (lb != null) lb = convertToLumosDouble(lb, null);
            if (hb != null) hb = convertToLumosDouble(hb, null);
            return base.isInRange(lb, hb);
        }

        /// <summary>
        /// True when at least one fanned value lies above the bound.
        /// </summary>
        protected override bool isGreaterThen(LumosDouble HB) => Values.Any(c => c > HB);
        protected override bool isLowerThen(LumosDouble LB) => Values.Any(c => c < LB);

        public string ToString(string format, IFormatProvider provider) => ToString(c => c.ToString(format, provider));

        /// <summary>
        /// Only a plain single value converts. An operator, or HB differing from LB, throws; a
        /// value whose HB.MinValue is null also throws. Otherwise HB.MinValue is returned, so a
        /// single value of 3.5 yields 3.5.
        /// </summary>
        public static explicit operator double(LumosDoubleFannedValue value) {
            if (value == null) throw new ArgumentNullException("value");
            if (!string.IsNullOrEmpty(value.Operator) || (value.HB != value.LB)) throw new InvalidCastException();
            // ReSharper disable once PossibleInvalidOperationException
            if (value.HB.MinValue == null) throw new InvalidCastException();
            return value.HB.MinValue.Value;
        }

        bool ILumosValue.EqualsBaseValue(ILumosValue baseValue) => this.EqualsBaseValue(baseValue);
        bool ILumosValue.SetBaseValue(ILumosValue baseValue) => this.SetBaseValue(baseValue);
        /// <summary>
        /// No "type" routing here; every non-blank name uses numeric extraction, and a blank name
        /// gives null.
        /// </summary>
        object ILumosValue.GetSubValue(string subName) {
            if (string.IsNullOrWhiteSpace(subName)) return null;
            return this.ExtractNumericFannedValue(subName);
        }
        bool ILumosValue.SetSubValue(string subName, object value) {
            if (string.IsNullOrWhiteSpace(subName)) return false;
            return this.InjectNumericFannedValue(value, subName);
        }
        /// <summary>
        /// Each LumosDouble is cloned, so edits to the copy leave this container's values alone.
        /// </summary>
        public ILumosValue Clone() {
            FannedValueCreationContext ctx = new FannedValueCreationContext(Operator, GetFanningValues(c => (LumosDouble)c.Clone()), ValueType);
            return new LumosDoubleFannedValue(ctx);
        }

        ILumosValue ILumosValue.New() => FromLumosDouble(new LumosDouble());

        public static LumosDoubleFannedValue FromNumericFannedValue(NumericFannedValue v) => FromOperatorAndValues(v.Operator, v.Values.Cast<object>().ToArray(), v.ValueType);

        /// <summary>
        /// Wraps one LumosDouble with no operator, and with the given value type or Unknown by
        /// default.
        /// </summary>
        public static LumosDoubleFannedValue FromLumosDouble(LumosDouble ld, EUiValueType type = EUiValueType.Unknown) => FromOperatorAndValues(string.Empty, new object[] { ld },type);

        /// <summary>
        /// With op "" and values for which Same() holds, for example [2, 2], only the first value
        /// is kept. A non-empty operator keeps every value, and a null values array throws
        /// ArgumentNullException.
        /// </summary>
        public static LumosDoubleFannedValue FromOperatorAndValues(string op, object[] values, EUiValueType type = EUiValueType.Unknown) {
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (op == null) op = string.Empty;
            if (op == string.Empty && values.Length > 1 && values.Same()) {
                values = values.Take(1).ToArray();
            }
            FannedValueCreationContext ctx = new FannedValueCreationContext(op, values, type);
            return new LumosDoubleFannedValue(ctx);
        }

    }
}
