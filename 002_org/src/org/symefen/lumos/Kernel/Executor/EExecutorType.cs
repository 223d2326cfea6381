/*
 * Executor kinds, and only Executor carries a ParameterDescription.
 */
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.Executor {
    [ParameterDescription("ExecutorType", "Executor Type")]
	public enum EExecutorType {
        [ParameterDescription("Executor", "Executor")]
		Executor,
		CueStack,
		Submaster
	}
}
