using System;

namespace org.symefen.lumos.Kernel.DMX
{
    /// <summary>
    /// Describes where a DMX value came from; carried by the DMX value change messages.
    /// </summary>
    [Serializable]
    public struct DMXSourceMetadata
    {
    }
}
