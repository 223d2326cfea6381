namespace DMXLIB
{
    /// <summary>
    /// Sizes of the DMX universes the kernel handles.
    /// </summary>
    public static class LumosDMXConstants
    {
        /// <summary>
        /// Channels in one DMX universe.
        /// </summary>
        public const int UNIVERSE_SIZE = 512;

        /// <summary>
        /// Output universes the kernel drives at the most.
        /// </summary>
        public const int MAX_DMX_OUT_UNIVERSES = 32;

        /// <summary>
        /// Input universes the kernel reads at the most.
        /// </summary>
        public const int MAX_DMX_IN_UNIVERSES = 8;
    }
}
