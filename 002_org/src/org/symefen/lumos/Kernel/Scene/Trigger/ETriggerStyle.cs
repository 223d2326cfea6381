/*
 * Combinable trigger flags; AFTER_FADE (0x06) also sets AFTER_DELAY's bit 0x02, so
 * HasFlag(AFTER_DELAY) holds for it.
 */
using System;

namespace org.symefen.lumos.Kernel.Scene.Trigger {
    [Flags]
    public enum ETriggerStyle {
        NONE            = 0x00,
        MANUAL          = 0x01,
        AFTER_DELAY     = 0x02,
        AFTER_FADE      = 0x06,
        TIMECODE        = 0x08,
        BEAT            = 0x10
    }
}
