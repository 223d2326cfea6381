/*
 * Selects what updates the LTP priority source, per the labels: a Go of the cue list or of a
 * single cue.
 */
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.SceneList {
    [ParameterDescription("SourceForLTPPriority", "Source for LTP Priority")]
    public enum ELastUsedUpdate {
        [ParameterDescription("SourceForLTPPriority#ListStart", "Go of Cuelist")]
        GO_OF_LIST,
        [ParameterDescription("SourceForLTPPriority#SceneStart", "Go of single Cue")]
        GO_OF_SCENE
    }
}
