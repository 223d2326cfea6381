/*
 * Attribute names for tracks, equal to those in MarkerAttributes.
 */
namespace org.symefen.lumos.Kernel.Timecode.Tracks
{
    public static class TrackAttributes
    {
        public const string TYPE = "type";

        public const string DEFAULT_DISPLAY_COLOR = "defaultdisplaycolor";
    }
}
