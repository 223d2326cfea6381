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
        SINGLE_DMX
    }

    /// <summary>
    /// Flags values must stay distinct powers of two so options can be combined.
    /// </summary>
    [Flags()]
    public enum EInterfaceOptions
    {
        NONE                = 0x0,
        NEEDS_AUTHENTICATION= 0x1,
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
        HIDDEN      = 0x4
    }
}
