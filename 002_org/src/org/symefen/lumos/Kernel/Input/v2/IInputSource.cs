using System;
using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.Naming;

namespace org.symefen.lumos.Kernel.Input.v2 {

    /// <summary>
    /// ValueProduced fires for each new value, and CurrentValue holds the latest one for polling.
    /// </summary>
    public interface IInputSource: ILookupable, IIOInformation, IInputElement {
        event EventHandler<ValueProducedEventArgs> ValueProduced;

        /// <summary>
        /// Readonly access for current value.
        /// </summary>
        object CurrentValue { get; }

        /// <summary>
        /// Source feedback type.
        /// </summary>
        EFeedbackType RecievesFeedback { get; }
    }
}
