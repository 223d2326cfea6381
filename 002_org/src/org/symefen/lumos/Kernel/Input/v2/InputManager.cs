using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using org.symefen.lumos.Kernel.Beat;
using org.symefen.lumos.Kernel.Input.v2.Bank;
using org.symefen.lumos.Kernel.Run;

namespace org.symefen.lumos.Kernel.Input.v2
{
    /// <summary>
    /// The kernel's input manager, found and started by the run manager. It holds the input
    /// sources and sinks (DMX-in, macro boards) and offers the manual beat source. Banks and
    /// graph nodes of its own are not there yet, so both lists are empty.
    /// </summary>
    public class InputManager : AbstractInputManager, IManager
    {
        private static readonly InputManager instance = new InputManager();

        public static InputManager getInstance()
        {
            return instance;
        }

        private InputManager()
        {
        }

        public override IEnumerable<IGUIBank> RegisteredBanks => Enumerable.Empty<IGUIBank>();

        public override IEnumerable<NodeMetadata> AvailableNodes => Enumerable.Empty<NodeMetadata>();

        public ReadOnlyCollection<Type> ManagerDependencies => new ReadOnlyCollection<Type>(new Type[0]);

        public void initialize() => initializeManager();
        public void shutdown() => shutdownManager();

        protected override void initializeManager()
        {
            base.initializeManager();
            RegisterSource(BeatInputSource.getInstance());
        }

        protected override void shutdownManager()
        {
            // The beat source is a singleton, so it is not disposed.
            UnregisterSource(BeatInputSource.getInstance(), false);
            base.shutdownManager();
        }
    }
}
