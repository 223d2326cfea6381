/*
 * Loads native libraries through the Windows loader and retries next to a host assembly when the
 * normal search fails.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DMXLIB
{
    public static class WrapperHelper
    {
        #region Methods

        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary(string dllToLoad);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// Tries the name as given first. If the loader returns a zero handle, it retries from the
        /// directory of the assembly found by GetKernelAssemblyPath. It returns zero if both
        /// attempts fail.
        /// </summary>
        public static IntPtr Load(string dllToLoad)
        {
            IntPtr retVal = LoadLibrary(dllToLoad);
            if (retVal == IntPtr.Zero)
            {
                string kernelPath = GetKernelAssemblyPath();
                if (kernelPath != null)
                {
                    retVal = LoadLibrary(Path.Combine(Path.GetDirectoryName(kernelPath), dllToLoad));
                }
            }
            return retVal;
        }

        public static string GetKernelAssemblyPath()
        {
            // SingleOrDefault returns null when no loaded assembly's full name has this prefix,
            // and throws when more than one does.
            Assembly kernelAssembly = AppDomain.CurrentDomain.GetAssemblies().SingleOrDefault(c => c.FullName.StartsWith("Lumos"));
            if (kernelAssembly == null)
            {
                return null;
            }
            // CodeBase is a URI, so it is converted to a local file path before being made
            // absolute.
            return Path.GetFullPath(new Uri(kernelAssembly.CodeBase).LocalPath);
        }
        #endregion
    }
}
