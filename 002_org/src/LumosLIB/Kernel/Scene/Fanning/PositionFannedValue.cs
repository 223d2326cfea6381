/*
 * Holds a fanned set of pan and tilt positions and builds new instances for offsets, clamping,
 * cloning and defaults, leaving the current one unchanged. The base class is given a factory that
 * builds a Position from two doubles. Every instance created here uses the Degree value type. An
 * empty operator marks a single value, so add and trimToRange keep only the first value in that
 * case.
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
    public class PositionFannedValue : Abstract2DFannedValue<Position>
    {
        public PositionFannedValue(FannedValueCreationContext ctx)
            : base(ctx, delegate (double x, double y) { return new Position(x, y); })
        {
        }

        /// <summary>
        /// Offsets each position on both axes. For example, (10, 20) with deltas 5 and -5 becomes
        /// (15, 15).
        /// </summary>
        public PositionFannedValue add(double deltaPan, double deltaTilt)
        {
            var cast = Values.Select(c => new Position(c.Pan + deltaPan, c.Tilt + deltaTilt)).Cast<object>();
            if (string.IsNullOrEmpty(Operator))
            {
                cast = cast.Take(1);
            }

            FannedValueCreationContext ctx = new FannedValueCreationContext(Operator, cast.ToArray(), EUiValueType.Degree);
            return new PositionFannedValue(ctx);
        }

        /// <summary>
        /// Returns a clamped copy. Positions already inside both bounds are passed through as the
        /// same value.
        /// </summary>
        public PositionFannedValue trimToRange(Position lb, Position hb)
        {
            var cast = Values.Select(c =>
            {
                // Each axis is clamped to both bounds. With lb (0,0), hb (100,100) and
                // c (-5,120), the result is (0,100).
                if (c.Pan < lb.Pan || c.Tilt < lb.Tilt || c.Pan > hb.Pan || c.Tilt > hb.Tilt)
                {
                    return new Position(Math.Min(Math.Max(c.Pan, lb.Pan), hb.Pan), Math.Min(Math.Max(c.Tilt, lb.Tilt), hb.Tilt));
                }

                return c;
            }).Cast<object>();
            if (string.IsNullOrEmpty(Operator))
            {
                cast = cast.Take(1);
            }

            FannedValueCreationContext ctx = new FannedValueCreationContext(Operator, cast.ToArray(), EUiValueType.Degree);
            return new PositionFannedValue(ctx);
        }

        protected override bool RangeCompareSupported => true;

        /// <summary>
        /// A position counts as over the bound when either axis exceeds it, so a single axis is
        /// enough.
        /// </summary>
        protected override bool isGreaterThen(Position HB) => Values.Any(c => c.Pan > HB.Pan || c.Tilt > HB.Tilt);

        protected override bool isLowerThen(Position LB) => Values.Any(c => c.Pan < LB.Pan || c.Tilt < LB.Tilt);

        /// <summary>
        /// Keeps the operator and clones each Position, rather than sharing the existing ones.
        /// </summary>
        public override ILumosValue Clone()
        {
            FannedValueCreationContext ctx = new FannedValueCreationContext(
                Operator, Values.Select(c => c.Clone()).ToArray(), EUiValueType.Degree);

            return new PositionFannedValue(ctx);
        }

        /// <summary>
        /// Gives a single default Position with an empty operator.
        /// </summary>
        public override ILumosValue New() => FromPosition(new Position());

        public static PositionFannedValue FromPosition(Position p) => FromOperatorAndValues(string.Empty, new object[] { p });

        public static PositionFannedValue FromOperatorAndValues(string op, object[] values)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }
            if (op == null)
            {
                op = string.Empty;
            }

            // Same collapse rule as for numeric values: with an empty operator, matching values
            // reduce to the first one.
            if (op == string.Empty && values.Length > 1 && values.Same(null))
            {
                values = values.Take(1).ToArray();
            }

            FannedValueCreationContext ctx = new FannedValueCreationContext(op, values, EUiValueType.Degree);
            return new PositionFannedValue(ctx);
        }
    }
}
