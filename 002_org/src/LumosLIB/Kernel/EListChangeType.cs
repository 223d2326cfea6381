namespace LumosLIB.Kernel
{
    // first form, written for issue 7; the owning area completes it
    /// <summary>
    /// The kind of change a changed list reports.
    /// </summary>
    public enum EListChangeType
    {
        ADD,
        REMOVE
    }
}
