/*
 * Registers source and sink proxies per session and removes them again by ID and session name.
 */
using LumosLIB.Kernel;

namespace org.symefen.lumos.Kernel.Input.v2 {

    public interface IKernelInputManager {

        IInputSourceProxy RegisterSourceProxy(string id, string displayName, ParameterCategory category, string sessionName);
        IInputSinkProxy RegisterSinkProxy(string id, string displayName, ParameterCategory category, string sessionName);
        void UnRegisterSourceProxy(string id, string sessionName);
        void UnRegisterSinkProxy(string id, string sessionName);
    }
}
