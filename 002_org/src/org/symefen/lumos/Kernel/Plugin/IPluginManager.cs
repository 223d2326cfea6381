using System.Collections.Generic;
using org.symefen.lumos.Kernel.DMX;

namespace org.symefen.lumos.Kernel.Plugin {
    /// <summary>
    /// This is the kernel-side extension of the GUI plugin API and adds DMX output and the emitted
    /// plugin assembly.
    /// </summary>
    public interface IPluginManager : IGUIPluginManager {
        /// <summary>
        /// The keys are byte arrays, which compare by reference, so a lookup only succeeds with the
        /// same array instance and not with equal content.
        /// </summary>
        Dictionary<byte[], List<string>> KernelPluginWindows { get; }
        /// <summary>
        /// This returns the assembly as raw bytes and not as a loaded Assembly.
        /// </summary>
        byte[] EmitedKernelAssembly { get; }

        /// <summary>
        /// Sends all DMX values of all interfaces ready to do
        /// the actual job.
        /// 
        /// The given factory will create DMX enumerators
        /// </summary>
        /// <param name="enumFac"></param>
        void SendDMXValues(UniverseEnumeratorFactory enumFac);
    }
}
