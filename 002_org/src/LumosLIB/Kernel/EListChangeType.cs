namespace LumosLIB.Kernel
{
    /// <summary>
    /// How a list changed: items were added, removed or replaced, or the list was cleared.
    /// </summary>
    public enum EListChangeType
    {
        ADD,
        REMOVE,
        REPLACE,
        CLEAR
    }
}
