/*
 * Presents a macro board's whole key area as a single bitmap input sink. The constructor hands the
 * base class an ID built from the board's serial, a translated display name, a size that spans
 * every key, and a delegate that draws each incoming bitmap across the full screen of that board.
 */
using System;
using System.Drawing;
using System.Linq;
using LumosLIB.Kernel;
using LumosLIB.Tools;
using LumosLIB.Tools.I18n;
using org.symefen.DMXDude;
using OpenMacroBoard.SDK;
using org.symefen.lumos.src.Kernel.Input.v2.GeneralInput;
using StreamDeckSharp;

namespace org.symefen.lumos.Kernel.Input.Macroboard
{
    internal class ScreenBitmapInputSink : BitmapInputSink
    {
        private IMacroBoard deck;

        /// <summary>
        /// The static helpers run inside the base call, before the null check in the body, so a
        /// null deck already fails in getID when building the ID.
        /// </summary>
        public ScreenBitmapInputSink(ParameterCategory category, IMacroBoard deck) : base(
            getID(deck), getName(), category, getSize(deck), (value) => setBitmapDelegate(value, deck))
        {
            if (deck == null) throw new NullReferenceException("The Parameter Deck can't be null");
            this.deck = deck;
        }

        private static String getName()
        {
            return $"{DummyT._("Screen")}(Bitmap)";
        }

        private static string getID(IMacroBoard deck)
        {
            return $"screen -macroboard[{deck.GetSerialNumber()}]";
        }

        private static Size getSize(IMacroBoard deck)
        {
            // Width and height are the furthest right and bottom key edges, e.g. keys reaching
            // x=470 and y=374 give 470×374; Max throws on a board with no keys.
            return new Size(deck.Keys.Max(k => k.Right), deck.Keys.Max(k => k.Bottom));
        }

        /// <summary>
        /// Reports failure with false rather than an exception, both for values that are not
        /// bitmaps and when drawing to the board throws.
        /// </summary>
        private static bool setBitmapDelegate(object value, IMacroBoard deck)
        {
            if (!(value is System.Drawing.Bitmap)) return false;
            try
            {
                deck.DrawFullScreenBitmap(value as System.Drawing.Bitmap);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected override bool OwnerProcessBitmapByTheySelfe => true;
    }
}
