using LumosLIB.Kernel;

namespace org.symefen.lumos.Kernel.Input.v2 {
    /// <summary>
    /// ID must be unique within its provider because it forms the last segment of the FQN.
    /// </summary>
    public interface IInputElement {
        /// <summary>
        /// ID of this input. Will be used to create the FQN : "name_of_controller/input/ID"
        /// </summary>
        string ID { get; }

        /// <summary>
        /// Text to be shown inside auto-generated GUIGraphs.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Category used for grouping during enumeration.
        /// </summary>
        ParameterCategory Category { get; }
    }
}
