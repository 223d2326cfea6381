using System;

namespace org.symefen.lumos.Kernel.Input.v2 {
    /// <summary>
    /// Enum to specify when a trigger fires.
    /// </summary>
    [Serializable]
    public enum TriggerTyp {
        /// <summary>
        /// LevelState fires while the input holds its state; the edge variants fire only on a
        /// transition.
        /// </summary>
        LevelState,
        RisingEdge,
        FallingEdge
    }
}
