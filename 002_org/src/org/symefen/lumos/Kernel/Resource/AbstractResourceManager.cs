/*
 * Serves as the shared core of a resource manager: subclasses supply the actual store, and this
 * class layers registries of serializers, providers, conflict handlers, interceptors and listeners
 * on top of it. Each registry is a list locked on itself. Lookups, listings and loads check the
 * subclass store first, then the registered providers in registration order, and interceptors may
 * then override or replace the result. Open file handles are kept in a dictionary keyed by the
 * handle string that is returned to callers. initializeManager must run before use to register the
 * built-in serializers, bundles, image and thumbnail hooks and the texture callback, and
 * shutdownManager closes every handle before disposing the registrants.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using LumosLIB.Kernel;
using LumosLIB.Kernel.Log;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.AssemblyScan;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.Resource.ConflictHandler;
using org.symefen.lumos.Kernel.Resource.Interceptor;
using org.symefen.lumos.Kernel.Resource.Listener;
using org.symefen.lumos.Kernel.Resource.Serializer;
using org.symefen.lumos.Kernel.Run;
using FTD2XX_NET;
using org.symefen.lumos.XNAViews;

namespace org.symefen.lumos.Kernel.Resource {

	public abstract class AbstractResourceManager : AbstractManagerAndService, IResourceManager, IAssemblyListener {

		public static readonly string FILE_EXTENSION_ICON_PREFIX_SMALL = "ResourceManager.FileExtensionSmall";
		public static readonly string FILE_EXTENSION_ICON_PREFIX_LARGE = "ResourceManager.FileExtensionLarge";
		/// <summary>
		/// Matches paths ending in ".log", optionally followed by one numeric suffix: "app.log" and
		/// "app.log.3" match, "app.log.old" does not.
		/// </summary>
		protected static readonly Regex LOG_FILE_REGEX = new Regex(@"\.log(\.\d+){0,1}$");

		protected abstract String StartupPath { get; }

		public abstract String getTempResourceFilepath();

		/// <summary>
		/// Draws GUID-based names until one is not already a TEMP resource; it only checks for
		/// existence and creates nothing itself.
		/// </summary>
		public String getTempResourceFilename() {
			string filename = Guid.NewGuid().ToString() + @".tmp";
			while (existsResource(EResourceType.TEMP, new LumosResourceMetadata(filename, ELumosResourceType.RAW)))
				filename = Guid.NewGuid().ToString() + @".tmp";

			return filename;
		}

		/// <summary>
		/// Wraps the inherited log with ReLogCount 20 and RePrint; used for the debug messages on
		/// the listing and loading paths.
		/// </summary>
		private readonly ILumosLog singleLog;

		protected abstract IEnumerable<ResourceBundleBag> ResourceBundles { get; }

		public abstract bool deleteResourceReference(EResourceDataType type, String name);

		public abstract bool existsResource(EResourceType type, LumosResourceMetadata name);

		public abstract ReadOnlyCollection<LumosResourceMetadata> allResources(EResourceType type);

		private readonly List<IResourceSerializer> resourceSerializers = new List<IResourceSerializer>();

		/// <summary>
		/// A new wrapper is built on each access; shutdown and the lookup paths iterate through
		/// these properties rather than the raw lists.
		/// </summary>
		private SynchronizedReadOnlyCollection<IResourceSerializer> ResourceSerializers {
			get { return new SynchronizedReadOnlyCollection<IResourceSerializer>(resourceSerializers, "ResourceSerializers"); }
		}

		private readonly List<IResourceProvider> resourceProviders = new List<IResourceProvider>();

		private readonly List<IConflictHandler> conflictHandlers = new List<IConflictHandler>();

		/// <summary>
		/// Maps each handle string given out by openBinaryFileHandle to its open IFileHandle; every
		/// access happens under a lock on this dictionary.
		/// </summary>
		private readonly Dictionary<String, IFileHandle> resourceHandles = new Dictionary<string, IFileHandle>();

		/// <summary>
		/// Storage starts enabled, so saves and WRITE handles work until StorageEnabled is set to
		/// false.
		/// </summary>
		protected AbstractResourceManager() {
			StorageEnabled = true;
			this.singleLog = new SingleLogDecorator(log) {
				ReLogCount = 20,
				RePrint = true
			};
		}

		private SynchronizedReadOnlyCollection<IConflictHandler> ConflictHandlers {
			get { return new SynchronizedReadOnlyCollection<IConflictHandler>(conflictHandlers, "ConflictHandlers"); }
		}

		/// <summary>
		/// Handlers run in registration order until one sets ctx.Handled; with no handlers, or none
		/// that handles it, the result is false.
		/// </summary>
		public bool handleConflict(ConflictContext ctx) {
			lock(conflictHandlers) {
				for(int i = 0; i < conflictHandlers.Count && !ctx.Handled; i++)
					conflictHandlers[i].handleConflict(ctx);
				return ctx.Handled;
			}
		}

		public bool StorageEnabled { get; set; }

		/// <summary>
		/// Rejects the same instance and also any serializer whose SerializerName is already taken;
		/// hasDeserializer locks the same list again, which works because C# locks are reentrant
		/// for the owning thread.
		/// </summary>
		public void registerResourceSerializer(IResourceSerializer serializer) {
			lock(resourceSerializers) {
				if(resourceSerializers.Contains(serializer))
					throw new AlreadyRegisteredException(@"This Serializer is already registered!");
				if(hasDeserializer(serializer.SerializerName))
					throw new AlreadyRegisteredException(@"A Serializer with the same Name is already registered!");
				resourceSerializers.Add(serializer);
			}
		}

		/// <summary>
		/// Unlike provider, interceptor and listener deregistration, removing an unknown serializer
		/// throws.
		/// </summary>
		public void deregisterResourceSerializer(IResourceSerializer serializer) {
			lock(resourceSerializers)
				if(!resourceSerializers.Remove(serializer))
					throw new NotRegisteredException(@"This Serializer is not registered!");
		}

		public bool hasDeserializer(String name) {
			return getDeserializer(name) != null;
		}

		public bool hasSerializer(Type t) {
			return getSerializer(t) != null;
		}

		/// <summary>
		/// Returns the first serializer whose name is exactly equal (ordinal, case-sensitive), or
		/// null.
		/// </summary>
		public IResourceSerializer getDeserializer(String name) {
			lock(resourceSerializers) {
				foreach(IResourceSerializer srv in resourceSerializers) {
					if(srv.SerializerName.Equals(name)) {
						return srv;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Runs two passes: an exact type match in any serializer wins over an inherited one. If A
		/// lists a base type B and C lists D, which derives from B, then getSerializer(D) returns C
		/// even when A was registered first.
		/// </summary>
		public IResourceSerializer getSerializer(Type t) {
			lock(resourceSerializers) {
				foreach(IResourceSerializer srv in resourceSerializers) {
					if(srv.SerializableTypes.Contains(t)) {
						return srv;
					}
				}
				foreach(IResourceSerializer srv in resourceSerializers) {
					foreach(Type st in srv.SerializableTypes) {
						if(t.inherritsType(st)) return srv;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// A READ handle requires that the resource exists and that the subclass returns a handle.
		/// A WRITE handle requires StorageEnabled. Every other case returns null, and a handle
		/// string that is already in use replaces the earlier entry.
		/// </summary>
		public string openBinaryFileHandle(EResourceAccess access, EResourceType type, LumosResourceMetadata name) {
			lock(resourceHandles) {
				if(access == EResourceAccess.READ_WRITE)
					throw new InvalidOperationException(@"Invalid Access Type. READ_WRITE not allowed!");

				if(access == EResourceAccess.READ) {
					if(existsResource(type, name)) {
						IFileHandle f = openReadFileHandle(type, name);
						if(f != null) {
							resourceHandles[f.Handle] = f;
							return f.Handle;
						}
					}
				} else if(access == EResourceAccess.WRITE) {
					if(StorageEnabled) {
						IFileHandle f = openWriteFileHandle(type, name);
						if(f != null) {
							resourceHandles[f.Handle] = f;
							return f.Handle;
						}
					} else {
						log.Warn(@"Storage not enabled. Not opening Handle {0}", name);
					}
				}
				return null;
			}
		}

		protected abstract bool saveResourceInternal(EResourceDataType type, String name, byte[] data);

		protected abstract IFileHandle openReadFileHandle(EResourceType type, LumosResourceMetadata name);

		protected abstract IFileHandle openWriteFileHandle(EResourceType type, LumosResourceMetadata name);

		public abstract int FileHandleBlocksize { get; }

		/// <summary>
		/// The entry is removed before disposal, so a Dispose that throws still leaves the handle
		/// unregistered. The exception is logged and not rethrown, and listeners for writable
		/// handles are still notified afterwards.
		/// </summary>
		public bool closeBinaryFileHandle(string handle) {
			lock(resourceHandles) {
				if(resourceHandles.ContainsKey(handle)) {
					IFileHandle fileHandle = resourceHandles[handle];
					resourceHandles.Remove(handle);
					try {
						fileHandle.Dispose();
					} catch(Exception e) {
						log.Error(@"Disposing FileHandle threw Exception: {0}", e, e.Message);
					}
					if(fileHandle.Access == EResourceAccess.WRITE || fileHandle.Access == EResourceAccess.READ_WRITE) {
						foreach(IResourceListener listener in ResourceListeners) {
							listener.resourceChanged(fileHandle.Type, fileHandle.Name);
						}
					}
					return true;
				} else {
					return false;
				}
			}
		}

		/// <summary>
		/// Data for an unknown handle is dropped silently; readData returns null in the same case.
		/// </summary>
		public void writeData(byte[] data, string handle) {
			lock(resourceHandles) {
				if(resourceHandles.ContainsKey(handle)) {
					IFileHandle fileHandle = resourceHandles[handle];
					fileHandle.Write(data);
				}
			}
		}

		public byte[] readData(int length, string handle) {
			lock(resourceHandles) {
				if(resourceHandles.ContainsKey(handle)) {
					IFileHandle fileHandle = resourceHandles[handle];
					return fileHandle.Read(length);
				} else {
					return null;
				}
			}
		}

		private SynchronizedReadOnlyCollection<IResourceProvider> ResourceProviders {
			get { return new SynchronizedReadOnlyCollection<IResourceProvider>(resourceProviders, "ResourceManager.ResourceProviders"); }
		}

		/// <summary>
		/// Duplicate registrations are ignored, and the order of registration sets the order in
		/// which providers are consulted.
		/// </summary>
		public void registerResourceProvider(IResourceProvider provider) {
			lock(resourceProviders) {
				if(!resourceProviders.Contains(provider))
					resourceProviders.Add(provider);
			}
		}

		/// <summary>
		/// Removing a provider that is not registered has no effect.
		/// </summary>
		public void deregisterResourceProvider(IResourceProvider provider) {
			lock(resourceProviders) {
				bool rr = resourceProviders.Remove(provider);
			}
		}

		private readonly List<IResourceInterceptor> interceptors = new List<IResourceInterceptor>();

		private SynchronizedReadOnlyCollection<IResourceInterceptor> ResourceInterceptors {
			get { return new SynchronizedReadOnlyCollection<IResourceInterceptor>(interceptors, "ResourceInterceptors"); }
		}

		public void registerResourceInterceptor(IResourceInterceptor interceptor) {
			lock(interceptors) {
				if(!interceptors.Contains(interceptor))
					interceptors.Add(interceptor);
			}
		}

		public void deregisterResourceInterceptor(IResourceInterceptor interceptor) {
			lock(interceptors) {
				interceptors.Remove(interceptor);
			}
		}

		private readonly List<IResourceListener> listeners = new List<IResourceListener>();

		private SynchronizedReadOnlyCollection<IResourceListener> ResourceListeners {
			get { return new SynchronizedReadOnlyCollection<IResourceListener>(listeners, "ResourceListeners"); }
		}

		public void registerResourceListener(IResourceListener listener) {
			lock(listeners) {
				if(!listeners.Contains(listener))
					listeners.Add(listener);
			}
		}

		public void deregisterResourceListener(IResourceListener listener) {
			lock(listeners) {
				listeners.Remove(listener);
			}
		}

		public void registerResourceBundle(String resourceBundle, String[] suffixes, Assembly assembly) {
			registerResourceBundle(resourceBundle, suffixes, assembly, null);
		}

		/// <summary>
		/// Wraps the bundle in a ResourceResourceProvider, so bundle contents are found only after
		/// the subclass store has been checked.
		/// </summary>
		public void registerResourceBundle(String resourceBundle, String[] suffixes, Assembly assembly, IDictionary<string, EResourceDataType> knownResources) {
			ResourceResourceProvider provider = new ResourceResourceProvider(resourceBundle, suffixes, assembly, knownResources);
			registerResourceProvider(provider);
		}

		/// <summary>
		/// Order matters: serializers first, then bundles (a null ResourceBundles yields none
		/// through NullToEmpty), then the image and thumbnail objects, each registered as both
		/// listener and interceptor, then the texture callback, and base initialization last.
		/// </summary>
		protected override void initializeManager() {
			//register serializers
			registerResourceSerializer(new LumosTypeSerializer());
			registerResourceSerializer(new FTDISerializer());
			registerResourceSerializer(new IEnumObjectSerializer());
			registerResourceSerializer(new ILumosValueSerializer());


			//iterate over all ResourceBundles and register them
			foreach(ResourceBundleBag bag in ResourceBundles.NullToEmpty()) {
				registerResourceBundle(bag.ResourceBundle, bag.Suffixes, bag.Assembly, bag.KnownResources);
			}

			ImageSizeCacheResourceListener imageListener = new ImageSizeCacheResourceListener(this);
			registerResourceListener(imageListener);
			registerResourceInterceptor(imageListener);

			ThumbnailResourceInterceptorAndListener thumbnailListener = new ThumbnailResourceInterceptorAndListener(this);
			registerResourceInterceptor(thumbnailListener);
			registerResourceListener(thumbnailListener);

			TextureManager.getInstance().ResourceManagerCallback = ResourceCallback;

			base.initializeManager();
		}

		/// <summary>
		/// Keys are copied with ToList because closeBinaryFileHandle removes entries while the loop
		/// runs; re-entering the lock is allowed for the same thread.
		/// </summary>
		protected override void shutdownManager() {
			base.shutdownManager();
			lock(resourceHandles) {
				foreach(string handle in resourceHandles.Keys.ToList()) {
					closeBinaryFileHandle(handle);
				}
			}

			// Collects every registrant that implements IDisposable across all five registries and
			// disposes each one.
			var subs = ResourceSerializers.OfType<IDisposable>()
				.Concat(ResourceProviders.OfType<IDisposable>())
				.Concat(ConflictHandlers.OfType<IDisposable>())
				.Concat(ResourceInterceptors.OfType<IDisposable>())
				.Concat(ResourceListeners.OfType<IDisposable>());

			foreach(IDisposable sub in subs) {
				sub.Dispose();
			}
		}

		/// <summary>
		/// A blank name is false. For LOG, the name is treated as a file-system path. Other types
		/// check the subclass store and then each provider, stopping at the first true. The first
		/// interceptor that claims the call supplies the final answer.
		/// </summary>
		public bool existsResource(EResourceDataType type, String name) {
			if(string.IsNullOrWhiteSpace(name))
				return false;

			bool rr;
			if(type == EResourceDataType.LOG)
				rr = File.Exists(name);
			else
				rr = existsResourceInternal(type, name)
					|| ResourceProviders.Any(c => c.existsResource(type, name));

			foreach(IResourceInterceptor ri in ResourceInterceptors) {
				if(ri.InterceptExistsResource(type, name, rr, out bool or)) {
					return or;
				}
			}

			return rr;
		}

		protected virtual bool existsResourceInternal(EResourceDataType type, String name) {
			return false;
		}

		/// <summary>
		/// Provider results are appended without removing duplicates. Unlike existsResource, every
		/// interceptor runs here, and each one sees the list the previous one may have replaced.
		/// </summary>
		public ReadOnlyCollection<LumosDataMetadata> allResources(EResourceDataType type) {
			List<LumosDataMetadata> res = new List<LumosDataMetadata>();
			IEnumerable<LumosDataMetadata> ir = type == EResourceDataType.LOG ? allLogfiles() : allResourcesInternal(type);
			if(ir != null) {
				res.AddRange(ir);
				if(singleLog.IsDebugEnabled) singleLog.Debug($@"Found {res.Count} resources internal for Type {type}.");
			}

			foreach(IResourceProvider provider in ResourceProviders) {
				ReadOnlyCollection<LumosDataMetadata> providerResources = provider.allResources(type);
				if(providerResources != null && providerResources.Count > 0) {
					res.AddRange(providerResources);
					if(singleLog.IsDebugEnabled) singleLog.Debug($@"ResourceProvider {provider.Name} added {providerResources.Count} resources of Type {type}.");
				}
			}

			IEnumerable<LumosDataMetadata> resources = res;

			foreach(IResourceInterceptor interceptor in ResourceInterceptors) {
				if(interceptor.InterceptAllResources(type, resources, out ir)) {
					resources = ir;
					if(singleLog.IsDebugEnabled) singleLog.Debug($@"ResourceInterceptor {interceptor.Name} replaced resource list with new one with {resources.Count()} items.");
				}
			}

			return resources.ToList().AsReadOnly();
		}

		protected virtual IEnumerable<LumosDataMetadata> allResourcesInternal(EResourceDataType type) {
			return null;
		}

		/// <summary>
		/// Takes the directories of all log4net file appenders that have a file set, keeps those
		/// that exist and collects their files that match LOG_FILE_REGEX.
		/// </summary>
		protected virtual IEnumerable<LumosDataMetadata> allLogfiles() {
			// find log file paths from configuration
			IEnumerable<string> paths = log4net.LogManager.GetRepository()
				.GetAppenders()
				.OfType<log4net.Appender.FileAppender>()
				.Where(app => !String.IsNullOrEmpty(app.File))
				.Select(app => Path.GetDirectoryName(app.File))
				.Where(Directory.Exists)
				.SelectMany(Directory.GetFiles)
				.Where(file => LOG_FILE_REGEX.IsMatch(file));

			// The HashSet removes files listed twice when several appenders share one directory.
			HashSet<string> rr = paths.ToHashSet();

			//add the logfile from the installer, if existent
			string installerLogPath = String.IsNullOrEmpty(StartupPath)
				? String.Empty
				: Path.Combine(StartupPath, @"..", LumosConstants.INSTALLER_LOG_FILE);
			if(File.Exists(installerLogPath))
				rr.Add(installerLogPath);

			return rr.Select(ss => new LumosDataMetadata(ss));
		}

		/// <summary>
		/// A null from the subclass becomes an empty collection, so callers never receive null.
		/// </summary>
		public ReadOnlyCollection<LumosDataMetadata> diffResources(EResourceDataType type, bool compareContent) {
			IEnumerable<LumosDataMetadata> rr = diffResourcesInternal(type, compareContent) ?? Enumerable.Empty<LumosDataMetadata>();

			return rr.ToList().AsReadOnly();
		}

		protected virtual IEnumerable<LumosDataMetadata> diffResourcesInternal(EResourceDataType type, bool compareContent) {
			return null;
		}

		public byte[] loadResource(EResourceDataType type, String name) {
			return loadResource(type, EResourceSource.DEFAULT, name);
		}

		/// <summary>
		/// Only the first pre-load interceptor that redirects is applied, because of the break. The
		/// name is checked again after that, since the redirect may have blanked it.
		/// </summary>
		public byte[] loadResource(EResourceDataType type, EResourceSource source, String name) {
			if (string.IsNullOrWhiteSpace(name))
				return null;

			foreach (IResourceInterceptor interceptor in ResourceInterceptors) {
				if (interceptor.InterceptPreLoadResource(type, name, source, out String newResource, out EResourceSource newSource)) {
					if (singleLog.IsDebugEnabled) singleLog.Debug($@"Resource {name} of type {type} and Source {source} was redirected to {newResource}/{newSource} by Interceptor {interceptor.Name}.");
					name = newResource;
					source = newSource;
					break;
				}
			}
			
			if (string.IsNullOrWhiteSpace(name))
				return null;

			// The subclass store is tried first. After that, the first provider that reports the
			// resource and returns non-null data supplies it.
			byte[] rr = loadResourceInternal(type, source, name);
			if (rr == null) {
				rr = ResourceProviders.Where(c => c.existsResource(type, name))
					.Select(c => c.loadResource(type, name))
					.FirstOrDefault(c => c != null);
			}

			// The first post-load interceptor that claims the result returns its value as final,
			// even null, and the remaining interceptors are skipped.
			foreach(IResourceInterceptor interceptor in ResourceInterceptors) {
				if(interceptor.InterceptLoadResource(type, name, rr, out byte[] nrr)) {
					if(nrr == null && singleLog.IsDebugEnabled) singleLog.Debug($@"Resource {name} of type {type} and source {source} could not be loaded. Interceptor {interceptor.Name} returned null!");
					return nrr;
				}
			}

			if(rr == null && singleLog.IsDebugEnabled) singleLog.Debug($@"Resource {name} of type {type} and source {source} could not be loaded!");
			return rr;
		}

		protected virtual byte[] loadResourceInternal(EResourceDataType type, EResourceSource source, String name) {
			return null;
		}

		public LumosResource loadResource(EResourceAccess access, EResourceType type, LumosResourceMetadata name) {
			return loadResource(access, type, ELoadFlags.NONE, name);
		}

		public abstract LumosResource loadResource(EResourceAccess access, EResourceType type, ELoadFlags flags, LumosResourceMetadata name);

		/// <summary>
		/// Listeners are notified only after the subclass save returns. An OutOfMemoryException
		/// yields null, while any other exception propagates before listeners are told.
		/// </summary>
		public String saveResource(EResourceType type, LumosResource data) {
			if(data == null)
				throw new ArgumentNullException(@"data");
			if(StorageEnabled) {
				try {
					String rr = saveResourceInternal(type, data);
					foreach(IResourceListener listener in ResourceListeners) {
						listener.resourceChanged(type, data);
					}
					return rr;
				} catch(OutOfMemoryException) {
					log.Warn(@"Unable to save Resource {0} due to OutOfMemoryException", data.Name);
					return null;
				}
			} else {
				log.Warn(@"Storage is not enabled. Not Saving {0}.", data);
				return null;
			}
		}

		protected abstract String saveResourceInternal(EResourceType type, LumosResource data);

		/// <summary>
		/// Unlike the LumosResource overload, this save notifies no listeners and reports success
		/// only through the subclass return value.
		/// </summary>
		public bool saveResource(EResourceDataType type, String name, byte[] data) {
			if(string.IsNullOrWhiteSpace(name))
				throw new ArgumentException(@"name");
			if(data == null)
				throw new ArgumentNullException(@"data");
			if(StorageEnabled) {
				bool rr = saveResourceInternal(type, name, data);
				return rr;
			} else {
				log.Warn(@"Storage is not enabled. Not Saving {0}.", data);
				return false;
			}
		}

		/// <summary>
		/// The user-resource operations throw unless a subclass overrides them.
		/// </summary>
		public virtual bool existsUserResource(string sessionName, LumosResourceMetadata name) {
			throw new NotSupportedException();
		}

		public virtual LumosResource loadUserResource(EResourceAccess access, string sessionName, LumosResourceMetadata name) {
			throw new NotSupportedException();
		}

		public virtual void saveUserResource(string sessionName, LumosResource data) {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Only types related to IConflictHandler are passed to scanNewType.
		/// </summary>
		Type[] IAssemblyListener.ListeningTypes => new[] { typeof(IConflictHandler) };

		/// <summary>
		/// Concrete classes with a public parameterless constructor are instantiated and appended
		/// without a duplicate check, so discovery order becomes the order used by handleConflict.
		/// A failed construction is logged and skipped.
		/// </summary>
		void IAssemblyListener.scanNewType(Type t, EAssemblyType type) {
			if(t.IsClass && !t.IsAbstract
				&& t.implementsInterface(typeof(IConflictHandler))
				&& t.hasEmptyPublicConstructor(false)) {

				try {
					IConflictHandler ch = (IConflictHandler)Activator.CreateInstance(t);
					lock(conflictHandlers) {
						conflictHandlers.Add(ch);
					}
					log.Debug(@"Successfull registered IConflictHandler: {0}", t.Name);
				} catch {
					log.Error(@"Error while initializing the ConflictHandler: {0}", t);
				}
			}
		}

		/// <summary>
		/// Removing a type does not unregister handlers that were already created from it.
		/// </summary>
		void IAssemblyListener.typeRemoved(Type t, EAssemblyType type) {
		}

		/// <summary>
		/// Carries the arguments for one registerResourceBundle call. KnownResources stays null
		/// when the three-argument constructor is used, and suffixes may be an empty array through
		/// params.
		/// </summary>
		protected class ResourceBundleBag {
			public readonly String ResourceBundle;
			public readonly String[] Suffixes;
			public readonly Assembly Assembly;
			public readonly IDictionary<string, EResourceDataType> KnownResources;

			public ResourceBundleBag(string resourceBundle, Assembly assembly, params string[] suffixes) {
				if(String.IsNullOrEmpty(resourceBundle))
					throw new ArgumentException("ResourceBundle can't be null or empty!", nameof(resourceBundle));
				if(assembly == null)
					throw new ArgumentNullException("assembly", "Assembly can't be null");
				ResourceBundle = resourceBundle;
				Suffixes = suffixes;
				Assembly = assembly;
			}

			public ResourceBundleBag(string resourceBundle, Assembly assembly, string[] suffixes, IDictionary<string, EResourceDataType> knownResources) : this(resourceBundle, assembly, suffixes) {
				KnownResources = knownResources;
			}

			public override string ToString() {
				return "RBB: " + ResourceBundle;
			}
		}

		/// <summary>
		/// Lets the texture manager fetch bytes by key, trying ICON, PICTURE and SYMBOL in that
		/// order. The first type that exists is loaded, and null is returned when none matches.
		/// Each step goes through the interceptor-aware existsResource and loadResource.
		/// </summary>
		private byte[] ResourceCallback(string key) {
			if(existsResource(EResourceDataType.ICON, key))
				return loadResource(EResourceDataType.ICON, key);
			if(existsResource(EResourceDataType.PICTURE, key))
				return loadResource(EResourceDataType.PICTURE, key);
			if(existsResource(EResourceDataType.SYMBOL, key))
				return loadResource(EResourceDataType.SYMBOL, key);
			return null;
		}

	}

}
