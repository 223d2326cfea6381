/*
 * Shape options Round and Honeycomb; Round is the default value.
 */
namespace org.symefen.lumos.Kernel.PropertyType {
    public enum ERadixShape {
        Round,
        Honeycomb
    }
}
