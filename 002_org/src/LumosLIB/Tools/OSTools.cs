/*
 * Tells whether the process runs on a Unix-like platform, and whether it runs on the Mono runtime.
 */
using System;

namespace LumosLIB.Tools
{
    /// <summary>
    /// What the process runs on.
    /// </summary>
    public static class OSTools
    {
        public static bool IsRunningOnUnix
        {
            get
            {
                PlatformID p = Environment.OSVersion.Platform;
                // MacOSX is counted as Unix too.
                return p == PlatformID.Unix || p == PlatformID.MacOSX;
            }
        }

        public static bool IsRunningOnMono => Type.GetType("Mono.Runtime") != null;
    }
}
