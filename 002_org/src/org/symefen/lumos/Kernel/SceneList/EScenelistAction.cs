/*
 * Described actions on a scene list, each keyed by its own member name: play, pause, stop, go, go
 * back, and stop with release; PLAY is 0.
 */
using LumosLIB.Attributes;
// ReSharper disable once CheckNamespace

namespace org.symefen.lumos.Kernel.SceneList
{
    public enum EScenelistAction
    {
        [ParameterDescription("PLAY", "Play")]
        PLAY,
        [ParameterDescription("PAUSE", "Pause")]
        PAUSE,
        [ParameterDescription("STOP", "Stop")]
        STOP,
        [ParameterDescription("GO", "Go")]
        GO,
        [ParameterDescription("GO_BACK", "Go Back")]
        GO_BACK,
        [ParameterDescription("STOP_AND_RELEASE", "Stop and Release")]
        STOP_AND_RELEASE,
    }
}
