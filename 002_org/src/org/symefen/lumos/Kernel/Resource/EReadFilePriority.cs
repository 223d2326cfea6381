namespace org.symefen.lumos.Kernel.Resource {
    /// <summary>
    /// Strategy for Reading Files
    /// </summary>

    /// <summary>
    /// Decides which file to read if a project- and application resource is 
    /// present. Default: PROFILE_FOR_LOCAL
    /// </summary>
    public enum EReadFilePriority {
        /// <summary>
        /// If a resource read is requested and a profile file is in
        /// the ApplicationStore the content of the resource is read
        /// from the profile data store.
        /// Otherwise the content is read from the standard sources in the
        /// following order:
        /// 1.) Application Resource
        /// 2.) Project Resource
        /// </summary>
        PROFILE_FOR_LOCAL = 0,

        /// <summary>
        /// Uses the resource with the largest content
        /// in a statistical measurement.
        /// </summary>
        USE_LARGEST = 1,

        /// <summary>
        /// Use the latest written version of the resource
        /// </summary>
        USE_LATEST = 2,
    }
}
