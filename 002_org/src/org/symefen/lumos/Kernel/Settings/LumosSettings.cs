/*
 * Key strings for kernel settings, each an upper-case section, a dot and a name.
 */
namespace org.symefen.lumos.Kernel.Settings
{
    public static class LumosSettings
    {
        /// <summary>
        /// Keys are plain strings, so a change in spelling makes a key name a different setting.
        /// </summary>
        public const string DMX_FRAMERATE = "RUN.DMX_FRAMERATE";
        public const string CYCLIC_RESEND_UNIVERSE = "RUN.CYCLIC_RESEND_UNIVERSE";
        public const string PING_TIMEOUT = "CONNECTION.PING_TIMEOUT";
        public const string FREEZE_ON_SHUTDOWN = "KERNEL.FREEZE_ON_SHUTDOWN";
        public const string GLOBAL_ENABLE_HEARTBEAT = "DMX.GLOBAL_ENABLE_HEARTBEAT";
        /// <summary>
        /// The address the kernel's UDP broadcasts go to; 255.255.255.255 unless set.
        /// </summary>
        public const string NET_BROADCAST_ADDRESS = "NET.BROADCAST_ADDRESS";
        /// <summary>
        /// Base key of the DMX input mapping priority setting; each of the six keys below is this
        /// text plus "#" and a choice name, written out in full, so a change here must be repeated
        /// in each of them.
        /// </summary>
        public const string DMX_IN_MAPPING_PRIO = "DMX.DMX_IN_MAPPING_PRIO";
        public const string DMX_IN_MAPPING_PRIO_LTP = "DMX.DMX_IN_MAPPING_PRIO#LTP";
        public const string DMX_IN_MAPPING_PRIO_HTP = "DMX.DMX_IN_MAPPING_PRIO#HTP";
        public const string DMX_IN_MAPPING_PRIO_LoTP = "DMX.DMX_IN_MAPPING_PRIO#LoTP";
        public const string DMX_IN_MAPPING_PRIO_INPRIO = "DMX.DMX_IN_MAPPING_PRIO#INPRIO";
        public const string DMX_IN_MAPPING_PRIO_DMXCPRIO = "DMX.DMX_IN_MAPPING_PRIO#DMXCPRIO";
        public const string DMX_IN_MAPPING_PRIO_AVERAGE = "DMX.DMX_IN_MAPPING_PRIO#AVERAGE";
    }
}
