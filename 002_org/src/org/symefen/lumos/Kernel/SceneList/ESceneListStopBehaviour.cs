/*
 * Described stop behaviours for scene list groups: NONE (0, the default) or ONE_ENDS_ALL, labelled
 * "Master/any ends all"; groups expose it as StopBehaviour.
 */
using log4net;
using LumosLIB.Attributes;
using org.symefen.lumos.Kernel.Settings;

namespace org.symefen.lumos.Kernel.SceneList
{
    [ParameterDescription("SceneListStopBehaviour", "Cuelist Stop behaviour")]
    public enum ESceneListStopBehaviour
    {
        [ParameterDescription("SceneListStopBehaviour#None", "None")]
        NONE,
        [ParameterDescription("SceneListStopBehaviour#OneEndsAll", "Master/any ends all")]
        ONE_ENDS_ALL,
    }
}
