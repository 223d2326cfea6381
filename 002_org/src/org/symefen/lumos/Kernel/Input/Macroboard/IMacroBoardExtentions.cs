using OpenMacroBoard.SDK;
using org.symefen.DMXDude;
using StreamDeckSharp;

namespace org.symefen.lumos.Kernel.Input.Macroboard
{
    internal static class IMacroBoardExtentions
    {
        internal static string GetSerialNumber(this IMacroBoard iMacroBoard)
        {
            // Boards of any other kind all get this same fixed serial number, so their sink IDs
            // clash and the second registration throws AlreadyRegisteredException.
            if (iMacroBoard is IStreamDeckBoard) return (iMacroBoard as IStreamDeckBoard).GetSerialNumber();
            else if (iMacroBoard is DMXDude) return (iMacroBoard as DMXDude).ID;
            else return "XYZW-12345";
        }
    }
}
