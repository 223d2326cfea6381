namespace org.symefen.lumos.Kernel.Master {
    using System;

    /// <summary>
    /// A beat provider that can be used multiple time for different purposes (as a counter is supported).
    /// </summary>
    public interface IBeatProvider {
        /// <summary>
        /// This sources name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// This sources unique ID.
        /// </summary>
        string ID { get; }

        /// <summary>
        /// On next beat send Beat message (should be used carefully as invoke list for managers will slow down the beat radar significantly!)
        /// </summary>
        event EventHandler Beat;
    }
}
