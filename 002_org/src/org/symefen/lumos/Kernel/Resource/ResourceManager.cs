/*
 * Maps the kernel's resource requests onto files through FileAccessUtil, with
 * FileDatasourceConstants turning a resource type and name into relative paths. Managed resources
 * (EResourceType) have a single relative path and are either raw bytes or managed trees converted
 * by Xml2ManagedTreeConverter. Data resources (EResourceDataType) have a list of candidate paths:
 * reads use the first that exists, and writes use the first listed. One instance lives per kernel
 * run, and shutdown releases it for the next getInstance call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using org.symefen.lumos.Kernel.AssemblyScan;
using org.symefen.lumos.Kernel.Run;
using static LumosLIB.Tools.I18n.Translatable;

namespace org.symefen.lumos.Kernel.Resource {
	/// <summary>
	/// The kernel's resource manager, found and started by the run manager. Resources are files in
	/// the kernel's profile folder (see <see cref="FileAccessUtil.getAppProfilePath"/>, folder "Kernel");
	/// the program folder is read when the profile folder has no copy.
	/// </summary>
	public class ResourceManager : AbstractResourceManager, IManager {
		/// <summary>
		/// Guards creation and release of the shared instance so getInstance and shutdown don't
		/// race.
		/// </summary>
		private static readonly object instanceLock = new object();
		private static ResourceManager instance;

		/// <summary>
		/// The manager of the current kernel run; after a shutdown the next call gives a new one,
		/// as the base registers its serializers, listeners and interceptors once per instance.
		/// </summary>
		public static ResourceManager getInstance() {
			lock (instanceLock)
				return instance ?? (instance = new ResourceManager());
		}

		private readonly Xml2ManagedTreeConverter converter;
		private readonly FileAccessUtil fileAccess;
		private readonly ResourceExtensionFilter filter = ResourceExtensionFilter.CreateDefault();

		private ResourceManager() {
			converter = new Xml2ManagedTreeConverter(this);
			// The startup path is handed over as a delegate, so its value is read when
			// FileAccessUtil calls it rather than now.
			fileAccess = new FileAccessUtil(FileDatasourceConstants.LUMOS_PROFILE_PATH_KERNEL, converter, () => StartupPath);
		}

		public ReadOnlyCollection<Type> ManagerDependencies => new ReadOnlyCollection<Type>(new Type[0]);

		public void initialize() {
			initializeManager();
			// Conflict handlers come from the assemblies the assembly manager registers.
			AssemblyManager.getInstance().registerAssemblyListener(this);
			log.Info("Profile folder: {0}", fileAccess.getAppProfilePath());
		}

		public void shutdown() {
			shutdownManager();
			// Only clears the field when it still points here, so a manager created after this one
			// is not dropped.
			lock (instanceLock)
				if (instance == this) instance = null;
		}

		protected override string StartupPath => AbstractRunManager<IManager, IService>.StartupPath;

		protected override IEnumerable<ResourceBundleBag> ResourceBundles => null;

		/// <summary>
		/// 65,536 bytes per block.
		/// </summary>
		public override int FileHandleBlocksize => 64 * 1024;

		public override string getTempResourceFilepath() {
			string path = Path.Combine(fileAccess.getAppProfilePath(), FileDatasourceConstants.getRelativePath(EResourceType.TEMP, getTempResourceFilename()));
			// The temp folder is created here so the caller can write to the returned path at
			// once.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			return path;
		}

		#region managed resources (EResourceType)

		public override bool existsResource(EResourceType type, LumosResourceMetadata name) {
			string rel = FileDatasourceConstants.getRelativePath(type, name.Name);
			// A type with no relative path counts as absent rather than failing.
			return rel != null && fileAccess.existsResourceInFile(rel);
		}

		public override ReadOnlyCollection<LumosResourceMetadata> allResources(EResourceType type) {
			string folder = FileDatasourceConstants.getRelativePath(type, string.Empty);
			return fileAccess.allResourcesInStorage(folder)
				.Select(c => new LumosResourceMetadata(c.Name, fileAccess.IsManagedTree(Path.Combine(folder, c.Name)) ? ELumosResourceType.MANAGED_TREE : ELumosResourceType.RAW) {
					ChangeDate = c.ChangeDate,
					FileSize = c.FileSize
				})
				.ToList().AsReadOnly();
		}

		/// <summary>
		/// A managed tree that can't be read gives a resource without data, holding the IOErrors.
		/// </summary>
		public override LumosResource loadResource(EResourceAccess access, EResourceType type, ELoadFlags flags, LumosResourceMetadata name) {
			string rel = FileDatasourceConstants.getRelativePath(type, name.Name);
			if (rel == null || !fileAccess.existsResourceInFile(rel))
				return null;
			byte[] data = fileAccess.loadResourceFromFile(rel, access);
			if (data == null)
				return null;
			// Raw or not is decided by the metadata the caller passes, not by the file's content.
			if (name.Type == ELumosResourceType.RAW)
				return new LumosResource(name.Name, data);

			ManagedTreeItem tree = null;
			IEnumerable<IOError> errors;
			try {
				tree = converter.GenerateManagedTree(data, flags, out errors);
			} catch (Exception e) {
				// Conversion failures become one ERROR entry; tree stays null, so the caller still
				// gets a resource carrying the error.
				errors = new[] { new IOError(EErrorType.ERROR, _("Unable to read Resource {0}: {1}", name.Name, e.Message), ManagerName, e) };
			}
			LumosResource res = new LumosResource(name.Name, tree);
			foreach (IOError error in errors)
				res.PushIOError(error);
			return res;
		}

		protected override string saveResourceInternal(EResourceType type, LumosResource data) {
			string rel = FileDatasourceConstants.getRelativePath(type, data.Name);
			if (rel == null)
				return null;
			if (data.Type == ELumosResourceType.RAW)
				return fileAccess.saveResourceToFile(rel, data.RawData ?? new byte[0]);
			using (MemoryStream ms = data.ManagedData == null ? new MemoryStream() : converter.GenerateData(data.ManagedData))
				return fileAccess.saveResourceToFile(rel, ms);
		}

		protected override IFileHandle openReadFileHandle(EResourceType type, LumosResourceMetadata name) {
			// Reads may come from whichever file getUsedFilenameForRead picks, while writes below
			// always go to the profile path.
			return new FileHandle(type, name, fileAccess.getUsedFilenameForRead(FileDatasourceConstants.getRelativePath(type, name.Name)), EResourceAccess.READ);
		}

		protected override IFileHandle openWriteFileHandle(EResourceType type, LumosResourceMetadata name) {
			string rel = FileDatasourceConstants.getRelativePath(type, name.Name);
			return rel == null ? null : new FileHandle(type, name, Path.Combine(fileAccess.getAppProfilePath(), rel), EResourceAccess.WRITE);
		}

		#endregion

		#region data resources (EResourceDataType)

		protected override bool existsResourceInternal(EResourceDataType type, string name) {
			return FileDatasourceConstants.getRelativePath(type, name).Any(fileAccess.existsResourceInFile);
		}

		protected override byte[] loadResourceInternal(EResourceDataType type, EResourceSource source, string name) {
			// Candidates are tried in order; the first existing one is loaded.
			string rel = FileDatasourceConstants.getRelativePath(type, name).FirstOrDefault(fileAccess.existsResourceInFile);
			return rel == null ? null : fileAccess.loadResourceFromFile(rel, EResourceAccess.READ);
		}

		protected override IEnumerable<LumosDataMetadata> allResourcesInternal(EResourceDataType type) {
			return filter.Filter(FileDatasourceConstants.getRelativePath(type, string.Empty).SelectMany(fileAccess.allResourcesInStorage), type, c => c.Name);
		}

		/// <summary>
		/// Data resources are written to the user folder of their type in the profile folder.
		/// </summary>
		protected override bool saveResourceInternal(EResourceDataType type, string name, byte[] data) {
			string rel = FileDatasourceConstants.getRelativePath(type, name).FirstOrDefault();
			// Success means saveResourceToFile returned a non-null result.
			return rel != null && fileAccess.saveResourceToFile(rel, data) != null;
		}

		/// <summary>
		/// Deletes the profile copies; the program folder is left as it is.
		/// </summary>
		public override bool deleteResourceReference(EResourceDataType type, string name) {
			bool deleted = false;
			foreach (string rel in FileDatasourceConstants.getRelativePath(type, name)) {
				// Each candidate with an existing profile file gets empty content written through
				// fileAccess; the result is true if at least one write succeeded.
				if (File.Exists(Path.Combine(fileAccess.getAppProfilePath(), rel)) && fileAccess.saveResourceToFile(rel, new byte[0]) != null)
					deleted = true;
			}
			return deleted;
		}

		#endregion
	}
}
