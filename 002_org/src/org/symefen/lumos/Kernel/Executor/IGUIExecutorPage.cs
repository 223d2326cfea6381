/*
 * GUI view of an executor page. It joins the defaultable page settings with lookup,
 * ExecutorPageParameter values, an ID, a page number and the page's executors.
 */
using org.symefen.lumos.Kernel.Naming;
using LumosLIB.Kernel;
using System.Collections.ObjectModel;

namespace org.symefen.lumos.Kernel.Executor {
    public interface IGUIExecutorPage : IExecutorPageDefaultableParameter, ILookupable, IParameterable<ExecutorPageParameter> {
		
		string ID { get; }
        uint PageNumber { get; }
        
		ReadOnlyCollection<IGUIExecutor> GUIExecutors { get; }
         
	}
}
