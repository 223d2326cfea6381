namespace org.symefen.lumos.Kernel.Resource {
    /// <summary>
    /// APPLICATION is 0 and is the default store type.
    /// </summary>
    public enum EResourceType {
        APPLICATION = 0,
        PROJECT = 1,
        TEMP = 2,

        /// <summary>
        /// user store for kernel
        /// </summary>
        KERNEL_TEMP = 3,
        
        /// <summary>
        /// CONFIG and PROJECT_AUTOSAVE were added after the temp stores, so keep their numbers
        /// stable.
        /// </summary>
        CONFIG = 4,
        PROJECT_AUTOSAVE = 5
    }
}
