/*
 * Classifies a registered assembly as base, plugin or emitted, with remote variants of plugin and
 * emit.
 */
namespace org.symefen.lumos.Kernel.AssemblyScan {

	public enum EAssemblyType
	{
		BASE,
		PLUGIN,
		REMOTE_PLUGIN,
		EMIT,
		REMOTE_EMIT
	}

}
