using System;

namespace org.symefen.lumos.Kernel.LumosEventArgs
{
    /// <summary>
    /// Arguments of LumosPropertyChangedEventHandler: a LumosProperty of type T changed.
    /// </summary>
    public class LumosPropertyChangedEventArgs<T> : EventArgs
    {
    }
}
