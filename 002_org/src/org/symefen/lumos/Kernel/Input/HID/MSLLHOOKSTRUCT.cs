/*
 * Mirrors the native low-level mouse hook structure so it can be marshalled.
 */
using System;
using System.Runtime.InteropServices;

namespace org.symefen.lumos.Kernel.Input.HID
{
    /// <summary>
    /// Sequential layout keeps the field order identical to the native structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MSLLHOOKSTRUCT
    {
        public POINT pt;
        public int mouseData;
        public int flags;
        public int time;
        public UIntPtr dwExtraInfo;
    }
}
