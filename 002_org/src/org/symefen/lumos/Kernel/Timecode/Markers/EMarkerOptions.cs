/*
 * Marker option flags with one member, none, equal to 0.
 */
using System;
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.Timecode.Markers
{
    [Flags]
    [ParameterDescription("Options", "Options")]
    public enum EMarkerOptions
    {
        none = 0,
    }
}
