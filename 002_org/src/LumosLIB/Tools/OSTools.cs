using System;

namespace LumosLIB.Tools
{
    // first form, written for issue 6; the owning area completes it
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
                return p == PlatformID.Unix || p == PlatformID.MacOSX;
            }
        }

        public static bool IsRunningOnMono => Type.GetType("Mono.Runtime") != null;
    }
}
