namespace org.symefen.lumos.Kernel.Input.v2.Bank {
    using System.Collections.Generic;
    using org.symefen.lumos.Kernel.Naming;

    /// <summary>
    /// Represents a Bank containing <see cref="IGUIGraph"/>() instances.
    /// </summary>
    public interface IGUIBank : ILookupable {

        /// <summary>
        /// The ID of this bank.
        /// </summary>
        string ID { get; }

        /// <summary>
        /// The Name of this source
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// The number of this source.
        /// </summary>
        uint Number { get; set; }

        /// <summary>
        /// Indicates if this source is active. Only active sources are used for data fetching.
        /// </summary>
        bool Active { get; set; }

        /// <summary>
        /// All graphs currently inside this bank.
        /// </summary>
        IEnumerable<IGUIGraph> Graphs { get; }
    }
}
