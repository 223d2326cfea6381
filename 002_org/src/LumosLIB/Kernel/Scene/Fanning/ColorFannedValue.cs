/*
 * Holds a fanned row of LumosColor values on top of the generic container and exposes it as an
 * ILumosValue. Parts are converted through ColorTools, and a failed conversion throws inside the
 * base constructor, which marks the instance invalid. Color-wheel and "color" sub values are read
 * from the first slot that has one and written to every slot. Other sub names are read and written
 * as a NumericFannedValue through the base helpers. Range comparison is not supported.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using LumosLIB.Kernel.Log;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.PropertyType;

namespace LumosLIB.Kernel.Scene.Fanning
{
    [Serializable]
    public class ColorFannedValue : AbstractFannedValueContainer<LumosColor>, ILumosValue, IFormattable
    {
        public ColorFannedValue(FannedValueCreationContext ctx)
            : base(ctx,convertToLumosColor)
        {
        }

        private static LumosColor convertToLumosColor(object o, FannedValueCreationContext ctx)
        {
            LumosColor ret;
            // A failed conversion throws; the base constructor catches it and sets isValid to
            // false.
            if(ColorTools.TryConvertToLumosColor(o,out ret,false,ctx.FormatProvider))
                return ret;
            throw new ArgumentException("Unable to Convert to Color",nameof(o));

        }

        /// <summary>
        /// Builds a new container whose colors are clones with the hue shifted by deltaHue and
        /// passed through TrimHue, leaving the originals unchanged. Without an operator only the
        /// first color is used, so the result stays a valid single value.
        /// </summary>
        public ColorFannedValue rotate(double deltaHue)
        {
            List<object> items = new List<object>();

            foreach (LumosColor c in Values)
            {
                double hue = ColorTools.TrimHue(c.Hue+deltaHue);
                LumosColor color = (LumosColor)c.Clone();
                color.Hue = hue;
                items.Add(color);

                //abort if not fanned
                if(string.IsNullOrEmpty(Operator))
                    break;

            }

            FannedValueCreationContext ctx = new FannedValueCreationContext(Operator, items.ToArray(), Lumos.GUI.UICustomization.EUiValueType.Unknown);

            return new ColorFannedValue(ctx);
        }

        /// <summary>
        /// Being false makes isInRange return null, or true when parameters are present, before
        /// either throwing hook below is reached.
        /// </summary>
        protected override bool RangeCompareSupported
        {
            get { return false; }
        }

        protected override bool isGreaterThen(LumosColor HB)
        {
            throw new NotSupportedException("ColorFannedValue doesn't support this!");
        }

        protected override bool isLowerThen(LumosColor LB)
        {
            throw new NotSupportedException("ColorFannedValue doesn't support this!");
            
        }

        public static ColorFannedValue FromLumosColor(LumosColor c)
        {
            return FromOperatorAndValues(string.Empty, new object[] {c});
        }

        public static ColorFannedValue FromOperatorAndValues(string op, object[] values)
        {
            if(values == null)
                throw new ArgumentNullException(nameof(values));

            if (op == null)
                op = string.Empty;

            // An empty operator is valid only with one part, so a run of identical colors is cut
            // down to its first.
            if (op == string.Empty && values.Length > 1 && values.Same())
            {
                values = values.Take(1).ToArray();
            }

            FannedValueCreationContext ctx = new FannedValueCreationContext(op, values, Lumos.GUI.UICustomization.EUiValueType.Unknown);

            return new ColorFannedValue(ctx);
        }


        bool ILumosValue.EqualsBaseValue(ILumosValue baseValue)
        {
            return EqualsBaseValue(baseValue);
        }

        bool ILumosValue.SetBaseValue(ILumosValue baseValue)
        {return SetBaseValue(baseValue);}

        object ILumosValue.GetSubValue(string subName)
        {
            if (string.IsNullOrWhiteSpace(subName))
                return null;
            // Color-wheel and "color" names yield the first non-null sub value across the slots.
            // Any other name yields a NumericFannedValue built from every slot, or null if no slot
            // has one.
            if (subName.StartsWith(LumosColor.COLORWHEEL_SUB_NAME,StringComparison.InvariantCultureIgnoreCase) ||
                subName.Equals("color",StringComparison.InvariantCultureIgnoreCase))
            {
                return ExtractFirstValue(subName);
            }
            return ExtractNumericFannedValue(subName);



        }

        bool ILumosValue.SetSubValue(string subName, object value)
        {
            if (string.IsNullOrWhiteSpace(subName))
                return false;

            if (subName.StartsWith(LumosColor.COLORWHEEL_SUB_NAME,StringComparison.InvariantCultureIgnoreCase) ||
                subName.Equals("color", StringComparison.InvariantCultureIgnoreCase))
            {
                return InjectObjectValue(value, subName);
                    
            }
            // Numeric names accept only a NumericFannedValue, and anything else returns false;
            // null clears the sub value on every slot.
            if (value != null)
                return InjectNumericFannedValue(value, subName);


            return InjectNullValue(subName);


        }

        public ILumosValue Clone()
        {
            // The colors are cloned so that the copy shares no color instances with this one.
            FannedValueCreationContext ctx = new FannedValueCreationContext(Operator, Values.Select(c => c.Clone()).ToArray(), ValueType);

            return new ColorFannedValue(ctx);
        }

        ILumosValue ILumosValue.New()
        {
            // Returns a single default color with no operator.
            return FromLumosColor(new LumosColor());
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            // Uses the same layout as ToString(), with each color formatted through format and
            // formatProvider.
            return ToString(c => c.ToString(format, formatProvider));
        }
    }
    }
