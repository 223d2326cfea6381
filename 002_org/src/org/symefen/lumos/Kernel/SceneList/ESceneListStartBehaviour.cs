/*
 * Described start behaviours for scene lists, labelled "Cuelist Start behaviour": NONE (0, the
 * default), SINGLE_LIST_RUNNING, and ONE_STARTS_ALL, labelled "Master/any starts all"; groups
 * expose it as StartBehaviour.
 */
using System;
using log4net;
using LumosLIB.Attributes;
using org.symefen.lumos.Kernel.Settings;

namespace org.symefen.lumos.Kernel.SceneList
{
    [ParameterDescription("SceneListStartBehaviour", "Cuelist Start behaviour")]
    public enum ESceneListStartBehaviour
    {
        [ParameterDescription("SceneListStartBehaviour#None", "None")]
        NONE,
        [ParameterDescription("SceneListStartBehaviour#SingleListRunning", "Single list running")]
        SINGLE_LIST_RUNNING,
        [ParameterDescription("SceneListStartBehaviour#OneStartsAll", "Master/any starts all")]
        ONE_STARTS_ALL,
    }
}
