namespace org.symefen.lumos.Kernel.Resource {
    /// <summary>
    /// DEFAULT is 0, so an unset source uses the user, application, kernel order.
    /// </summary>
    public enum EResourceSource {
        /// <summary>
        /// first checkes user store
        /// then application
        /// then kernel
        /// </summary>
        DEFAULT = 0,


        /// <summary>
        /// Looks in the application store first and then falls back as in DEFAULT.
        /// </summary>
        PREFER_APPLICATION_STORE = 1,
        KERNEL = 2
    }
}
