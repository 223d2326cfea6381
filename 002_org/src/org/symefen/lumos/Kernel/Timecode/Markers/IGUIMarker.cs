/*
 * GUI view of a timecode marker: name, type and option flags with HasOption, plus ID, Number and a
 * Childs string array.
 */
using org.symefen.lumos.Kernel.Naming;
using LumosLIB.Kernel;

namespace org.symefen.lumos.Kernel.Timecode.Markers
{
    public interface IGUIMarker : IMarkerDefaultableParameter, IGUITimecodeChild,
        IParameterable<MarkerParameter>
    {
        string[] Childs { get; }
    }

    public interface IMarkerDefaultableParameter
    {
        string Name { get; }
        EMarkerType MarkerType { get; }
        EMarkerOptions Options { get; }

        bool HasOption(EMarkerOptions o);
    }
}
