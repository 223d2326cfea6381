namespace org.symefen.lumos.Kernel.Master {
    using org.symefen.lumos.Kernel.Naming;

    /// <summary>
    /// A simple parameter master that can be used as multiplier for parameters for parameter masters and sequence/chase properties.
    /// </summary>
    public interface IParameterMaster {
        /// <summary>
        /// This sources name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// This sources number.
        /// </summary>
        uint Number { get; }

        /// <summary>
        /// This sources unique ID.
        /// </summary>
        string ID { get; }

        /// <summary>
        /// Indicates the value as produced by the parameter master.
        /// </summary>
        double Value { get; }

        /// <summary>
        /// Indicates the faders current value.
        /// </summary>
        double FaderValue { get; }
    }
}
