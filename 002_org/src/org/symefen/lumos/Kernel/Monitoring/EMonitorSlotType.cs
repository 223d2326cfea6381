namespace org.symefen.lumos.Kernel.Monitoring {
    /// <summary>
    /// The numeric values may be stored or compared, so existing members must keep their numbers
    /// when new ones are added.
    /// </summary>
    public enum EMonitorSlotType {

        /// <summary>
        /// increments the start value with every access
        /// </summary>
        INCREMENTAL = 0,

        /// <summary>
        /// increments the start value with every access if a spezified period of time is elapsed
        /// if its not elapsed the current value is returned
        /// </summary>
        INCREMENTAL_PER_TIME = 1,

        /// <summary>
        /// sets the start value as a percentage value and returns it
        /// </summary>
        PERCENT = 2,

        /// <summary>
        /// sets the start value as a raw value and returns it
        /// </summary>
        ABSOLUTE = 3,

        /// <summary>
        /// Even though the internal value remains unchanged, every time the monitoring
        /// reports the monitor index, the internal index will cycle through and cycles
        /// through the available colors of the value.
        /// Grouping will cycle between each group value so that colors can be properly
        /// seperated to denote their grouping.
        /// </summary>
        DISTINCT_VALUES = 4,

        /// <summary>
        /// returns the value set time and change behavior of DISTINCT_VALUES
        /// </summary>
        /// <see cref="DISTINCT_VALUES"/> Uses Distinct Value change cycle speed.
        DISTINCT_VALUES_PER_TIME = 5
    }
}
