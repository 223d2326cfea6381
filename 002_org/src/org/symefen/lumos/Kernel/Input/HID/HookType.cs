namespace org.symefen.lumos.Kernel.Input.HID {
    /// <summary>
    /// Kinds of windows hooks for SetWindowsHookEx (the Win32 WH_* values).
    /// </summary>
    public enum HookType {
        WH_KEYBOARD = 2,
        WH_MOUSE = 7,
        WH_KEYBOARD_LL = 13,
        WH_MOUSE_LL = 14,
    }
}
