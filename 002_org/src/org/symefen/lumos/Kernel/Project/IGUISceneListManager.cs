using org.symefen.lumos.Kernel.Devices;
using System.Collections.ObjectModel;
using org.symefen.lumos.Kernel.SceneList;

namespace org.symefen.lumos.Kernel.Project {
    /// <summary>
    /// These are read-only snapshots, so changes go through other APIs and not these collections.
    /// </summary>
    public interface IGUISceneListManager {
        
        /// <summary>
        /// returns all registered SceneLists with the given type
        /// </summary>
        ReadOnlyCollection<IGUISceneList> GUISceneLists { get; }

        /// <summary>
        /// Returns all registered scene list groups
        /// </summary>
        ReadOnlyCollection<IGUISceneListGroup> GUISceneListGroups { get; }
    }
}
