/*
 * GUI view of a group of scene lists, with a settable name and number and a read-only collection
 * of its lists.
 */
using System.Collections.ObjectModel;
using org.symefen.lumos.Kernel.Naming;
using LumosLIB.Kernel;

namespace org.symefen.lumos.Kernel.SceneList
{
    public interface IGUISceneListGroup : IParameterable<SceneListGroupParameter>, ILookupable
    {
        string ID { get; }
        string Name { get; set; }
        uint Number { get; set; } 
        ReadOnlyCollection<IGUISceneList> GUISceneLists { get; }
    }

    /// <summary>
    /// Start and stop behaviours of a group; IGUISceneListGroup does not inherit this interface.
    /// </summary>
    public interface IGUISceneListGroupDefaultableParameter
    {
        ESceneListStartBehaviour StartBehaviour { get; }
        ESceneListStopBehaviour StopBehaviour { get; }
    }
}
