/*
 * Bit flags for timecode states, each state having a *_REQUIRED bit beside its plain bit, so one
 * value can hold both, such as PLAY | STOP_REQUIRED = 0x0009.
 */
using System;

namespace org.symefen.lumos.Kernel.Timecode
{
    [Flags]
    public enum ETimecodeState
    {
        NONE = 0,
        STOP_REQUIRED =     1 << 0, //(0x0001)
        STOP =              1 << 1, //(0x0002)
        PLAY_REQUIRED =     1 << 2, // (0x0004)
        PLAY =              1 << 3, // (0x0008)
        BREAK_REQUIRED =    1 << 4, // (0x0010)
        BREAK =             1 << 5, // (0x0020)
        DISPOSE_REQUIRED =  1 << 7, // (0x0080)
        DISPOSE =           1 << 8, // (0x0100)
    }
}
