/*
 * Marker kinds: none (0, without description), then Simple and Span, each described.
 */
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.Timecode.Markers
{
    [ParameterDescription("MarkerType", "Marker Type")]
    public enum EMarkerType
    {
        none,
        [ParameterDescription("Simple", "Simple")]
        Simple,
        [ParameterDescription("Span", "Span")]
        Span,
    }
}
