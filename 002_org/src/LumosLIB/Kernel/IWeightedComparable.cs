/*
 * Compares this object with another, each side paired with its own weight.
 */
namespace LumosLIB.Kernel
{
    public interface IWeightedComparable<T>
    {
        int CompareTo(double thisWeight, T other, double otherWeight);
    }
}
