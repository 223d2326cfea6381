/*
 * Flag bits for a graph's unconnected and orphaned nodes.
 */
using System;

namespace org.symefen.lumos.Kernel.Input.v2 {

    [Flags]
    public enum EGraphState {
        NONE               = 0,
        OUTPUT_NC          = 1 << 0,
        /// <summary>
        /// Equals 3, so a test for OUTPUT_NC also matches it; ALL_INPUTS_NC equals 12 and contains
        /// INPUT_NC in the same way.
        /// </summary>
        ALL_OUTPUTS_NC     = OUTPUT_NC + 2,
        INPUT_NC           = 1 << 2,
        ALL_INPUTS_NC      = INPUT_NC + 8,
        ORPHANED_NODE      = 1 << 4,
    }
}
