using System;

namespace org.symefen.lumos.Kernel.Resource {
    /// <summary>
    /// Ordered by severity, so values can be compared with the greater-than operator, for example
    /// ERROR (3) is greater than WARNING (2).
    /// </summary>
    public enum EErrorType {
        /// <summary>
        /// A none handable error e.g. a NullReferenceException
        /// </summary>
        UNKNOWN = 0,

        /// <summary>
        /// The severity rises with the numeric value.
        /// </summary>
        INFORMATION = 1,

        WARNING = 2,

        ERROR = 3
    }
}
