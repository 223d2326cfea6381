using System.Linq;
using LumosLIB.Kernel;
using LumosLIB.Tools.I18n;
using OpenMacroBoard.SDK;
using org.symefen.lumos.Kernel.Input.v2;

namespace org.symefen.lumos.Kernel.Input.Macroboard
{
    /// <summary>
    /// One key of a macro board: true while the key is pressed, false when it is released.
    /// </summary>
    public class KeyButtonInputSource : ButtonInputSource
    {
        private readonly IMacroBoard board;
        private readonly int key;

        public KeyButtonInputSource(ParameterCategory category, IMacroBoard board, int key)
            : base($"key{key} -macroboard[{board.GetSerialNumber()}]", GetKeyName(board, key), category)
        {
            this.board = board;
            this.key = key;
            board.KeyStateChanged += Board_KeyStateChanged;
        }

        /// <summary>
        /// "Button row.column", as the start animation labels the key.
        /// </summary>
        internal static string GetKeyName(IMacroBoard board, int key)
        {
            var cols = board.Keys.GroupBy(k => k.X).Count();
            return $"{DummyT._("Button")} {key / cols + 1}.{key % cols + 1}";
        }

        private void Board_KeyStateChanged(object sender, KeyEventArgs e)
        {
            if (e.Key == key)
                SetPressed(e.IsDown);
        }

        protected override void DisposeHook(bool disposing)
        {
            board.KeyStateChanged -= Board_KeyStateChanged;
            base.DisposeHook(disposing);
        }
    }
}
