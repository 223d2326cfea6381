/*
 * Attribute name strings for markers: type and default display colour.
 */
namespace org.symefen.lumos.Kernel.Timecode.Markers
{
    public static class MarkerAttributes
    {
        public const string TYPE = "type";
        public const string DEFAULT_DISPLAY_COLOR = "defaultdisplaycolor";
    }
}
