namespace org.symefen.lumos.Kernel.PropertyValue {
    /// <summary>
    /// CONCAT_GROUPS is 0, so it is the default handling.
    /// </summary>
    public enum EPropertyValueGroupHandling {
        /// <summary>
        /// concats multiple device group into one byte array 
        /// from the first to the last group
        /// </summary>
        CONCAT_GROUPS,
        
        /// <summary>
        /// each group is treated as an independent device.
        /// </summary>
        GROUP_IS_DEVICE,

        /// <summary>
        /// all group values are applied simultaniously to device.
        /// </summary>
        PARALLEL_GROUPS
    }
}
