using System;

namespace DMXLIB
{
    public enum EReceiveMode
    {
        DELTA_UNIVERSE,
        SINGLE_DMX
    }

    public enum ESendMode
    {
        DELTA_UNIVERSE,
        FULL_UNIVERSE,
        SINGLE_DMX,
        DELTA_PAKKAGE = DELTA_UNIVERSE,
        FULL_PAKKAGE = FULL_UNIVERSE,
        SINGLE_PAKKAGE = SINGLE_DMX
    }

    /// <summary>
    /// Flags values must stay distinct powers of two so options can be combined.
    /// </summary>
    [Flags()]
    public enum EDMXInterfaceOptions
    {
        NONE                = 0x0,
        NEEDS_AUTHENTICATION= 0x1,
        SUPPORT_AUTHENTICATION = NEEDS_AUTHENTICATION,
        /// <summary>
        /// The interface raises Heartbeat at least every HeartbeatMsInterval while it works.
        /// </summary>
        HEARTBEAT           = 0x2,
    }

    [Flags()]
    public enum EDMXInterfaceParameterType
    {
        /// <summary>
        /// NORMAL is zero, so it cannot be tested with HasFlag; compare the whole value instead.
        /// </summary>
        NORMAL      = 0x0,
        PERSISTENT  = 0x1,
        READONLY    = 0x2,
        HIDDEN      = 0x4,
        /// <summary>
        /// One value shared by all interfaces of the same vendor and model.
        /// </summary>
        STATIC      = 0x8
    }
}
