namespace org.symefen.lumos.Kernel.Input.HID {
    /// <summary>
    /// Representing an hook to a windows event (e.g. keyboard or mouse).
    /// </summary>
    public interface IHook {
        /// <summary>
        /// Hooks this instance.
        /// </summary>
        /// <returns></returns>
        bool Hook();

        /// <summary>
        /// Uns the hook.
        /// </summary>
        /// <returns></returns>
        bool UnHook();

        /// <summary>
        /// Gets a value indicating whether this instance is hooked.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is hooked; otherwise, <c>false</c>.
        /// </value>
        bool IsHooked { get; }
    }
}
