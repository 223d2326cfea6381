using LumosLIB.Kernel;

namespace org.symefen.lumos.Kernel.Input.v2 {

    /// <summary>
    /// Min and Max are objects because their type depends on AutoGraphIOType; they are meaningful
    /// for numeric IO.
    /// </summary>
    public interface IIOInformation {

        /// <summary>
        /// Type of the input, will be used to detect the corresponding worker.
        /// </summary>
        EWellKnownInputType AutoGraphIOType { get; }

        /// <summary>
        /// Additional supported IO types like String inside Numeric
        /// </summary>
        EWellKnownInputType[] AdditionallySupportedIOTypes { get; }

        /// <summary>
        /// Min value for Numerics.
        /// </summary>
        object Min { get; }

        /// <summary>
        /// Max value for Numerics.
        /// </summary>
        object Max { get; }
    }
}
