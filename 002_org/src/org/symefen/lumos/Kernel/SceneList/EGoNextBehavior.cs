/*
 * Flag options for the cue list go-next step, each with a ParameterDescription label; both bits
 * can be combined, giving value 3.
 */
using System;
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.SceneList {
    [ParameterDescription("GoNextBehavior", "GoNext Behaviour")]
    [Flags]
    public enum EGoNextBehavior {
        NONE = 0,

        [ParameterDescription("GoNextBehavior#StartList", "Start Cuelist")]
        START_CUELIST = 1,

        [ParameterDescription("GoNextBehavior#AlwaysNextIndex", "Always use next Index")]
        ALWAYS_USE_NEXT_INDEX = 2,
    }
}
