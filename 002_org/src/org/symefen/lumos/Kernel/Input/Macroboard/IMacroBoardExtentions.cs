/*
 * Supplies a serial string for any macro board. Stream Deck boards and DMXDude devices report
 * their own serial or ID, and every other board gets a generated one that is stored per board
 * instance, so later calls for the same board return the same string.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using OpenMacroBoard.SDK;
using org.symefen.DMXDude;
using StreamDeckSharp;

namespace org.symefen.lumos.Kernel.Input.Macroboard
{
    internal static class IMacroBoardExtentions
    {
        /// <summary>
        /// The weak table links each generated serial to its board without keeping the board alive,
        /// and GetValue hands back the stored string once one exists for that board.
        /// </summary>
        private static readonly ConditionalWeakTable<IMacroBoard, string> otherSerials = new ConditionalWeakTable<IMacroBoard, string>();
        private static int otherSerialCount = 12344;

        internal static string GetSerialNumber(this IMacroBoard iMacroBoard)
        {
            // Boards of any other kind get a serial number of their own, counted up from XYZW-12345.
            if (iMacroBoard is IStreamDeckBoard) return (iMacroBoard as IStreamDeckBoard).GetSerialNumber();
            else if (iMacroBoard is global::org.symefen.DMXDude.DMXDude) return (iMacroBoard as global::org.symefen.DMXDude.DMXDude).ID;
            else return otherSerials.GetValue(iMacroBoard, b => "XYZW-" + Interlocked.Increment(ref otherSerialCount));
        }
    }
}
