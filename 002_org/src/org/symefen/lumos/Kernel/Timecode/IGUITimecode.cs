/*
 * GUI views of a timecode: its identity, duration, elapsed time, state flags and read-only
 * collections of tracks and markers, with a shared child base for those.
 */
using System.Collections.ObjectModel;
using org.symefen.lumos.Kernel.Naming;
using org.symefen.lumos.Kernel.Timecode.Markers;
using org.symefen.lumos.Kernel.Timecode.Tracks;
using LumosLIB.Kernel;

namespace org.symefen.lumos.Kernel.Timecode
{
    public interface IGUITimecode : ITimecodeDefaultableParameter, ILookupable, IParameterable<TimecodeParameter>
    {
        string ID { get; }
        uint Number { get; }
        long Duration { get; }
        long TimeElapsed { get; }
        ETimecodeState State { get; }

        ReadOnlyCollection<IGUITrack> GUITracks { get; }
        ReadOnlyCollection<IGUIMarker> GUIMarkers { get; }
    }

    /// <summary>
    /// Common base of IGUITrack and IGUIMarker, giving each an ID and a Number.
    /// </summary>
    public interface IGUITimecodeChild: ILookupable
    {
        string ID { get; }
        uint Number { get; }
    }

    public interface ITimecodeDefaultableParameter
    {
        string Name { get; set; }
        ETimecodeTimer Timer { get; set; }
    }
}
