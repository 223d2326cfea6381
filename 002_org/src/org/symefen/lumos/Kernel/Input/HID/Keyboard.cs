/*
 * Declares the keyboard event delegate and the flag bits of the native low-level keyboard hook
 * structure.
 */
using System;
using System.Collections.Generic;

namespace org.symefen.lumos.Kernel.Input.HID {
    public delegate void Keyboard( IEnumerable < EKeys > modifiers, EKeys key, bool pressed );

    [Flags]
    public enum KBDLLHOOKSTRUCTFlags : uint {
        LLKHF_EXTENDED = 0x01,
        LLKHF_INJECTED = 0x10,
        LLKHF_ALTDOWN = 0x20,
        /// <summary>
        /// Windows sets this bit when the key is being released.
        /// </summary>
        LLKHF_UP = 0x80,
    }
}
