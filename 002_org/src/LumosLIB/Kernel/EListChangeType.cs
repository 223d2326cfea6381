namespace LumosLIB.Kernel
{
    // first form, written for issue 4; the owning area completes it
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
