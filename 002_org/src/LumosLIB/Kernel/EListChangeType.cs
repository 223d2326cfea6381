namespace LumosLIB.Kernel
{
    /// <summary>
    /// How a collection changed; the change records carry the item ids, their indexes and, for a
    /// move, the source indexes.
    /// </summary>
    public enum EListChangeType
    {
        ADDED,
        REMOVED,
        MOVED,
        CLEARED
    }
}
