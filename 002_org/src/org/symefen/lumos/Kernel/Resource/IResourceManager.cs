using System;
using System.Collections.Generic;
using System.Linq;
using org.symefen.lumos.Kernel.Resource.Serializer;
using org.symefen.lumos.Kernel.Resource.Interceptor;
using org.symefen.lumos.Kernel.Resource.Listener;
using System.Collections.ObjectModel;
using org.symefen.lumos.Kernel.Run;
using org.symefen.lumos.Kernel.Resource.ConflictHandler;

namespace org.symefen.lumos.Kernel.Resource {
    /// <summary>
    /// Resource Service:
    /// 1, Automatic loading of resources from product-data-directory as application-resource
    /// 2, setting and retrieval of resources from in productdata or the project directory (managed result)
    /// 3, provides a cache for LumosResources, that can identified by names
    /// 
    /// 
    /// * Only supported Device-Data and Image-Data provided ba the resourceManager are
    ///   predefined enum-data
    ///   
    /// Resource-Levels:
    ///   The manager supports three different managed data levels.
    ///   
    ///   1. ApplicationStore
    ///      * Resource that is shipped within the original products directory
    ///      * not writeable in general
    ///      * 
    ///   2. UserStore
    ///      * Resource that has been provided by the user for extending the product data
    ///      * the user has write access
    ///      * the local store is always the application store + user store
    ///   
    ///   
    ///   3. UserStore (temp)
    ///      * local user store for the current application that overrides data from the user store IS NOT managed by the local store algorithm
    ///      
    ///   4. ProfileStore
    ///      * a local store for the user. This is a lazy store that is filled on demand
    ///      * One profile resource is always synchronized with its local store, demanding of a syncronization to the userstore on load.
    ///      
    /// Hierarchies:
    ///   The ResourceManager supports 4 local stores, that can be set on initialisation, that are resolved in the following priority:
    ///   1, KernelStore (temp)
    ///   2, ProjectStore (temp)
    ///   3, GlobalApplicationStore
    ///   4, Product Store (immutable, by user)
    ///   
    /// Conflicts:
    ///   
    /// 
    /// Algorithm for getting the profile:
    ///   1, Prepare new profile name
    ///   2, check if profile with local mac exists
    ///      
    ///      
    /// </summary>
    public interface IResourceManager {
        /// <summary>
        /// Returns the internal identifier for this manager
        /// </summary>
        string ManagerName { get; }

        /// <summary>
        /// Returns a random temp path for the Kernel Temp store
        /// </summary>
        /// <returns></returns>
        string getTempResourceFilename();

        /// <summary>
        /// Returns a random temp path with filename for the Kernel Temp store
        /// </summary>
        /// <returns></returns>
        string getTempResourceFilepath();

        /// <summary>
        /// Gets or sets the state of the unerlying storages
        /// if set to false, no more modifying actions will be performed
        /// </summary>
        bool StorageEnabled { get; set; }        

        /// <summary>
        /// Checks if the resource requested is known in this machines repository - either ApplicationStore nor UserStore
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        bool existsResource(EResourceDataType type, string name);

        /// <summary>
        /// Lists all resources already contained in the ApplicationStore - no matter whether their written or cached
        /// This may fetch the whole resourceset from file and is not very performant
        /// </summary>
        /// <returns></returns>
        ReadOnlyCollection<LumosDataMetadata> allResources(EResourceDataType type);

        /// <summary>
        /// Returns a list of all resources that differ from the local application or project store.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="compareContent"></param>
        /// <returns></returns>
        ReadOnlyCollection<LumosDataMetadata> diffResources(EResourceDataType type, bool compareContent);

        /// <summary>
        /// Loads the requested Resource from the ApplicationStore. This call depends on the local software profile.
        /// The raw content of the resource is returned
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        byte[] loadResource(EResourceDataType type, string name);

        /// <summary>
        /// Loads the requested Resource from the ApplicationStore. This call depends on the source parameter if a full profile is to be searched first.
        /// The raw content of the resource is returned
        /// </summary>
        /// <param name="type"></param>
        /// <param name="source"></param>        
        /// <param name="name"></param>
        /// <returns></returns>
        byte[] loadResource(EResourceDataType type, EResourceSource source, string name);
        
        
        /// <summary>
        /// Checks if the requested resource is present in the default storage
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        bool existsResource(EResourceType type, LumosResourceMetadata name);

        /// <summary>
        /// Lists all Lumos managed Resources
        /// </summary>
        /// <returns></returns>
        ReadOnlyCollection<LumosResourceMetadata> allResources(EResourceType type);

        /// <summary>
        /// Loads the requested resource from the most prior source in the HOME_RENDERER file location tree
        /// 
        /// {PROFILE/APPLICATION_DATA/PROJECT}/{REQUESTED}
        /// 
        /// PROFILEDIR is given by a profile registration.
        /// used for read-only access. 
        /// No Synchronisation to any resource datastore is done
        /// 
        /// To synchronize a resource to a local store use either
        /// 
        ///     #saveResource   - the resource will be stored into the default storage
        ///     #saveUserResource - the resource will be stored into the user data store
        ///     
        ///     
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        LumosResource loadResource(EResourceAccess access, EResourceType type, LumosResourceMetadata name);

