/*
 * Track kinds with none (0) first; the Audio member is described with the key and label
 * "Submaster", not "Audio".
 */
using System;
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.Timecode.Tracks
{
    [ParameterDescription("TrackType", "Track Type")]
    public enum ETrackType
    {
        none,
        [ParameterDescription("Submaster", "Submaster")]
        Audio,
        [ParameterDescription("Executor", "Executor")]
        Executor,
        [ParameterDescription("CueStack", "CueStack")]
        CueStack,
    }
}
