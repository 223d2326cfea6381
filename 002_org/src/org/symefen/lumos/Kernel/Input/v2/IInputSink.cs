/*
 * Describes an input sink that accepts pushed values and reports its feedback type.
 */
using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.Naming;

namespace org.symefen.lumos.Kernel.Input.v2 {

    public interface IInputSink : ILookupable, IIOInformation, IInputElement  {

        bool UpdateValue(object newValue);
        EFeedbackType ProvidesFeedback { get; }
    }
}