        /// <summary>
        /// Same as loadResource(type, name) with an extra parameter for ELoadResource flags
        /// </summary>
        /// <param name="type"></param>
        /// <param name="flags"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        LumosResource loadResource(EResourceAccess access, EResourceType type, ELoadFlags flags, LumosResourceMetadata name);                               

        /// <summary>
        /// Saves the resource into path of type.
        /// The written resource is returned.
        /// Resources can be overridden if datatype is the same.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        string saveResource(EResourceType type, LumosResource data);

        /// <summary>
        /// Saves a resource into the ApplicationStore. This call depends on the local software profile. Existing resources are overridden
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        bool saveResource(EResourceDataType type, string name, byte[] data);


        /// <summary>
        /// Deletes the requested resource from the ApplicationStore. 
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        bool deleteResourceReference(EResourceDataType type, string name);

        /// <summary>
        /// Opens a resource as a binary file handle. Extensions specified by the resource are appended to the
        /// file name.
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        string openBinaryFileHandle(EResourceAccess access, EResourceType type, LumosResourceMetadata name);

        /// <summary>
        /// closes a filehandle previously created with openBinaryFileHandle
        /// </summary>
        /// <param name="handle"></param>
        /// <returns></returns>
        bool closeBinaryFileHandle(string handle);

        /// <summary>
        /// Writes the data into a opened filehandle.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="handle"></param>
        void writeData(byte[] data, string handle);

        /// <summary>
        /// reads from a an oponed filehandle.
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="handle"></param>
        byte[] readData(int length, string handle);

        /// <summary>
        /// Gets the maximum blocklength of a file handle to be read or written.
        /// </summary>
        int FileHandleBlocksize { get; }


        /// <summary>
        /// Looks up a resource in the UserStore by file convention, rather than by resource annotation as in loadResource 
        /// </summary>
        /// <param name="type"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        bool existsUserResource(string sessionName, LumosResourceMetadata name);


        /// <summary>
        /// Loads a resource in the UserStore by file convention, rather than by resource annotation as in loadResource 
        /// </summary>
        /// <param name="type"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        LumosResource loadUserResource(EResourceAccess access, string sessionName, LumosResourceMetadata name);


        /// <summary>
        /// Stores a resource into the UserStore by file annotations of the resource. Overrides an userstore-resource if persent
        /// </summary>
        /// <param name="data"></param>
        void saveUserResource(string sessionName, LumosResource data);


        /// <summary>
        /// Register a serializer before loading managed resources of its types, because otherwise
        /// no serializer is found for them.
        /// </summary>
        void registerResourceSerializer(IResourceSerializer serializer);

        /// <summary>
        /// Removing a serializer leaves later loads of its types without a serializer.
        /// </summary>
        void deregisterResourceSerializer(IResourceSerializer serializer);

        /// <summary>
        /// Deserializers are looked up by name and serializers by type.
        /// </summary>
        bool hasDeserializer(string name);

        /// <summary>
        /// Serializers are looked up by type, which pairs with getSerializer.
        /// </summary>
        bool hasSerializer(Type t);

        /// <summary>
        /// Call hasDeserializer first, because a missing name yields no usable deserializer.
        /// </summary>
        IResourceSerializer getDeserializer(string name);

        /// <summary>
        /// Call hasSerializer first for types that may not be registered.
        /// </summary>
        IResourceSerializer getSerializer(Type t);

        /// <summary>
        /// Registers embedded resources of the assembly under the bundle name and accepts only the
        /// listed suffixes.
        /// </summary>
        void registerResourceBundle(string resourceBundle, string[] suffixes, System.Reflection.Assembly assembly);

        /// <summary>
        /// Same as the overload above, and also maps known resource names to their data type.
        /// </summary>
        void registerResourceBundle(string resourceBundle, string[] suffixes, System.Reflection.Assembly assembly, IDictionary<string, EResourceDataType> knownResources);

        /// <summary>
        /// Providers are extra sources for the EResourceDataType lookups.
        /// </summary>
        void registerResourceProvider(IResourceProvider provider);

        /// <summary>
        /// Deregister with the same instance that was registered.
        /// </summary>
        void deregisterResourceProvider(IResourceProvider provider);

        /// <summary>
        /// Interceptors can change names, sources and results around every data-type lookup.
        /// </summary>
        void registerResourceInterceptor(IResourceInterceptor interceptor);

        /// <summary>
        /// Deregister with the same instance that was registered.
        /// </summary>
        void deregisterResourceInterceptor(IResourceInterceptor interceptor);

        /// <summary>
        /// Listeners are told through resourceChanged when a stored resource changes.
        /// </summary>
        void registerResourceListener(IResourceListener listener);

        /// <summary>
        /// Deregister with the same instance that was registered.
        /// </summary>
        void deregisterResourceListener(IResourceListener listener);

        /// <summary>
        /// This hands a conflict to the registered handling and reports whether it was resolved.
        /// </summary>
        bool handleConflict(ConflictContext ctx);
    }
}
