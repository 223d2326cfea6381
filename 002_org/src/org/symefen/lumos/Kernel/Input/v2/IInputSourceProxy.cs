/*
 * Returned by IKernelInputManager.RegisterSourceProxy; its setters update a source's metadata and
 * current value, and its session properties report who uses it.
 */
using System.Collections.Generic;
using LumosLIB.Kernel;

namespace org.symefen.lumos.Kernel.Input.v2 {
    public interface IInputSourceProxy {

        string ID { get; }
        void SetDisplayName( string displayName );
        /// <summary>
        /// Takes the producing session's name alongside the value.
        /// </summary>
        void SetCurrentValue( object value, string sourceSession);
        void SetCategory(ParameterCategory category);
        void SetAutoGraphIOType(EWellKnownInputType type);
        void SetAdditionallySupportedIOTypes(EWellKnownInputType[] types);
        void SetMin(object min);
        void SetMax(object max);
        IEnumerable<string> UsingSessions { get; }
        string LastUsedSession { get; }
    }
}
