/*
 * Checks the monitor slots and statistic modules of a running kernel. The first test creates one
 * slot of each kind under a fresh user name, feeds it values and compares each kind's Value. It
 * also covers the once-a-second reset of per-time slots and the CPU slots that the manager fills.
 * The second test starts and stops the kernel three times in a row. This shows that module values
 * and runtime statistics are written at shutdown and read back on the next start.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using org.symefen.lumos.Kernel.Main;
using org.symefen.lumos.Kernel.Monitoring;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.Statistic;
using Xunit;

namespace Kernel.Tests.Monitoring
{
    public class MonitoringTests
    {
        /// <summary>
        /// Returns false on timeout instead of failing, so the caller decides what to assert; polls
        /// every 20 ms.
        /// </summary>
        private static bool WaitFor(Func<bool> condition, int ms)
        {
            var sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.ElapsedMilliseconds > ms) return false;
                Thread.Sleep(20);
            }
            return true;
        }

        [Fact]
        public void SlotsOfEachKindGiveTheValuesOfTheirRulesAndTheCpuSlotsFill()
        {
            var kernel = new KernelRunManager();
            kernel.ParseRunParameters("-nonetwork");
            Assert.True(kernel.Start());
            try
            {
                var mm = MonitoringManager.getInstance();
                // A GUID in the user name keeps this test's slots apart from any others.
                string user = "SlotTest" + Guid.NewGuid();

                var incremental = mm.getMonitorSlot(user, "inc", EMonitorSlotType.INCREMENTAL);
                incremental.Increment();
                incremental.Increment();
                incremental.SetMonitoringValue(3);
                // An incremental slot adds each value: 1 + 1 + 3 = 5.
                Assert.Equal(5, incremental.Value);
                // Asking again for an existing name returns the existing slot, even with a
                // different type.
                Assert.Same(incremental, mm.getMonitorSlot(user, "inc", EMonitorSlotType.ABSOLUTE));

                var percent = mm.getMonitorSlot(user, "percent", EMonitorSlotType.PERCENT);
                percent.Max = 200;
                percent.SetMonitoringValue(50);
                // 50 of a maximum of 200 is 25 percent.
                Assert.Equal(25, percent.Value);
                percent.SetMonitoringValue(400);
                // 400 of 200 would be 200 percent; the value is capped at 100.
                Assert.Equal(100, percent.Value);
                percent.UseAverage = true;
                // With averaging, the two readings 25 and 100 give 62.5.
                Assert.Equal(62.5, percent.Value);

                var absolute = mm.getMonitorSlot(user, "absolute", EMonitorSlotType.ABSOLUTE);
                absolute.SetMonitoringValue(7);
                absolute.SetMonitoringValue(3);
                // An absolute slot holds the last value and tracks the lowest and highest seen.
                Assert.Equal(3, absolute.Value);
                Assert.Equal(3, absolute.MinValue);
                Assert.Equal(7, absolute.MaxValue);

                var distinct = mm.getMonitorSlot(user, "distinct", EMonitorSlotType.DISTINCT_VALUES);
                foreach (var v in new[] { 1.0, 2.0, 1.0, 4.0 })
                    distinct.SetMonitoringValue(v);
                // The values 1, 2, 1, 4 contain three distinct values.
                Assert.Equal(3, distinct.Value);

                // per-time slots are reset every second by the manager: the finished second's
                // count stays readable as the title value
                var perTime = mm.getMonitorSlot(user, "perTime", EMonitorSlotType.INCREMENTAL_PER_TIME);
                for (int i = 0; i < 4; i++)
                    perTime.Increment();
                // Up to 2.5 s covers at least one reset after the four increments.
                Assert.True(WaitFor(() => perTime.Value == 0, 2500));
                Assert.Equal(4, perTime.TitleValue);
                // The reset leaves slots of other kinds unchanged.
                Assert.Equal(3, distinct.Value);

                // Ordinal order puts "perTime" before "percent" because 'T' (84) sorts before 'c'
                // (99).
                Assert.Equal(new[] { "absolute", "distinct", "inc", "perTime", "percent" },
                    mm.getMonitorSlots(user).Select(c => c.Name).OrderBy(c => c, StringComparer.Ordinal));
                Assert.Same(percent, mm.getMonitorSlots(user, EMonitorSlotType.PERCENT).Single());

                // the CPU monitor thread fills its slots every half second
                var cpu = mm.findMonitorSlot("MonitoringManager", "CPU Total Usage");
                Assert.NotNull(cpu);
                // Waits up to 3 s for the CPU thread to record a maximum of zero or more.
                Assert.True(WaitFor(() => cpu.MaxValue >= 0, 3000));
                Assert.InRange(cpu.Value, 0, 100);
                // Looked up by slot name alone, the user CPU slot is among the percent slots.
                Assert.Contains(mm.findMonitorSlot("CPU User Usage"), mm.getMonitorSlots(EMonitorSlotType.PERCENT));
            }
            finally
            {
                kernel.Stop();
            }
        }
    
        /// <summary>
        /// A module whose saved values are a single Value of 42.
        /// </summary>
        private class StoredModule : AbstractStatisticModule
        {
            public StoredModule() : base("TestStored") { }
            public override string ToDisplayString() => "";
            public override void saveValues(ManagedTreeItem item) => item.setValue("Value", 42);
        }

        /// <summary>
        /// Reads Statistics.xml from the application resources as a managed tree.
        /// </summary>
        private static ManagedTreeItem SavedStatistics() =>
            ResourceManager.getInstance().loadResource(EResourceAccess.READ, EResourceType.APPLICATION,
                new LumosResourceMetadata("Statistics.xml", ELumosResourceType.MANAGED_TREE)).ManagedData;

        [Fact]
        public void StatisticsAreSavedAndReadBackAfterARestart()
        {
            // The first run only registers the module; its values reach the file at shutdown.
            using (new KernelRun())
                MonitoringManager.getInstance().registerStatisticModule(new StoredModule());

            double totalBefore, lastSession;
            using (new KernelRun())
            {
                var saved = SavedStatistics();
                Assert.Equal(42, saved.GetChild("TestStored").getValue<int>("Value"));
                var runtime = saved.GetChild("Runtime");
                totalBefore = runtime.getValue<double>("Total");
                lastSession = runtime.getValue<double>("0");
                // The total includes the last session, stored under key "0".
                Assert.True(totalBefore >= lastSession);
                Assert.Contains("Total Runtime", MonitoringManager.getInstance().StatisticModules.Single(c => c.Name == "Runtime").ToDisplayString());
                // Keeps this session at least 0.5 s long, which the third run checks.
                Thread.Sleep(500);
                // this run has no TestStored module: its saved values are kept at shutdown
            }

            using (new KernelRun())
            {
                var saved = SavedStatistics();
                Assert.Equal(42, saved.GetChild("TestStored").getValue<int>("Value"));
                var runtime = saved.GetChild("Runtime");
                double session = runtime.getValue<double>("0");
                // The run just ended is now the session under key "0".
                Assert.True(session >= 0.5);
                // The previous session moved from key "0" to key "1".
                Assert.Equal(lastSession, runtime.getValue<double>("1"), 6);
                // the session counts once in the total
                Assert.Equal(totalBefore + session, runtime.getValue<double>("Total"), 3);
            }
        }
    }
}
