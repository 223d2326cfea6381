/*
 * Registers and unregisters input sources and sinks, and exposes the registered banks and input
 * class providers and the available nodes.
 */
namespace org.symefen.lumos.Kernel.Input.v2 {
    using org.symefen.lumos.Kernel.Input.v2.Bank;
    using System.Collections.Generic;

    public interface IGUIInputManager {

        IEnumerable<IGUIBank> RegisteredBanks { get; }

        IEnumerable<IInputClassProvider> RegisteredInputClassProviders { get; }

        IEnumerable<IInputSource> RegisteredSources { get; }
        string[] RegisteredSourceIDs { get; }

        IEnumerable<IInputSink> RegisteredSinks { get; }
        string[] RegisteredSinkIDs { get; }

        /// <summary>
        /// Uses the same NodeMetadata type that IGUIGraph.Nodes returns.
        /// </summary>
        IEnumerable<NodeMetadata> AvailableNodes { get; }

        bool RegisterSink( IInputSink sink);
        /// <summary>
        /// Batch forms return an int where the single forms return a bool.
        /// </summary>
        int RegisterSinks(IEnumerable<IInputSink> sinks);

        bool RegisterSource( IInputSource source);
        int RegisterSources(IEnumerable<IInputSource> sources);

        /// <summary>
        /// Callers that omit dispose pass true.
        /// </summary>
        bool UnregisterSink(IInputSink sink, bool dispose = true);
        int UnregisterSinks(IEnumerable<IInputSink> sinks, bool dispose = true);

        bool UnregisterSource(IInputSource source, bool dispose = true);
        int UnregisterSources(IEnumerable<IInputSource> sources, bool dispose = true);
    }
}
