/*
 * Categories of resource data used by IResourceManager lookups, loads and saves.
 */
namespace org.symefen.lumos.Kernel.Resource {
    public enum EResourceDataType {
        ICON = 0,
        DEVICE_IMAGE = 1,
        PICTURE = 2,
        DDF = 3,
        SYMBOL = 4,
        SOUND = 5,
        LOG = 6,
    }
}
