/*
 * Described play modes of a scene list, ONCE, LOOP, RANDOM and BOUNCE, numbered 0 to 3 in
 * declaration order, so ONCE is the default value.
 */
using System;
using log4net;
using LumosLIB.Attributes;
using org.symefen.lumos.Kernel.Settings;

namespace org.symefen.lumos.Kernel.SceneList
{
    [ParameterDescription("PlayMode", "Play mode")]
    public enum ESceneListPlayMode
    {
        [ParameterDescription("Once", "Once")]
        ONCE,
        [ParameterDescription("Loop", "Loop")]
        LOOP,
        [ParameterDescription("Random", "Random")]
        RANDOM,
        [ParameterDescription("Bounce", "Bounce")]
        BOUNCE
    }
}
