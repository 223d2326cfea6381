/*
 * Pattern options None, Linear and Switch; None is the default value.
 */
namespace org.symefen.lumos.Kernel.PropertyType {
    public enum ERadixPattern {
        None,
        Linear,
        Switch
    }
}
