namespace org.symefen.lumos.Kernel.LumosEventArgs
{
    /// <summary>
    /// EventHandler that is raised if a LumosProperty changed.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void LumosPropertyChangedEventHandler<T>(object sender, LumosPropertyChangedEventArgs<T> e);
}
