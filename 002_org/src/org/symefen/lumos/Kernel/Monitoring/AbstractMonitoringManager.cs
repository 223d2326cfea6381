/*
 * Keeps a registry of monitor slots grouped by user and slot name, plus a list of statistic
 * modules whose values are kept in Statistics.xml across runs. Slots are created on first request
 * by getMonitorSlot, and all lookups lock the slot dictionary and hand back lists copied under
 * that lock. A one-second timer resets the per-time slots, while a background loop registered at
 * initialization samples process CPU times into three percent slots. initializeManager creates
 * those slots, initializes the modules and loads their saved values, and shutdownManager writes
 * the values back to the same resource.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using LumosLIB.Kernel;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.Run;
using org.symefen.lumos.Kernel.Statistic;

namespace org.symefen.lumos.Kernel.Monitoring
{
    /// <summary>
    /// A monitoring manager persists monitoring data during runtime.
    /// It provides methods to create and get monitoring slots.
    /// The monitor manager also monitors its own cpu usage per second:
    ///   <list type="bullet">
    ///      <item>
    ///         <description>The monitoring manager creates slot "CPU Total Usage" with type percent</description>    
    ///      </item>
    ///   </list>
    /// </summary>
    public abstract class AbstractMonitoringManager : AbstractManagerAndService, IMonitoringManager
    {
        /// <summary>
        /// Resource holding the saved values of every statistic module, one child node per module
        /// name; it is read in initializeManager and written in shutdownManager.
        /// </summary>
        private static readonly LumosResourceMetadata STATISTIC_FILE =
            new LumosResourceMetadata("Statistics.xml", ELumosResourceType.MANAGED_TREE);

        /// <summary>
        /// Outer key is the slot's user, inner key the slot name, so the same name can exist once
        /// per user.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, MonitorSlot>> slots =
            new Dictionary<string, Dictionary<string, MonitorSlot>>();

        private readonly List<IStatisticModule> modules = new List<IStatisticModule>();
        private LumosResource loadedModulesFile;
        private MonitorSlot cpuTotalUsage, cpuUserUsage, cpuPrivilegedUsage;
        private readonly Stopwatch sw = new Stopwatch();
        /// <summary>
        /// Source of slot IDs; it is only incremented inside the slots lock, so the first slot gets
        /// 0 and every new slot gets the next number.
        /// </summary>
        private int nextSlotId = 0;

        private readonly Timer secTimer;

        protected AbstractMonitoringManager()
        {
            // First tick after 1000 ms, then every 1000 ms, on a thread-pool thread independent of
            // initialization.
            secTimer = new Timer(secTimerTickHandle, null, 1000, 1000);
        }

        /// <summary>
        /// Resetting the per-time slots each tick makes their values count what happened within one
        /// second.
        /// </summary>
        private void secTimerTickHandle(object dummy)
        {
            var slotsToReset = MonitorSlotsInternal.Where(c =>
                c.Type == EMonitorSlotType.INCREMENTAL_PER_TIME || c.Type == EMonitorSlotType.DISTINCT_VALUES_PER_TIME);
            foreach (var slot in slotsToReset)
                slot.Reset();
        }

        protected abstract IResourceManager ResourceManager { get; }
        protected abstract string MonitoringManagerName { get; }

        public MonitorSlot findMonitorSlot(string user, string name)
        {
            lock (slots)
            {
                if (!slots.ContainsKey(user)) return null;
                return slots[user].TryGetWithDefault(name);
            }
        }

        public MonitorSlot findMonitorSlot(string name)
        {
            lock (slots)
            {
                // Searches across all users and returns the first slot with this name that the
                // enumeration reaches, or null if no user has it.
                return slots.SelectMany(c => c.Value).Where(c => c.Key == name).Select(c => c.Value).FirstOrDefault();
            }
        }

        public MonitorSlot getMonitorSlot(string user, string name, EMonitorSlotType type)
        {
            lock (slots)
            {
                // Get-or-create: an existing slot is returned unchanged, even if the requested
                // type differs from its type.
                if (!slots.ContainsKey(user)) slots[user] = new Dictionary<string, MonitorSlot>();
                if (slots[user].ContainsKey(name)) return slots[user][name];
                var slot = new MonitorSlot(name, user, type, this.nextSlotId++);
                slots[user][name] = slot;
                // The hook runs while the slots lock is still held.
                OnNewMonitorSlotCreated(slot);
                return slot;
            }
        }

        public MonitorSlot getMonitorSlot(int id)
        {
            lock (slots)
            {
                // Linear scan over every slot; returns null when no slot has this ID.
                return slots.Values.SelectMany(c => c.Values).FirstOrDefault(c => c.ID == id);
            }
        }

        public virtual IEnumerable<MonitorSlot> MonitorSlots =>MonitorSlotsInternal; 

        private IEnumerable<MonitorSlot> MonitorSlotsInternal {
            get
            {
                lock (slots)
                {
                    // Copies under the lock so callers can enumerate without holding it.
                    return slots.Values.SelectMany(c => c.Values).ToList();
                }
            }
        }

        public virtual IEnumerable<MonitorSlot> getMonitorSlots(string user)
        {
            lock (slots)
            {
                if (slots.ContainsKey(user)) return slots[user].Values.ToList();
                return Enumerable.Empty<MonitorSlot>();
            }
        }

        public IEnumerable<MonitorSlot> getMonitorSlots(EMonitorSlotType type)
        {
            // Goes through the virtual MonitorSlots, so a subclass override also changes what this
            // filter sees.
            return MonitorSlots.Where(c => c.Type == type);
        }

        public IEnumerable<MonitorSlot> getMonitorSlots(string user, EMonitorSlotType type)
        {
            return getMonitorSlots(user).Where(c => c.Type == type);
        }

        protected virtual void OnNewMonitorSlotCreated(MonitorSlot slot)
        {
        }

        protected abstract void registerProcessMonitorThreadRun(ThreadStart threadRun, string name);

        public void registerStatisticModule(IStatisticModule module)
        {
            lock (modules)
            {
                // Registering the same instance twice does nothing, but a different instance with
                // an already used name is rejected.
                if (modules.Contains(module)) return;
                if (modules.Select(c => c.Name).Contains(module.Name))
                    throw new AlreadyRegisteredException("Module with Name " + module.Name + " already registered");
                modules.Add(module);
                // Before initialization the module is only stored; initializeManager initializes
                // it and loads its values later.
                if (IsInitialized)
                {
                    module.initialize();
                    // Uses the file read during initialization, so a module registered late still
                    // gets its saved values; null when no file existed.
                    var resourceTree = loadedModulesFile?.ManagedData?.GetChild(module.Name);
                    if (resourceTree != null) module.loadValues(resourceTree);
                }
            }
        }

        public void deregisterStatisticModule(IStatisticModule module)
        {
            lock (modules)
            {
                modules.Remove(module);
            }
        }

        public IEnumerable<IStatisticModule> StatisticModules {
            get
            {
                lock (modules)
                {
                    return modules.ToList().AsReadOnly();
                }
            }
        }

        protected IEnumerable<string> SlotUsers {
            get
            {
                lock (slots)
                {
                    return slots.Keys.ToList();
                }
            }
        }

        protected override void initializeManager()
        {
            // The CPU slots must exist before the monitor loop starts, since it writes to them
            // without checking.
            this.cpuTotalUsage = getMonitorSlot(MonitoringManagerName, "CPU Total Usage", EMonitorSlotType.PERCENT);
            this.cpuTotalUsage.TitleMessage = "Currently {0:0.0}% of CPU used";
            this.cpuUserUsage = getMonitorSlot(MonitoringManagerName, "CPU User Usage", EMonitorSlotType.PERCENT);
            this.cpuPrivilegedUsage =
                getMonitorSlot(MonitoringManagerName, "CPU Privileged Usage", EMonitorSlotType.PERCENT);
            base.initializeManager();
            registerProcessMonitorThreadRun(processMonitorThreadRun, "MonitorManager-ProcessMonitor");
            // Iterates the copy from StatisticModules, not the live list.
            StatisticModules.ForEach(c => c.initialize());
            if (ResourceManager.existsResource(EResourceType.APPLICATION, STATISTIC_FILE))
            {
                loadedModulesFile = ResourceManager.loadResource(EResourceAccess.READ, EResourceType.APPLICATION,
                    STATISTIC_FILE);
                foreach (var module in StatisticModules)
                {
                    var statisticTree = loadedModulesFile?.ManagedData?.GetChild(module.Name);
                    if (statisticTree != null) module.loadValues(statisticTree);
                }
            }
        }

        /// <summary>
        /// Each module is saved under a child node named after it, and saved children of modules
        /// not registered now are copied over, so their data survives this run.
        /// </summary>
        protected override void shutdownManager()
        {
            base.shutdownManager();
            secTimer.Dispose();
            var stored = new HashSet<string>();
            var res = new ManagedTreeItem("Statistics");
            foreach (var module in StatisticModules)
            {
                var moduleNode = new ManagedTreeItem(module.Name);
                stored.Add(module.Name);
                module.saveValues(moduleNode);
                res.AddChild(moduleNode);
            }
            // Children are cloned rather than moved from the loaded tree; when no file was loaded
            // the sequence is empty.
            res.AddChildren((loadedModulesFile?.ManagedData?.Children).NullToEmpty().Where(c => !stored.Contains(c.Name)).Select(c => c.Clone()));
            ResourceManager.saveResource(EResourceType.APPLICATION, new LumosResource(STATISTIC_FILE.Name, res));
        }

        private void processMonitorThreadRun()
        {
            var pro = Process.GetCurrentProcess();
            // Each pass samples CPU times, waits about 500 ms and samples again; the loop ends
            // once IsInitialized turns false.
            while (IsInitialized)
            {
                var millisBefore = pro.TotalProcessorTime.TotalMilliseconds;
                var millisUserBefore = pro.UserProcessorTime.TotalMilliseconds;
                var millisPrivBefore = pro.PrivilegedProcessorTime.TotalMilliseconds;
                sw.Reset();
                sw.Start();
                Thread.Sleep(500);
                // Refresh is needed so the second reading of processor times is current rather
                // than cached.
                pro.Refresh();
                sw.Stop();
                // Dividing by the processor count turns summed CPU time into the share of the
                // whole machine. Example: 4 processors, 400 ms of CPU time over 500 ms elapsed
                // gives 100 / 500 × 100 = 20%.
                var diff = (pro.TotalProcessorTime.TotalMilliseconds - millisBefore) / Environment.ProcessorCount;
                var userDiff = (pro.UserProcessorTime.TotalMilliseconds - millisUserBefore) / Environment.ProcessorCount;
                var privDiff = (pro.PrivilegedProcessorTime.TotalMilliseconds - millisPrivBefore) / Environment.ProcessorCount;
                // The measured wall time is used rather than 500, and Math.Min caps results at
                // 100%.
                cpuTotalUsage.SetMonitoringValue(Math.Min(diff / sw.ElapsedMilliseconds * 100D, 100D));
                cpuUserUsage.SetMonitoringValue(Math.Min(userDiff / sw.ElapsedMilliseconds * 100D, 100D));
                cpuPrivilegedUsage.SetMonitoringValue(Math.Min(privDiff / sw.ElapsedMilliseconds * 100D, 100D));
            }
            pro.Dispose();
        }
    }
}
