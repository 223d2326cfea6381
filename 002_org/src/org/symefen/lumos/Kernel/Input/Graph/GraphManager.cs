using System;
using System.Collections.ObjectModel;
using LumosLIB.Kernel.FilterGraph;
using LumosLIB.Kernel.FilterGraph.Factory;
using org.symefen.lumos.Kernel.Run;

namespace org.symefen.lumos.Kernel.Input.Graph
{
    /// <summary>
    /// The kernel's filter-graph manager, found and started by the run manager; it makes the
    /// adapter graphs of the input layer manager and offers the worker nodes.
    /// </summary>
    public class GraphManager : AbstractGraphManager, IManager
    {
        private static readonly GraphManager instance = new GraphManager();

        public static GraphManager getInstance()
        {
            return instance;
        }

        private GraphManager()
        {
            RegisterNodeFactory(new WorkerNodeFactory());
        }

        public ReadOnlyCollection<Type> ManagerDependencies => new ReadOnlyCollection<Type>(new Type[0]);

        public void initialize() => initializeManager();
        public void shutdown() => shutdownManager();
    }
}
