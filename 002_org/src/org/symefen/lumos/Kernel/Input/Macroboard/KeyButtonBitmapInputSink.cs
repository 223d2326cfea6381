/*
 * Exposes one macro board key's image as a bitmap sink. The base class receives the key's size and
 * a delegate that hands each bitmap to the board.
 */
using System.Drawing;
using LumosLIB.Kernel;
using OpenMacroBoard.SDK;
using org.symefen.lumos.src.Kernel.Input.v2.GeneralInput;

namespace org.symefen.lumos.Kernel.Input.Macroboard
{
    /// <summary>
    /// The image of one key of a macro board; a bitmap is scaled to the key's size.
    /// </summary>
    public class KeyButtonBitmapInputSink : BitmapInputSink
    {
        /// <summary>
        /// The key index selects both the size taken from board.Keys and the key later written by
        /// the delegate.
        /// </summary>
        public KeyButtonBitmapInputSink(ParameterCategory category, IMacroBoard board, int key) : base(
            $"key{key}-bitmap -macroboard[{board.GetSerialNumber()}]", $"{KeyButtonInputSource.GetKeyName(board, key)}(Bitmap)",
            category, board.Keys[key].Size, (value) => setBitmapDelegate(value, board, key))
        {
        }

        /// <summary>
        /// A value that is not a Bitmap, or any failure while creating or setting the key bitmap,
        /// is caught and reported as false rather than thrown.
        /// </summary>
        private static bool setBitmapDelegate(object value, IMacroBoard board, int key)
        {
            try
            {
                board.SetKeyBitmap(key, KeyBitmap.Create.FromBitmap((Bitmap)value));
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
