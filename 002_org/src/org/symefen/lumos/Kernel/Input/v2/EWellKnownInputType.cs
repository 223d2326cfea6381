using System;

namespace org.symefen.lumos.Kernel.Input.v2 {

    /// <summary>
    /// Enum to specify input types of GUIGraph fading.
    /// </summary>
    public enum EWellKnownInputType {
        /// <summary>
        /// Used to match an IO element to a worker; UNKNOWN is the fallback when no type fits.
        /// </summary>
        NUMERIC,
        BOOL,
        COLOR,
        TIMECODE,
        BEAT,
        REALTIME,
        STRING,
        BITMAP,
        UNKNOWN,

    }
}
