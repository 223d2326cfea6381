/*
 * When a scene list releases at its end: manually only, with GO, or when the last cue ends;
 * MANUAL_ONLY is 0 and so the default.
 */
using log4net;
using LumosLIB.Attributes;
using org.symefen.lumos.Kernel.Settings;

namespace org.symefen.lumos.Kernel.SceneList
{
    [ParameterDescription("ReleaseMode", "Release at end mode")]
    public enum ESceneListReleaseMode
    {
        [ParameterDescription("ManualOnly", "manual only")]
        MANUAL_ONLY,
        [ParameterDescription("WithGo", "with GO")]
        WITH_GO,
        [ParameterDescription("WhenLastCueEnds", "when last cue ends")]
        LAST_CUE_FINISHED,
    }
}
