using System;
using System.IO;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Kernel.Tests
{
    /// <summary>
    /// Points the user's config dir (XDG_CONFIG_HOME, read by Mono for ApplicationData, which holds
    /// the kernel's profile folder) at a temp dir for the whole test run, before any test starts
    /// the kernel, so no test writes into the real home.
    /// </summary>
    internal static class TestProfile
    {
        public static readonly string ConfigHome = Path.Combine(Path.GetTempPath(), "kernel-tests-" + Guid.NewGuid().ToString("N"));

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Directory.CreateDirectory(ConfigHome);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigHome);
            AppDomain.CurrentDomain.ProcessExit += (s, e) =>
            {
                try { Directory.Delete(ConfigHome, true); } catch (IOException) { }
            };
        }
    }
}
