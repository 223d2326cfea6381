/*
 * Resolves relative resource paths against two roots: a per-user profile folder under the
 * application-data folder (or an environment-variable override) and a startup folder obtained from
 * a delegate. Reads prefer the profile copy unless a per-path priority picks the startup copy by
 * size or write time, and listings merge both roots with profile entries first and repeated file
 * names dropped. Writes go to the profile folder, or to the startup folder when asked and
 * available, and empty data deletes the target. getAppProfilePath creates the profile directory
 * whenever it is missing, so the other members can rely on it.
 */
using LumosLIB.Kernel.Log;
using LumosLIB.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace org.symefen.lumos.Kernel.Resource {
	public class FileAccessUtil {
		private static readonly ILumosLog log = LumosLogger.getInstance<FileAccessUtil>();
		/// <summary>
		/// Used only for the debug summaries written by allResourcesInStorage.
		/// </summary>
		private static readonly ILumosLog singleLog = new SingleLogDecorator(log) { ReLogCount = uint.MaxValue };

		#region Fields
		private readonly String _profilePathFolder;
		private readonly Xml2ManagedTreeConverter _converter;
		private readonly Func<String> _startupPathFetcher;
		/// <summary>
		/// Keyed by the exact string passed to setReadPriority, with the default ordinal comparer,
		/// so "a/b.xml" and "a\\b.xml" are different keys; paths without an entry read as
		/// PROFILE_FOR_LOCAL.
		/// </summary>
		private readonly Dictionary<String, EReadFilePriority> _readPriority = new Dictionary<string, EReadFilePriority>();
		#endregion

		/// <summary>
		/// All three arguments are required, and an empty profilePathFolder is rejected as well as
		/// null.
		/// </summary>
		public FileAccessUtil(String profilePathFolder, Xml2ManagedTreeConverter converter, Func<String> startupPathFetcher) {
			if (String.IsNullOrEmpty(profilePathFolder))
				throw new ArgumentNullException("profilePathFolder");
			if (converter == null)
				throw new ArgumentNullException("converter");
			if (startupPathFetcher == null)
				throw new ArgumentNullException("starupPathFetcher");

			_profilePathFolder = profilePathFolder;
			_converter = converter;
			_startupPathFetcher = startupPathFetcher;
		} // ctor

		private String StartupPath {
			get {
				// The delegate runs on every access and may yield null or empty, which every
				// caller checks before combining paths.
				return _startupPathFetcher();
			}
		}

		/// <summary>
		/// Sets how the reader should proceed when trying to find a given relative path and that path exists in the startup-path as well as within the 'Profile' path (i.e. inside appdata).
		/// </summary>
		public void setReadPriority(String relativePath, EReadFilePriority prio) {
			// A later call for the same path replaces the earlier priority.
			_readPriority[relativePath] = prio;
		} // setReadPriority

		/// <summary>
		/// Returns the path inside the appdata folder of the user which is used to save profile-specific information.
		/// </summary>
		public virtual String getAppProfilePath() {
			String appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			appData = Path.Combine(appData, FileDatasourceConstants.LUMOS_PROFILE_PATH_BASE);

			// The default base path is used unless the environment variable points to an existing directory
			String overridePath = FileDatasourceConstants.getProfilePathByEnvVariable();
			// The override is ignored when it names a directory that does not exist, and
			// profilePathFolder is appended in both cases, e.g. override D:\P with folder "x"
			// gives D:\P\x.
			if (!String.IsNullOrWhiteSpace(overridePath) && Directory.Exists(overridePath)) {
				appData = overridePath;
			}

			String returnPath = Path.Combine(appData, _profilePathFolder);
			// Always ensure that the directory exists.
			if (!Directory.Exists(returnPath))
				Directory.CreateDirectory(returnPath);

			return returnPath;
		} // getAppProfilePath

		public virtual bool IsManagedTree(String relativePath) {
			// Anything without an .xml extension is rejected before any file is read.
			if (!Path.GetExtension(relativePath).EqualsIgnoreCase(".xml", true)) {
				return false;
			}

			// May be null when the read fails, since loadResourceFromFile returns null on error.
			var data = IsManagedTreeLoadResourceHook(relativePath);
			try {
				return _converter.IsManagedTree(data);
			} catch (XmlException ex) {
				log.Debug("Error when Checking ManagedTree: {0}", ex, relativePath);
			}

			return false;
		}

		/// <summary>
		/// Für Tests...
		/// </summary>
		protected virtual byte[] IsManagedTreeLoadResourceHook(string relativePath) {
			return this.loadResourceFromFile(relativePath, EResourceAccess.READ);
		}

		/// <summary>
		/// Lazy iterator: nothing is read until enumeration. The duplicate key is the bare file
		/// name, so "a\\x.png" and "b\\x.png" collide and only the first found is returned; a
		/// startup entry is also dropped when the profile already yielded that name.
		/// </summary>
		public virtual IEnumerable<LumosDataMetadata> allResourcesInStorage(String relativePath) {
			String profilePath = this.getAppProfilePath();
			String fullPath = Path.Combine(profilePath, relativePath);
			HashSet<string> returned = new HashSet<string>();
			int cnt = 0, ignored = 0;
			foreach (var inProfile in GetFilesInPath(fullPath)) {
				String key = Path.GetFileName(inProfile.Name);
				if (returned.Contains(key)) {
					++ignored;
					continue; // !
				}				

				returned.Add(key);
				// Marks items coming from the profile so callers can tell them from startup-folder
				// items.
				inProfile.IsUserProfileFile = true;
				++cnt;
				yield return inProfile;
			} // for each

			if (singleLog.IsDebugEnabled) {
				singleLog.Debug(String.Format("Found {0} files in Profile path {1}.{2}", cnt, fullPath, ignored > 0 ? $" Ignored {ignored} as the filename is not unique." : string.Empty));
			}

			if (!string.IsNullOrEmpty(StartupPath)) {

				fullPath = Path.Combine(StartupPath, relativePath);
				// Counters restart so the second summary reports the startup folder alone.
				ignored = cnt = 0;
				foreach (var local in GetFilesInPath(fullPath)) {
					String key = Path.GetFileName(local.Name);
					if (returned.Contains(key)) {
						// Bereits im appdata-Profile-Pfad erkannt - Igorieren.
						++ignored;
						continue; // !
					}

					returned.Add(key);
					++cnt;
					yield return local;
				} // for each

				if (singleLog.IsDebugEnabled) {
					singleLog.Debug(String.Format("Found {0} files in Startup path {1}.{2}", cnt, fullPath, ignored > 0 ? $" Ignored {ignored} as they are already in Profile path or filename is not unique." : string.Empty));
				}
			} else
				log.Debug("Unable to fetch files in Startup Folder as Startup path is empty.");
		} // allResourcesInStorage

		/// <summary>
		/// Yields top-level files keyed by name, then files one level down keyed "sub\\file";
		/// deeper levels are not scanned and subdirectories whose name ends in ".off" (e.g.
		/// "old.off") are skipped.
		/// </summary>
		private IEnumerable<LumosDataMetadata> GetFilesInPath(string fullPath) {
			if (string.IsNullOrEmpty(fullPath))
				yield break;

			if (Directory.Exists(fullPath)) {
				foreach (var file in Directory.GetFiles(fullPath)) {
					FileInfo f = new FileInfo(file);
					String key = Path.GetFileName(file);
					yield return new LumosDataMetadata(key, f.LastWriteTime, f.Length);
				}
			}

			if (Directory.Exists(fullPath)) {
				foreach (var subdirectoryPath in Directory.GetDirectories(fullPath)) {
					var subdirectoryName = Path.GetFileName(subdirectoryPath);
					if(".off".EqualsIgnoreCase(Path.GetExtension(subdirectoryName), true)) {
						continue; // !
					}

					foreach (var file in Directory.GetFiles(subdirectoryPath)) {
						FileInfo f = new FileInfo(file);
						String key = Path.Combine(subdirectoryName, Path.GetFileName(file));
						yield return new LumosDataMetadata(key, f.LastWriteTime, f.Length);
					}
				}
			}
		}

		public virtual bool existsResourceInFile(String relativePath) {
			String profilePath = this.getAppProfilePath();
			String filePath = Path.Combine(profilePath, relativePath);
			// Profile first, then startup folder; the read priority is not consulted here.
			if (!File.Exists(filePath)) {
				if (!string.IsNullOrEmpty(StartupPath)) {
					filePath = Path.Combine(StartupPath, relativePath);
					return File.Exists(filePath);
				} else
					return false;
			}

			return true;
		}

		/// <summary>
		/// Für Tests.
		/// </summary>
		public String getUsedFilenameForRead(String relativePath) {
			// With no startup path the profile path is returned even if the file is missing there;
			// with the profile copy missing the startup path is returned without checking it
			// exists.
			String profilePath = this.getAppProfilePath();
			String filePath = Path.Combine(profilePath, relativePath);

			if (!string.IsNullOrEmpty(StartupPath)) {
				String altPath = Path.Combine(StartupPath, relativePath);
				if (!File.Exists(filePath)) {
					filePath = altPath;
				} else if (File.Exists(altPath)) {
					var info = new FileInfo(filePath);
					var altInfo = new FileInfo(altPath);
					// Both copies exist. Ties keep the profile copy because the comparisons are
					// strict, e.g. equal lengths under USE_LARGEST return the profile path.
					switch (_readPriority.TryGetWithDefault(relativePath,
						   EReadFilePriority.PROFILE_FOR_LOCAL)) {
						case EReadFilePriority.PROFILE_FOR_LOCAL:
							break;
						case EReadFilePriority.USE_LARGEST:
							if (altInfo.Length > info.Length)
								filePath = altPath;
							break;
						case EReadFilePriority.USE_LATEST:
							if (altInfo.LastWriteTimeUtc > info.LastWriteTimeUtc)
								filePath = altPath;
							break;
					} // switch

				}
			}

			return filePath;
		}

		public byte[] loadResourceFromFile(String relativePath, EResourceAccess access) {
			String filePath = getUsedFilenameForRead(relativePath);
			try {
				// Missing or unreadable files are logged and yield null instead of throwing.
				return File.ReadAllBytes(filePath);
			} catch (Exception ex) {
				log.Warn("Unable to Read File {0}: {1}", ex, filePath, ex.Message);
				return null;
			}
		}

		/// <summary>
		/// A null array becomes a null stream, which the overload below rejects with
		/// ArgumentNullException.
		/// </summary>
		public String saveResourceToFile(String relativePath, byte[] data, bool useLocalPath = false) => saveResourceToFile(relativePath, data?.ToMS(), useLocalPath);

		public virtual String saveResourceToFile(String relativePath, Stream data, bool useLocalPath = false) {
			if (data == null)
				throw new ArgumentNullException("data");
			if (relativePath == null)
				throw new ArgumentNullException("relativePath");

			// useLocalPath falls back to the profile folder when no startup path is available.
			String filePath = useLocalPath && !string.IsNullOrEmpty(StartupPath) ? Path.Combine(StartupPath, relativePath) : Path.Combine(this.getAppProfilePath(), relativePath);
			// Zero-length data means delete; if no file exists nothing happens and the path is
			// still returned.
			if (data.Length > 0) {
				try {
					// Make sure the Directory exists... User might have deleted a directory.
					String relativeDirectory = Path.GetDirectoryName(filePath);
					if (!Directory.Exists(relativeDirectory))
						Directory.CreateDirectory(relativeDirectory);

					// File.Create truncates any existing file before the copy.
					using (FileStream fs = File.Create(filePath)) {
						data.CopyStream(fs);
					}
					log.Debug("Wrote {0} bytes to {1}", data.Length, filePath);
				} catch (Exception ex) {
					log.Warn("Unable to Read File {0}: {1}", ex, filePath, ex.Message);
					// Null signals failure to the caller; the path is returned only on success.
					return null;
				}
			} else if (File.Exists(filePath)) {
				try {
					File.Delete(filePath);
					log.Debug("Deleted {0}", filePath);
				} catch (Exception ex) {
					log.Warn("Unable to Delete File {0}: {1}", ex, filePath, ex.Message);
					return null;
				}
			}

			return filePath;
		}
	} // class FileAccessUtil
} // ns
