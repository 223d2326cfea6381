using System;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.AssemblyScan;
using org.symefen.lumos.Kernel.Run;

namespace org.symefen.lumos.Kernel.Main
{
    /// <summary>
    /// The kernel's run manager: finds the managers and services of this program and runs them.
    /// </summary>
    public class KernelRunManager : AbstractRunManager<IManager, IService>
    {
        /// <summary>
        /// The run manager of this process, the one made last.
        /// </summary>
        public static KernelRunManager Instance { get; private set; }

        public KernelRunManager()
        {
            Instance = this;
        }

        public override LumosSystemInfo SystemInfo
        {
            get
            {
                string[] ips;
                try
                {
                    ips = Dns.GetHostAddresses(Dns.GetHostName()).Select(c => c.ToString()).ToArray();
                }
                catch (Exception)
                {
                    ips = new string[0];
                }
                return new LumosSystemInfo(new LumosProgrammName(LumosConstants.PROGRAM_DESCRIPTION_KERNEL, LumosConstants.PROGRAM_COMPANY),
                    Environment.MachineName, LumosConstants.SYMEFEN_VERSION, ips, null, 0, ESystemType.KERNEL)
                {
                    BuildDate = BuildDate
                };
            }
        }

        /// <summary>
        /// Starts the kernel; false when start-up failed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Start()
        {
            return startManager();
        }

        public void Stop()
        {
            stopManager(false);
        }

        /// <summary>
        /// Plug-in managers and services come from the assemblies the assembly manager loads.
        /// </summary>
        protected override void beforeManagerInitHook()
        {
            AssemblyManager.getInstance().registerAssemblyListener(this);
        }
    }
}
