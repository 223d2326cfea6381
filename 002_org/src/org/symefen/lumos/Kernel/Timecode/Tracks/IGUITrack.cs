/*
 * GUI view of a timecode track: name, type and option flags with HasOption, plus ID, Number and a
 * Childs string array.
 */
using org.symefen.lumos.Kernel.Naming;
using LumosLIB.Kernel;

namespace org.symefen.lumos.Kernel.Timecode.Tracks
{
    public interface IGUITrack : ITrackDefaultableParameter, IGUITimecodeChild,
        IParameterable<TrackParameter>
    {
        string[] Childs { get; }
    }

    public interface ITrackDefaultableParameter
    {
        string Name { get; }
        ETrackType TrackType { get; }
        ETrackOptions Options { get; }
        bool HasOption(ETrackOptions o);
    }
}
