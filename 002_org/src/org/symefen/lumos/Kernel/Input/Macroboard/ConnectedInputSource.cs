/*
 * Publishes a macro board's connection state as a boolean input source. It reads the current state
 * at construction and then follows the board's ConnectionStateChanged event until it is disposed.
 */
using LumosLIB.Kernel;
using LumosLIB.Tools.I18n;
using OpenMacroBoard.SDK;
using org.symefen.lumos.Kernel.Input.v2;

namespace org.symefen.lumos.Kernel.Input.Macroboard
{
    /// <summary>
    /// Whether a macro board is connected. The ID holds the board's serial number.
    /// </summary>
    public class ConnectedInputSource : AbstractInputSource
    {
        private readonly IMacroBoard board;

        public ConnectedInputSource(ParameterCategory category, IMacroBoard board)
            : base($"connected -macroboard[{board.GetSerialNumber()}]", DummyT._("Connected"), category)
        {
            this.board = board;
            // The value is seeded before subscribing, so it is correct even if no event ever
            // fires.
            CurrentValue = board.IsConnected;
            board.ConnectionStateChanged += Board_ConnectionStateChanged;
        }

        private void Board_ConnectionStateChanged(object sender, ConnectionEventArgs e)
        {
            // Every change the board reports replaces the current value directly.
            CurrentValue = e.NewConnectionState;
        }

        protected override void DisposeHook(bool disposing)
        {
            // Unsubscribing stops the board from holding a reference to this disposed source and
            // updating its value.
            board.ConnectionStateChanged -= Board_ConnectionStateChanged;
            base.DisposeHook(disposing);
        }

        public override EWellKnownInputType AutoGraphIOType => EWellKnownInputType.BOOL;
        public override object Min => false;
        public override object Max => true;
    }
}
