using LumosLIB.Kernel.Project;
using org.symefen.lumos.Kernel.Naming;

namespace org.symefen.lumos.Kernel.Project {
    /// <summary>
    /// ILookupable provides FQN and dispose tracking, so the project can be resolved by name within
    /// a kernel context.
    /// </summary>
    public interface IGUIProject : ILookupable {
        /// <summary>
        /// Project id
        /// </summary>
        string ID { get; }

        /// <summary>
        /// returns the current file version of the project
        /// </summary>
        int ProjectFileVersion { get; }

        /// <summary>
        /// returns true if the project data has changed afer the last save
        /// </summary>
        bool Dirty { get; }

        /// <summary>
        /// basic metadata (e.g. home renderer)
        /// </summary>
        ProjectMetadata ProjectData { get; set; }

        /// <summary>
        /// Returns the state of the project
        /// </summary>
        EProjectState State { get; }

        /// <summary>
        /// Returns the unsaved changes to perform an upgrade
        /// </summary>
        ProjectToDo[] ToDos { get; set; }
    }
}
