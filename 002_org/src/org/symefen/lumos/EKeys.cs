namespace org.symefen.lumos {
    /// <summary>
    /// Keys as a keyboard hook reports them; the values are the Windows virtual-key codes. Only the
    /// modifier keys are named so far.
    /// </summary>
    public enum EKeys {
        None = 0,
        LeftShift = 0xA0,
        RightShift = 0xA1,
        LeftControl = 0xA2,
        RightControl = 0xA3,
        LeftAlt = 0xA4,
        RightAlt = 0xA5,
        LeftWindows = 0x5B,
        RightWindows = 0x5C,
    }
}
