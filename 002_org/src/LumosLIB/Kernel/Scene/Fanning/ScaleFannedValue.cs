/*
 * Holds a fanned row of Scale values, built through a 2D base that is given a factory turning an x
 * and y pair into a Scale. Unlike colors, it supports range checks, and a scale counts as out of
 * range when either axis passes a bound.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using org.symefen.lumos.Kernel.PropertyType;

namespace LumosLIB.Kernel.Scene.Fanning
{
    [Serializable]
    public class ScaleFannedValue : Abstract2DFannedValue<Scale>
    {
        public ScaleFannedValue(FannedValueCreationContext ctx)
            : base(ctx, (x,y)=>new Scale(x,y))
        {
        }

        protected override bool RangeCompareSupported
        {
            get { return true; }
        }

        protected override bool isGreaterThen(Scale HB)
        {
            // True when any scale exceeds the high bound on either axis, so isInRange passes only
            // when every scale fits within the bounds on both axes.
            return Values.Any(c => c.ScaleX > HB.ScaleX || c.ScaleY > HB.ScaleY);
        }

        protected override bool isLowerThen(Scale LB)
        {
            return Values.Any(c => c.ScaleX < LB.ScaleX || c.ScaleY < LB.ScaleY);
        }

        public override ILumosValue Clone()
        {
            // The scales are cloned, so the copy shares no instances with this one.
            FannedValueCreationContext ctx = new FannedValueCreationContext(Operator, Values.Select(c => c.Clone()).ToArray(),ValueType);

            return new ScaleFannedValue(ctx);
        }

        public override ILumosValue New()
        {
            return FromScale(new Scale());
        }

        public static ScaleFannedValue FromScale(Scale s)
        {
            return FromOperatorAndValues(string.Empty, new object[]{s});
        }

        public static ScaleFannedValue FromOperatorAndValues(string op, object[] values)
        {
            FannedValueCreationContext ctx = new FannedValueCreationContext(op, values, Lumos.GUI.UICustomization.EUiValueType.Unknown);

            return new ScaleFannedValue(ctx);
        }



    }
}
