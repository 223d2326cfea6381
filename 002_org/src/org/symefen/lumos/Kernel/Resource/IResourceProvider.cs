/*
 * Named source of resource data accepted by IResourceManager.registerResourceProvider, answering
 * existence, listing and raw-byte loading per data type and name.
 */
using System.Collections.ObjectModel;
using org.symefen.lumos.Kernel.Run;
namespace org.symefen.lumos.Kernel.Resource {
    public interface IResourceProvider {
        string Name { get; }
        bool existsResource(EResourceDataType type, string name);
        ReadOnlyCollection<LumosDataMetadata> allResources(EResourceDataType type);
        byte[] loadResource(EResourceDataType type, string name);
    }
}
