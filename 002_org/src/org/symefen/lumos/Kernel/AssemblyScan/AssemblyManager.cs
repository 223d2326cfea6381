/*
 * A single instance keeps the registered assemblies, keyed by full name, together with the
 * listeners, both guarded by one lock on the dictionary. Starting registers the base assemblies,
 * then the plugin DLLs, then runs the base start-up. Each change copies the affected entries under
 * the lock and calls the listeners after releasing it, so listener callbacks run without the lock
 * held. Stopping clears both collections after the base shutdown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using DMXLIB;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.Run;

namespace org.symefen.lumos.Kernel.AssemblyScan {
    /// <summary>
    /// The kernel's assembly manager, found and started by the run manager: registers the
    /// program's own assemblies as BASE and every assembly in the Plugins folder beside Kernel.exe
    /// as PLUGIN, and tells each listener about the types of those assemblies that implement one of
    /// its ListeningTypes, also about those registered before the listener came.
    /// </summary>
    public class AssemblyManager : AbstractManagerAndService, IAssemblyManager, IManager {
        public static readonly string PLUGIN_FOLDER = "Plugins";

        /// <summary>
        /// Created once with the class; the private constructor leaves getInstance as the only
        /// access.
        /// </summary>
        private static readonly AssemblyManager instance = new AssemblyManager();

        public static AssemblyManager getInstance() {
            return instance;
        }

        /// <summary>
        /// Also the lock object for listeners; an assembly whose full name is already present
        /// counts as registered, even if it was loaded again.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<Assembly, EAssemblyType>> assemblies =
            new Dictionary<string, KeyValuePair<Assembly, EAssemblyType>>();

        private readonly List<IAssemblyListener> listeners = new List<IAssemblyListener>();

        private AssemblyManager() {
        }

        public ReadOnlyCollection<Type> ManagerDependencies => new ReadOnlyCollection<Type>(new Type[0]);

        public void initialize() => initializeManager();
        public void shutdown() => shutdownManager();

        /// <summary>
        /// The Plugins folder is looked for beside the kernel's own assembly.
        /// </summary>
        public static string PluginPath {
            get {
                // When the kernel assembly has no file location this is null, and
                // initializeManager then loads no plugins.
                string location = typeof(AssemblyManager).Assembly.GetFileLocation();
                return location == null ? null : Path.Combine(Path.GetDirectoryName(location), PLUGIN_FOLDER);
            }
        }

        protected override void initializeManager() {
            registerAssembly(typeof(AssemblyManager).Assembly, EAssemblyType.BASE);
            registerAssembly(typeof(IDMXInterface).Assembly, EAssemblyType.BASE);

            string path = PluginPath;
            if (path != null && Directory.Exists(path)) {
                // Sorting by path makes the load order independent of the order the directory
                // listing returns.
                foreach (string file in Directory.GetFiles(path, "*.dll").OrderBy(c => c)) {
                    try {
                        Assembly a = Assembly.LoadFrom(file);
                        // False means an assembly with the same full name was registered already,
                        // so nothing is logged.
                        if (registerAssembly(a, EAssemblyType.PLUGIN))
                            log.Info("Loaded plugin assembly {0}", Path.GetFileName(file));
                    } catch (Exception e) {
                        // A file that fails to load is logged and skipped; the remaining files
                        // still load.
                        log.Error("Unable to load plugin assembly {0}: {1}", e, file, e.Message);
                    }
                }
            } else
                log.Debug("No plugin folder {0}", path);

            // Runs only after the base and plugin assemblies are registered.
            base.initializeManager();
        }

        /// <summary>
        /// Forgets the assemblies and the listeners; both register again at the next start.
        /// </summary>
        protected override void shutdownManager() {
            base.shutdownManager();
            lock (assemblies) {
                assemblies.Clear();
                listeners.Clear();
            }
        }

        public void registerAssemblyListener(IAssemblyListener listener) {
            if (listener == null) throw new ArgumentNullException(nameof(listener));
            List<KeyValuePair<Assembly, EAssemblyType>> known;
            lock (assemblies) {
                // A listener already present is neither added nor informed a second time.
                if (listeners.Contains(listener)) return;
                listeners.Add(listener);
                // Copying the assemblies in the same lock as adding the listener means each
                // assembly reaches the listener exactly once, either from this copy or from a
                // later registerAssembly.
                known = assemblies.Values.ToList();
            }
            foreach (var a in known)
                inform(listener, a.Key, a.Value, true);
        }

        /// <summary>
        /// False when the assembly is registered already.
        /// </summary>
        public bool registerAssembly(Assembly a, EAssemblyType type) {
            if (a == null) throw new ArgumentNullException(nameof(a));
            List<IAssemblyListener> current;
            lock (assemblies) {
                // A duplicate leaves the first entry and its type in place and informs no
                // listener.
                if (assemblies.ContainsKey(a.FullName)) return false;
                assemblies[a.FullName] = new KeyValuePair<Assembly, EAssemblyType>(a, type);
                current = listeners.ToList();
            }
            log.Debug("Registered assembly {0} as {1}", a.GetName().Name, type);
            foreach (IAssemblyListener l in current)
                inform(l, a, type, true);
            return true;
        }

        public void deregisterAssembly(Assembly a) {
            KeyValuePair<Assembly, EAssemblyType> entry;
            List<IAssemblyListener> current;
            lock (assemblies) {
                // A null or unknown assembly is ignored.
                if (a == null || !assemblies.TryGetValue(a.FullName, out entry)) return;
                assemblies.Remove(a.FullName);
                current = listeners.ToList();
            }
            foreach (IAssemblyListener l in current)
                inform(l, a, entry.Value, false);
        }

        public Assembly getAssembly(string fullName) {
            KeyValuePair<Assembly, EAssemblyType> entry;
            lock (assemblies) {
                // A null name gives null instead of the exception Dictionary throws for a null
                // key.
                return fullName != null && assemblies.TryGetValue(fullName, out entry) ? entry.Key : null;
            }
        }

        public byte[] getAssemblyBytes(string fullName) {
            Assembly a = getAssembly(fullName);
            string location = a?.GetFileLocation();
            // Null when the name is unknown, the assembly has no file location or the file is
            // gone.
            return location != null && File.Exists(location) ? File.ReadAllBytes(location) : null;
        }

        private void inform(IAssemblyListener listener, Assembly a, EAssemblyType type, bool added) {
            // A listener with null ListeningTypes receives no types.
            Type[] listening = listener.ListeningTypes ?? new Type[0];
            Type[] types;
            try {
                types = a.GetTypes();
            } catch (ReflectionTypeLoadException e) {
                log.Warn("Not all types of assembly {0} could be loaded", e, a.GetName().Name);
                // On a partial load failure, the types in the exception that did load are still
                // reported.
                types = e.Types.NotNull().ToArray();
            }
            // A type is reported when inherritsType matches it against a listening type, but never
            // the listening type itself.
            foreach (Type t in types.Where(t => listening.Any(l => l != t && t.inherritsType(l)))) {
                try {
                    if (added) listener.scanNewType(t, type);
                    else listener.typeRemoved(t, type);
                } catch (Exception e) {
                    // A throwing listener is logged and does not stop the remaining types or
                    // listeners.
                    log.Error("Listener {0} failed on type {1}: {2}", e, listener.GetType().Name, t, e.Message);
                }
            }
        }
    }
}
