/*
 * Holds the lower-case key strings for device attributes. TYPE is the one obligatory key. The
 * optional keys cover the image, display and beam defaults, the DMX address count, version fields,
 * sub-devices and the channel default mode. Because every value is const, it is compiled into the
 * calling code, so changing one means rebuilding those callers.
 */
namespace org.symefen.lumos.Kernel.Devices
{
    public static class DeviceAttributes
    {
        // obligatory attributes
        public const string TYPE = "type";
        //optional attributes
        public const string IMAGE = "image";
        public const string DEFAULT_DISPLAY_STYLE = "defaultdisplaystyle";
        public const string DEFAULT_DISPLAY_COLOR = "defaultdisplaycolor";
        public const string DEFAULT_BEAM_COLOR = "defaultbeamcolor";
        public const string DMX_ADDRESS_COUNT = "dmxaddresscount";
        public const string DMXCVERSION = "dmxcversion";
        public const string DDFVERSION = "ddfversion";
        public const string SUBDEVICE = "subdevice";
        public const string CHANNEL_DEFAULT_MODE = "channeldefaultmode";
    }
}
