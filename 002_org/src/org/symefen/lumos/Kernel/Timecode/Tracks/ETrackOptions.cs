/*
 * Track option flags with one member, none, equal to 0.
 */
using System;
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.Timecode.Tracks
{
    [Flags]
    [ParameterDescription("Options", "Options")]
    public enum ETrackOptions
    {
        none = 0,
    }
}
