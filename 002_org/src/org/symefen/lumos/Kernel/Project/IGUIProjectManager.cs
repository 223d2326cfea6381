using org.symefen.lumos.Kernel.Run;
using LumosLIB.Kernel.Project;
using org.symefen.lumos.Kernel.Devices;

namespace org.symefen.lumos.Kernel.Project {
    /// <summary>
    /// The three flags narrow step by step: loaded, then loaded and not closing, then loaded with
    /// no open or close in progress.
    /// </summary>
    public interface IGUIProjectManager {
        /// <summary>
        /// Return the basic project data
        /// </summary>
        ProjectMetadata ProjectData { get; set; }

        /// <summary>
        /// returns true if the project has been loaded.
        /// </summary>
        bool IsProjectLoaded { get; }

        /// <summary>
        /// returns true if the project has been loaded and is not closing.
        /// </summary>
        bool IsProjectLoadedNonClosing { get; }

        /// <summary>
        /// returns true if the project has been loaded and is not in a transition state (opening/closing).
        /// </summary>
        bool IsProjectLoadedFinished { get; }
    }
}
