namespace org.symefen.lumos.Kernel.Master {
    using org.symefen.lumos.Kernel.Naming;

    /// <summary>
    /// A speed master that can be used multiple time for different purposes.
    /// </summary>
    public interface ISpeedMaster {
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
        /// Indicates the current beat dependent multiplication factor for the master speed (based on the selected beat provider).
        /// </summary>
        double MasterSpeed { get; }

        /// <summary>
        /// Indicates the faders current value.
        /// </summary>
        double FaderValue { get; }
    }
}
