/*
 * Returned by IKernelInputManager.RegisterSinkProxy; lets callers set a sink's display and IO
 * metadata and see which sessions use it.
 */
using System.Collections.Generic;
using LumosLIB.Kernel;

namespace org.symefen.lumos.Kernel.Input.v2 {

    public interface IInputSinkProxy {

        string ID { get; }
        void SetDisplayName(string displayName);
        void SetCategory(ParameterCategory category);
        /// <summary>
        /// Takes the same IO type values that IIOInformation exposes.
        /// </summary>
        void SetAutoGraphIOType(EWellKnownInputType type);
        void SetAdditionallySupportedIOTypes(EWellKnownInputType[] types);
        void SetMin(object min);
        void SetMax(object max);
        IEnumerable<string> UsingSessions { get; }
    }
}
