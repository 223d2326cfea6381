// first form, written for issue 3; the owning area completes it
namespace LumosLIB.Kernel
{
    /// <summary>
    /// How a list changed.
    /// </summary>
    public enum EListChangeType
    {
    }
}
