/*
 * Interfaces through which GUI code reads a scene list: identity, playback position and state,
 * level factors and its scenes, plus the defaultable settings typed by this namespace's enums.
 */
using System.Collections.ObjectModel;
using org.symefen.lumos.Kernel.Naming;
using org.symefen.lumos.Kernel.Scene;
using LumosLIB.Kernel;
using LumosLIB.Kernel.Scene.Fanning;

namespace org.symefen.lumos.Kernel.SceneList
{
    public interface IGUISceneList : ILookupable, IGUISceneListDefaultableParameter, IParameterable<SceneListParameter>
    {
        string ID { get; }
        string Name { get; set; }
        uint Number { get; }

        int Index { get; }
        int NextIndex { get; }

        ESceneListState State { get; }
        double Intensity { get; set; }
        double FadeFactor { get; set; }
        double SpeedFactor { get; set; }
        /// <summary>
        /// A read-only view, so callers cannot add or remove scenes through it.
        /// </summary>
        ReadOnlyCollection<IGUIScene> GUIScenes { get; }
    }

    /// <summary>
    /// Settings a scene list can take from defaults; IGUISceneList inherits this interface, so
    /// every scene list exposes them.
    /// </summary>
    public interface IGUISceneListDefaultableParameter
    {
        ESceneListReleaseMode ReleaseMode { get; }
        ESceneListPlayMode PlayMode { get; }
        ESceneListOptions Options { get; }
        ESceneListColumnsVisible ColumnsVisible { get; }

        NumericFannedValue GUIGoBackTime { get; }
        NumericFannedValue GUIGoToTime { get; }
        NumericFannedValue GUIReleaseTime { get; }

        EGoNextBehavior GoNextBehavior { get; }
        sbyte Priority { get; }
    }
}
