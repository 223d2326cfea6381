/*
 * Sets a macro board's brightness from any value LumosTools can convert to a double. The value is
 * clamped to 0..100 and rounded to a whole percent.
 */
using System;
using LumosLIB.Kernel;
using LumosLIB.Tools;
using LumosLIB.Tools.I18n;
using OpenMacroBoard.SDK;
using org.symefen.lumos.Kernel.Input.v2;

namespace org.symefen.lumos.Kernel.Input.Macroboard
{
    /// <summary>
    /// The brightness of a macro board in percent; numbers outside 0..100 are clamped.
    /// </summary>
    public class BrightnessInputSink : AbstractInputSink
    {
        private readonly IMacroBoard board;

        public BrightnessInputSink(ParameterCategory category, IMacroBoard board)
            : base($"brightness -macroboard[{board.GetSerialNumber()}]", DummyT._("Brightness"), category)
        {
            this.board = board;
        }

        public override bool UpdateValue(object newValue)
        {
            double percent;
            // A value that does not convert returns false and leaves the board unchanged.
            if (!LumosTools.TryConvertToDouble(newValue, out percent)) return false;
            // For example, 142.6 clamps to 100 and 37.5 rounds to 38. Math.Round rounds halves to
            // even, so 36.5 gives 36.
            board.SetBrightness((byte)Math.Round(Math.Max(0, Math.Min(100, percent))));
            return true;
        }

        public override EWellKnownInputType AutoGraphIOType => EWellKnownInputType.NUMERIC;
        public override object Min => (byte)0;
        public override object Max => (byte)100;
    }
}
