using System.Runtime.InteropServices;

namespace org.symefen.lumos.Kernel.Input.HID {
    /// <summary>
    /// Screen coordinates as the native hook data holds them (Win32 POINT).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT {
        public int X;
        public int Y;
    }
}
