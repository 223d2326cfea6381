/*
 * Discovers, orders, starts and stops two tiers of components: managers first, then services.
 * Implementations are found by reflecting over the entry, calling and executing assemblies,
 * obtained through a public static getInstance method, and inserted into a dependency tree; any
 * item whose dependencies are not in the tree yet waits in a list that is retried after every
 * successful insert. If items are still left over, a cycle search decides between
 * DeadlockException and MissingDependencyException. Managers are initialized top-down, then
 * services are started the same way, RunLevel becomes RUNNING, queued plugin types are added and
 * started, and each item is told startup finished. Shutdown walks bottom-up, services before
 * managers.
 */
using log4net;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.AssemblyScan;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Run
{
    /// <summary>
    /// TManager and TService are the types searched for in assemblies; collect also requires at
    /// runtime that they are interface types, which the constraints alone do not ensure.
    /// </summary>
    public abstract class AbstractRunManager<TManager, TService> : AbstractManagerAndService, IAssemblyListener
        where TManager : IManager
        where TService : IService
    {
        #region public (event) events

        /// <summary>
        /// Raised by the On* methods below; each event carries the item and the current item count
        /// of its tree.
        /// </summary>
        public event EventHandler<RunEventArgs<TManager>> ManagerStarting;
        public event EventHandler<RunEventArgs<TManager>> ManagerStarted;

        public event EventHandler<RunEventArgs<TService>> ServiceStarting;
        public event EventHandler<RunEventArgs<TService>> ServiceStarted;
        
        public event EventHandler<RunEventArgs<TManager>> ManagerStopping;
        public event EventHandler<RunEventArgs<TManager>> ManagerStopped;

        public event EventHandler<RunEventArgs<TService>> ServiceStopping;
        public event EventHandler<RunEventArgs<TService>> ServiceStopped;
        #endregion

        /// <summary>
        /// Root of the manager dependency tree: it stays null until addManager meets a manager with
        /// no dependencies, and it also serves as the lock object for every manager traversal.
        /// </summary>
        private DependencyNode<TManager> managerRoot;
        private DependencyNode<TService> serviceRoot;

        public abstract LumosSystemInfo SystemInfo { get; }

        /// <summary>
        /// Filled only by scanNewType for plugin assemblies and drained by startManager after
        /// RUNNING; items that are added are removed, so whatever remains afterwards is what could
        /// not be placed.
        /// </summary>
        private List<TManager> _pluginManagers = new List<TManager>();
        private List<TService> _pluginServices = new List<TService>();

        #region startup params

        /// <summary>
        /// Static, so one stored startup path is shared by every instance.
        /// </summary>
        private static readonly WriteOnce<string> startupPath = new WriteOnce<string>("StartupPath", true, null);
        private WriteOnce<DateTime?> buildDate = new WriteOnce<DateTime?>("BuildDate", false, null);
        private readonly WriteOnce<bool> _noNetwork = new WriteOnce<bool>("NoNetwork", false, false);
        private readonly WriteOnce<bool> _isDebug = new WriteOnce<bool>("Debug", false, false);

        /// <summary>
        /// Returns the stored value once one is set; otherwise it derives the entry assembly's
        /// directory on each read without storing it, and returns null if there is no entry
        /// assembly, no file location, or any exception.
        /// </summary>
        public static string StartupPath
        {
            get
            {
                if (startupPath.HasValue) return startupPath.Value;

                try
                {
                    Assembly entryAssembly = Assembly.GetEntryAssembly();
                    string path = entryAssembly == null ? null : ReflectionTools.GetFileLocation(entryAssembly);
                    if (path == null) return null;
                    path = System.IO.Path.GetDirectoryName(path);
                    return path;
                }
                catch (Exception)
                {
                    return null;
                }
            }
            set
            {
                // Expects a file path and keeps only its directory: "app/bin/lumos.exe" stores
                // "app/bin"; passing a directory path without a trailing separator would store its
                // parent.
                string dir = System.IO.Path.GetDirectoryName(value);
                startupPath.Value = dir;
            }
        }
        protected DateTime? BuildDate
        {
            get
            {
                // Computed on first read and cached in buildDate; when there is no entry assembly
                // the executing assembly is used instead.
                if (!buildDate.HasValue)
                {
                    Assembly asm = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                    if (asm == null) return null;
                    buildDate.Value = ReflectionTools.getAssemblyBuildTime(asm);
                }
                return buildDate.Value;
            }
        }
        /// <summary>
        /// Set only once services reach RUNNING in startManager; until then it holds
        /// default(DateTime).
        /// </summary>
        public DateTime StartupTime { get; private set; }
        public virtual bool NoNetwork
        {
            get { return _noNetwork.Value; }
            private set { _noNetwork.Value = value; }
        }
        public bool IsDebug
        {
            get { return _isDebug.Value; }
            private set { _isDebug.Value = value; }
        }

        public static readonly string START_PARAM_DEBUG = "-debug";
        public static readonly string START_PARAM_NONETWORK = "-nonetwork";
        public static readonly string START_PARAM_MINIMIZED = "-minimized";
        public static readonly string START_PARAM_HIDDEN = "-hidden";

        #endregion

        /// <summary>
        /// Local time elapsed since StartupTime; read before startup completes, it measures from
        /// default(DateTime) and is therefore huge.
        /// </summary>
        public TimeSpan Runtime
        {
            get { return DateTime.Now.Subtract(StartupTime); }
        }

        #region RunLevel

        private ERunLevel runLevel = ERunLevel.STOPPED;
        protected readonly object runLevelLocker = new object();
        public ERunLevel RunLevel
        {
            get { return runLevel; }
            // Pulse wakes one thread waiting on runLevelLocker with Monitor.Wait so it can
            // re-check the level; the getter reads without taking the lock.
            private set
            {
                lock (runLevelLocker)
                {
                    runLevel = value;
                    Monitor.Pulse(runLevelLocker);
                }
            }
        }
        #endregion

        /// <summary>
        /// Flags are exact, case-sensitive matches, so "-Debug" does not enable debug; a null or
        /// empty array leaves both flags at their defaults. The minimized and hidden constants are
        /// not read here.
        /// </summary>
        public virtual void ParseRunParameters(params string[] parameters)
        {
            if (LumosTools.Empty(parameters)) return;

            IsDebug = parameters.Contains(START_PARAM_DEBUG);
            NoNetwork = parameters.Contains(START_PARAM_NONETWORK);
        }

        /// <summary>
        /// Returns false when no service tree exists; otherwise the walk runs while holding the
        /// root as a lock so traversals do not interleave, and its result is passed back to the
        /// caller.
        /// </summary>
        public bool DoServiceTopDown(Func<TService, bool> action)
        {
            if (serviceRoot != null)
            {
                lock (serviceRoot)
                {
                    return serviceRoot.DoTopDownAction(action);
                }
            }
            else return false;
        }
        /// <summary>
        /// Bottom-up counterpart used by stopManager, while startManager uses the top-down walks.
        /// </summary>
        public bool DoServiceButtomUp(Func<TService, bool> action)
        {
            if (serviceRoot != null)
            {
                lock (serviceRoot)
                {
                    return serviceRoot.DoButtomUpAction(action);
                }
            }
            else return false;
        }

        public bool DoManagerTopDown(Func<TManager, bool> action)
        {
            if (managerRoot != null)
            {
                lock (managerRoot)
                {
                    return managerRoot.DoTopDownAction(action);
                }
            }
            else return false;
        }
        public bool DoManagerButtomUp(Func<TManager, bool> action)
        {
            if (managerRoot != null)
            {
                lock (managerRoot)
                {
                    return managerRoot.DoButtomUpAction(action);
                }
            }
            else return false;
        }

        /// <summary>
        /// Counts by enumerating the whole tree, without locking; zero while no tree exists.
        /// </summary>
        public int ManagerCount
        {
            get { return managerRoot != null ? managerRoot.Count() : 0; }
        }
        public int ServiceCount
        {
            get { return serviceRoot != null ? serviceRoot.Count() : 0; }
        }

        /// <summary>
        /// Managers are judged by IsInitialized and services by IsStarted. Services are only
        /// checked when every manager passed, so a manager failure keeps service failures out of
        /// the log. The result is false when neither tree exists, but true when only one tree
        /// exists and all of its items are ready.
        /// </summary>
        public bool AllManagersAndServicesStarted
        {
            get
            {
                bool result = true;
                if (managerRoot != null)
                {
                    lock (managerRoot)
                    {
                        List<TManager> unstarted = managerRoot.Where(c => !c.IsInitialized).ToList();
                        if (unstarted.Count > 0)
                        {
                            log.Warn("Some Managers are still uninitialized: {0}", unstarted.Select(c => c.ManagerName).Implode(", "));
                            result = false;
                        }
                    }
                }

                if (serviceRoot != null && result)
                {
                    lock (serviceRoot)
                    {
                        List<TService> unstarted = serviceRoot.Where(c => !c.IsStarted).ToList();
                        if (unstarted.Count > 0)
                        {
                            log.Warn("Some Services are still not started: {0}", unstarted.Select(c => c.ServiceName).Implode(", "));
                            result = false;
                        }
                    }
                }


                if (managerRoot == null && serviceRoot == null) result = false;

                return result;
            }
        }

        /// <summary>
        /// Order matters: all managers are placed and initialized before any service is collected,
        /// and plugins are handled only after RUNNING, so a plugin failure is logged but never
        /// makes startup return false.
        /// </summary>
        protected bool startManager()
        {
            RunLevel = ERunLevel.STARTING;
            beforeManagerInitHook();
            // At least ten pool threads per processor with a floor of 25: 2 processors give 25, 4
            // give 40.
            int minThreads = Math.Max(Environment.ProcessorCount * 10, 25);
            ThreadPool.SetMinThreads(minThreads, minThreads);

            log.Info("Initializing Managers.");
            List<TManager> unaddedManagers = new List<TManager>();
            int managerCount = 0;

            // The set removes duplicates when entry, calling and executing assembly are the same,
            // so no assembly is scanned twice.
            HashSet<Assembly> assemblies = new HashSet<Assembly>() { Assembly.GetEntryAssembly(), Assembly.GetCallingAssembly(), Assembly.GetExecutingAssembly() };
            foreach (Assembly asm in assemblies)
            {
                // One waiting list spans all assemblies, so a manager whose dependency is defined
                // in a later assembly can still be placed once that assembly is scanned.
                managerCount += collect(asm, unaddedManagers, addManager);
            }

            if (unaddedManagers.Count > 0)
            {
                // Leftovers are either part of a dependency cycle or depend on a type that was
                // never found; the cycle search tells the two apart.
                IEnumerable<TManager> deadlock = FindDeadlock(unaddedManagers, m => m.GetType(), m => m.ManagerDependencies);
                if (deadlock != null) throw new DeadlockException("There is a deadlock when initializing the Managers: " + deadlock.Select(c => c.ManagerName).Implode(", "));
                else throw new MissingDependencyException(string.Format("Error when initializing some Managers: {0}", unaddedManagers.Select(c => c.ManagerName).Implode()));
            }

            initializeManager();
            // If the initialization walk reports false, startManager returns false and RunLevel
            // stays STARTING.
            if (!DoManagerTopDown(ManagerInitAction)) return false;
            afterManagerInitHook();
            log.Info("Managers initialized: {0}", managerCount);
            beforeServiceInitHook();

            log.Info("Starting Services.");
            List<TService> unaddedServices = new List<TService>();
            int serviceCount = 0;
            // The same assembly set is scanned again, now for services.
            foreach (Assembly asm in assemblies)
            {
                serviceCount += collect(asm, unaddedServices, addService);
            }


            if (unaddedServices.Count > 0)
            {
                IEnumerable<TService> deadlock = FindDeadlock(unaddedServices, s => s.GetType(), s => s.ServiceDependencies);
                if (deadlock != null) throw new DeadlockException("There is a deadlock when initializing the Services: " + deadlock.Select(c => c.ServiceName).Implode(", "));
                else throw new MissingDependencyException(string.Format("Error when initializing some Services: {0}", unaddedServices.Select(c => c.ServiceName).Implode()));
            }

            startService();

            if (!DoServiceTopDown(ServiceInitAction)) return false;

            // Only reached after every manager and service walk succeeded; StartupTime starts the
            // Runtime clock here.
            RunLevel = ERunLevel.RUNNING;
            StartupTime = DateTime.Now;
            afterServiceInitHook();
            log.Info("Services started: {0}", serviceCount);

            // Each plugin manager is added and, if it fits in the tree, initialized at once;
            // retrying until a pass adds nothing means plugin order does not matter. managerCount
            // is overwritten with the plugin total, which is only logged.
            if (LumosTools.NotEmpty(_pluginManagers))
            {
                List<TManager> unstarted = new List<TManager>();
                managerCount = ProcessUnaddedList(_pluginManagers, m =>
                {
                    bool success = addManager(m);
                    if (success)
                    {
                        bool initialized = ManagerInitAction(m);
                        if (!initialized) unstarted.Add(m);
                    }
                    return success;
                });
                // Items still in the list found no place in the tree; unstarted holds those whose
                // initialization threw.
                if (LumosTools.NotEmpty(_pluginManagers)) log.Fatal("Error when initializing some Plugin Managers: {0}", _pluginManagers.Select(c => c.ManagerName).Implode());
                if (LumosTools.NotEmpty(unstarted)) log.Fatal("Error when starting some Plugin Managers: {0}", unstarted.Select(c => c.ManagerName).Implode());
                log.Info("Plugin Managers initialized: {0}", managerCount);
            }
            if (LumosTools.NotEmpty(_pluginServices))
            {
                List<TService> unstarted = new List<TService>();
                serviceCount = ProcessUnaddedList(_pluginServices, s =>
                {
                    bool success = addService(s);
                    if (success)
                    {
                        bool initialized = ServiceInitAction(s);
                        if (!initialized) unstarted.Add(s);
                    }
                    return success;
                });
                if (LumosTools.NotEmpty(_pluginServices)) log.Fatal("Error when initializing some Plugin Services: {0}", _pluginServices.Select(c => c.ServiceName).Implode());
                if (LumosTools.NotEmpty(unstarted)) log.Fatal("Error when starting some Plugin Services: {0}", unstarted.Select(c => c.ServiceName).Implode());
                log.Info("Plugin Services started: {0}", serviceCount);
            }

            log.Info("Informing Managers on Startup finished.");
            // Both notification walks run even if some items did not start.
            DoManagerTopDown(InformManagerStartupFinished);
            log.Info("Informing Services on Startup finished.");
            DoServiceTopDown(InformServiceStartupFinished);
            log.Info("Startup finished, ready!");
            return true;
        }
        /// <summary>
        /// Services stop before managers, each tier bottom-up, and RunLevel becomes STOPPED only
        /// after all manager shutdowns ran.
        /// </summary>
        protected void stopManager(bool hard)
        {
            RunLevel = ERunLevel.STOPPING;
            log.Info("Shutting down!");
            beforeServiceShutdownHook();

            log.Info("Stopping Services.");
            DoServiceButtomUp(ServiceShutdownAction);
            stopService();

            afterServiceShutdownHook();
            beforeManagerShutdownHook();

            log.Info("Shutting Down Managers.");
            DoManagerButtomUp(ManagerShutdownAction);

            shutdownManager();

            RunLevel = ERunLevel.STOPPED;
            afterManagerShutdownHook();
            log.Info("Shutdown finished!");
        }

        private bool InformManagerStartupFinished(TManager m)
        {
            // An object that is both a manager and a service is skipped here because the service
            // walk notifies it, so it is told only once.
            if (!(m is TService))
            {
                m.StartupFinished();
            }

            return true;
        }
        private bool InformServiceStartupFinished(TService s)
        {
            s.StartupFinished();
            return true;
        }

        protected virtual void beforeManagerInitHook() { }
        protected virtual void afterManagerInitHook() { }
        protected virtual void beforeServiceInitHook() { }
        protected virtual void afterServiceInitHook() { }

        protected virtual void afterServiceShutdownHook() { }
        protected virtual void beforeServiceShutdownHook() { }

        protected virtual void afterManagerShutdownHook() { }
        protected virtual void beforeManagerShutdownHook() { }


        /// <summary>
        /// Every type of the assembly is tried as an instance of T; when loading the types fails,
        /// the loader errors are logged and this assembly contributes nothing. Each successful add
        /// retries the waiting list, since the new node may be the missing dependency: if B needs A
        /// and B is found first, B waits, then adding A counts 1 and the retry places B for a total
        /// of 2.
        /// </summary>
        private int collect<T>(Assembly a, IList<T> unadded, Func<T, bool> add)
        {
            // The runtime check the generic constraints lack; a class type for T is rejected
            // before any assembly is read.
            if (!typeof(T).IsInterface) throw new ArgumentException("Type T must be an Interface Type!");
            log.Debug("Getting types from assembly {0}", a.GetName());
            Type[] types = new Type[0];
            try
            {
                types = a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                log.Error("Got ReflectionTypeLoadException");
                if (e.LoaderExceptions != null)
                {
                    foreach (Exception loadE in e.LoaderExceptions)
                    {
                        log.Warn("Missing ASM: {0}", loadE, loadE.Message);
                    }
                }
            }
            log.Debug("Loaded {0} types", types.Length);

            int count = 0;
            foreach (T t in types.Select(TryGetInstance<T>).NotNull())
            {
                bool success = add(t);
                if (!success) unadded.Add(t);
                else
                {
                    count++;
                    count += ProcessUnaddedList(unadded, add);
                }
            }
            log.Info("Collected {0} of Type {1} in Assembly {2}", count, typeof(T).Name, a.GetName().Name);
            return count;
        }

        /// <summary>
        /// Passes are repeated until one adds nothing, because an item placed late in a pass may
        /// unlock an earlier one: for [C, B] where C needs B, pass one skips C and adds B, pass two
        /// adds C and the list is empty. The i-- after RemoveAt keeps the index on the element that
        /// shifted into the freed slot.
        /// </summary>
        private int ProcessUnaddedList<T>(IList<T> unadded, Func<T, bool> add)
        {
            int count = 0;
            bool change = true;
            while (change && unadded.Count > 0)
            {
                change = false;
                for (int i = 0; i < unadded.Count; i++)
                {
                    T t = unadded[i];
                    if (add(t))
                    {
                        count++;
                        change = true;
                        unadded.RemoveAt(i--);
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Tries to fetch an instance object from the given interface.
        /// </summary>
        /// <typeparam name="T">The Interface</typeparam>
        /// <param name="t">The instance type</param>
        /// <returns>Null when not found, otherwise the instance Object.</returns>
        private T TryGetInstance<T>(Type t)
        {
            Type interfaceType = typeof(T);
            // Only concrete classes implementing the interface qualify; for every other type
            // default(T), which is null for an interface, is returned and later dropped by
            // NotNull.
            if (t.IsClass && !t.IsAbstract && t.implementsInterface(interfaceType))
            {
                if (t.IsNotPublic)
                {
                    log.Warn("Type {0} implements Interface {1} but is not public, therefore it will be skipped!", t.Name, interfaceType.Name);
                    return default(T);
                }
                try
                {
                    // GetMethods returns public methods only, so a non-public getInstance is not
                    // found; several public static getInstance overloads make SingleOrDefault
                    // throw, which is logged and yields null.
                    MethodInfo instMethod = t.GetMethods().Where(c => c.IsStatic).SingleOrDefault(c => c.Name.Equals("getInstance"));
                    if (instMethod == null) throw new NullReferenceException($"There is no static getInstance Methode in the Type: {t}");
                    else
                    {
                        T val = (T)instMethod.Invoke(t, null);
                        return val;
                    }
                }
                catch (MissingDependencyException) { throw; }
                catch (Exception e)
                {
                    log.Error("Error while initializing {1}: {0}", e, t, interfaceType.Name);
                }
            }
            return default(T);
        }

        /// <summary>
        /// Search for a deadlock
        /// </summary>
        /// <typeparam name="T">Type of item</typeparam>
        /// <typeparam name="K">Type of keys</typeparam>
        /// <param name="searchList">The search list</param>
        /// <param name="getKey">key fetcher</param>
        /// <param name="getEdges">edges fetcher</param>
        /// <returns>null if no deadlock found, otherwise the items causing the deadlock</returns>
        private IEnumerable<T> FindDeadlock<T, K>(IList<T> searchList, Func<T, K> getKey, Func<T, IEnumerable<K>> getEdges)
        {
            if (searchList.Empty()) return null;
            if (getKey == null) throw new ArgumentNullException("getKey");
            if (getEdges == null) throw new ArgumentNullException("getEdges");

            // Depth-first search with three marks per item type: 0 unvisited, 1 on the current
            // path, 2 finished.
            Dictionary<K, int> marks = searchList.Select(getKey).ToDictionary(c => c, c => 0);

            // Items already finished by an earlier search are skipped, so each item is fully
            // explored once.
            foreach (T item in searchList.Where(c => marks[getKey(c)] != 2))
            {
                IEnumerable<T> enumerable = FindDeadlock(item, searchList, getKey, getEdges, marks);
                if (enumerable != null)
                {
                    return enumerable;
                }
            }
            return null;
        }

        private IEnumerable<T> FindDeadlock<T, K>(T searchItem, IList<T> searchList, Func<T, K> getKey, Func<T, IEnumerable<K>> getEdges, IDictionary<K, int> marks)
        {
            if (searchItem == null) throw new ArgumentNullException("searchItem");
            if (getKey == null) throw new ArgumentNullException("getKey");
            if (getEdges == null) throw new ArgumentNullException("getEdges");
            if (marks == null) throw new ArgumentNullException("marks");

            K key = getKey(searchItem);
            // Reaching an item that is on the current path closes a cycle; the empty sequence is
            // non-null, and each caller prepends its item while unwinding.
            if (marks[key] == 1) return Enumerable.Empty<T>(); //Item in Temp marked

            marks[key] = 1; //temp mark
            if (searchList != null)
            {
                HashSet<K> edges = getEdges(searchItem).ToHashSet();
                // Edges to types missing from the list are dropped, so a missing dependency never
                // counts as a cycle. For A needing B and B needing A, searching A reaches B, B
                // reaches A marked 1, and the result unwinds to "B, A".
                List<T> edgeList = searchList.Where(c => edges.Contains(getKey(c))).ToList();
                foreach (T item in edgeList.Where(c => marks[getKey(c)] != 2))
                {
                    IEnumerable<T> deadlock = FindDeadlock(item, searchList, getKey, getEdges, marks);
                    if (deadlock != null)
                    {
                        return deadlock.Prepend(item);
                    }
                }
            }
            marks[key] = 2; //perm mark
            return null;
        }

        private bool addManager(TManager m)
        {
            bool success = false;

            // Null dependency lists and null entries are tolerated; duplicates collapse in the
            // set.
            HashSet<Type> dependencies = LumosTools.NullToEmpty(m.ManagerDependencies).NotNull().ToHashSet();
            List<Type> missing = dependencies
                .Where(c => !c.inherritsType(typeof(TManager)))
                .ToList();
            // A dependency that is not a manager type can never be satisfied, so it throws at once
            // instead of waiting to be retried.
            if (missing.Count > 0)
            {
                throw new MissingDependencyException(string.Format("The Manager {0} has ManagerDependencies which are not Managers: {1}", m.ManagerName, missing.Select(c => c.Name).Implode()));
            }

            // With no tree yet, only a manager without dependencies can become the root; any other
            // returns false and waits in the list.
            if (managerRoot == null)
            {
                if (dependencies.Count == 0)
                {
                    managerRoot = new DependencyNode<TManager>(m);
                    success = true;
                }
            }
            else
            {
                success = managerRoot.insertAsChild(m, dependencies);
            }
            return success;
        }

        private bool addService(TService s)
        {
            bool success = false;

            HashSet<Type> dependencies = LumosTools.NullToEmpty(s.ServiceDependencies).NotNull().ToHashSet();
            List<Type> missing = dependencies
                .Where(c => !c.inherritsType(typeof(TService)))
                .ToList();
            if (missing.Count > 0)
            {
                throw new MissingDependencyException(string.Format("The Service {0} has ServiceDependencies which are not Services: {1}", s.ServiceName, missing.Select(c => c.Name).Implode()));
            }

            if (serviceRoot == null)
            {
                if (dependencies.Count == 0)
                {
                    serviceRoot = new DependencyNode<TService>(s);
                    success = true;
                }
            }
            else
            {
                success = serviceRoot.insertAsChild(s, dependencies);
            }
            return success;
        }

        /// <summary>
        /// Returns false only when initialize throws. A manager that reports itself not initialized
        /// is only warned about and the result stays true, so startup continues and just the
        /// Started event is withheld.
        /// </summary>
        protected virtual bool ManagerInitAction(TManager m)
        {
            OnManagerStarting(m);
            try
            {
                m.initialize();
            }
            catch (Exception e)
            {
                log.Fatal("Exception when initializing Manager {0}: {1}", e, m.ManagerName, e.Message);
                return false;
            }
            if (m.IsInitialized)
            {
                log.Info("{0} [Manager initialized].", m.ManagerName);
                OnManagerStarted(m);
            }
            else log.Warn("{0} [Manager NOT initialized].", m.ManagerName);
            return true;
        }
        /// <summary>
        /// Exceptions are logged and true is always returned, so one failing manager does not stop
        /// the shutdown of the rest; Stopped is raised only when shutdown did not throw.
        /// </summary>
        protected virtual bool ManagerShutdownAction(TManager m)
        {
            try
            {
                OnManagerStopping(m);
                m.shutdown();
                log.Info("{0} [Manager shutdown].", m.ManagerName);
                OnManagerStopped(m);
            }
            catch (Exception e)
            {
                log.Error("Exception when stopping Manager {0}: {1}", e, m.ManagerName, e.Message);
            }
            return true;
        }

        /// <summary>
        /// Same rules as ManagerInitAction: false only on an exception, a service that reports not
        /// started still returns true.
        /// </summary>
        protected virtual bool ServiceInitAction(TService s)
        {
            OnServiceStarting(s);
            try
            {
                s.startService();
            }
            catch (Exception e)
            {
                log.Fatal("Exception when initializing Service {0}: {1}", e, s.ServiceName, e.Message);
                return false;
            }
            if (s.IsStarted)
            {
                log.Info("{0} [Service started].", s.ServiceName);
                OnServiceStarted(s);
            }
            else log.Warn("{0} [Service NOT started].", s.ServiceName);
            return true;
        }
        /// <summary>
        /// Always returns true so the walk continues; ServiceStopped is skipped when stopService
        /// throws.
        /// </summary>
        protected virtual bool ServiceShutdownAction(TService s)
        {
            try
            {
                OnServiceStopping(s);
                s.stopService();
                log.Info("{0} [Service stopped].", s.ServiceName);
                OnServiceStopped(s);
            }
            catch (Exception e)
            {
                log.Error("Exception when stopping Service {0}: {1}", e, s.ServiceName, e.Message);
            }
            return true;
        }


        protected virtual void OnManagerStarting(TManager m)
        {
            // Total is the tree's count when the event is raised; for a plugin it already includes
            // the plugin itself, since it is added before it is started.
            if (ManagerStarting != null) ManagerStarting(this, new RunEventArgs<TManager>(m, ManagerCount));
        }
        protected virtual void OnManagerStarted(TManager m)
        {
            if (ManagerStarted != null) ManagerStarted(this, new RunEventArgs<TManager>(m, ManagerCount));
        }
        protected virtual void OnManagerStopping(TManager m)
        {
            if (ManagerStopping != null) ManagerStopping(this, new RunEventArgs<TManager>(m, ManagerCount));
        }
        protected virtual void OnManagerStopped(TManager m)
        {
            if (ManagerStopped != null) ManagerStopped(this, new RunEventArgs<TManager>(m, ManagerCount));
        }


        protected virtual void OnServiceStarting(TService s)
        {
            if (ServiceStarting != null) ServiceStarting(this, new RunEventArgs<TService>(s, ServiceCount));
        }
        protected virtual void OnServiceStarted(TService s)
        {
            if (ServiceStarted != null) ServiceStarted(this, new RunEventArgs<TService>(s, ServiceCount));
        }
        protected virtual void OnServiceStopping(TService s)
        {
            if (ServiceStopping != null) ServiceStopping(this, new RunEventArgs<TService>(s, ServiceCount));
        }
        protected virtual void OnServiceStopped(TService s)
        {
            if (ServiceStopped != null) ServiceStopped(this, new RunEventArgs<TService>(s, ServiceCount));
        }

        /// <summary>
        /// Types of both tiers are requested, so one type implementing both interfaces lands in
        /// both plugin lists, with getInstance called once per list.
        /// </summary>
        Type[] IAssemblyListener.ListeningTypes => new Type[] { typeof(TManager), typeof(TService) };
        void IAssemblyListener.scanNewType(Type t, EAssemblyType type)
        {
            // Only plugin assemblies are queued here; the queued instances are placed and started
            // by startManager.
            if (type != EAssemblyType.PLUGIN) return;
            TManager m = TryGetInstance<TManager>(t);
            if (m != null) _pluginManagers.Add(m);
            TService s = TryGetInstance<TService>(t);
            if (s != null) _pluginServices.Add(s);
        }

        void IAssemblyListener.typeRemoved(Type t, EAssemblyType type)
        {
        }

        #region Constructors
        protected AbstractRunManager() { }

        #endregion
    }
}
