/*
 * Checks the lifecycle order that the run manager imposes, using stub managers whose dependencies
 * form a chain, a missing link and a cycle. Each stub records its lifecycle calls into one shared
 * static list. Each stub's getInstance hands out its instance only while the static scenario
 * string names its group, so one assembly holds all three setups but each run sees only one of
 * them. For resets that shared state before building a manager, and each test then starts and
 * stops it and reads either the recorded order or the thrown exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.Run;
using Xunit;

namespace Kernel.Tests.Run
{
    /// <summary>
    /// A run manager whose start is called from this assembly, so that its scan finds the test
    /// managers below; each of them takes part only in the scenario that turns it on.
    /// </summary>
    public class TestRunManager : AbstractRunManager<IManager, IService>
    {
        /// <summary>
        /// Read by every stub's getInstance; a stub whose scenario differs returns null and so
        /// stays out of the run.
        /// </summary>
        public static string Scenario;
        /// <summary>
        /// Entries read "verb ManagerName", and the assertions below expect ManagerName to be the
        /// class name. The list is static so that stubs with no reference to the run manager can
        /// still write to it, and because it is shared, each test clears it through For first.
        /// </summary>
        public static readonly List<string> Calls = new List<string>();

        public override LumosSystemInfo SystemInfo => default(LumosSystemInfo);

        /// <summary>
        /// Blocking inlining keeps a frame of this assembly as the caller of startManager, as the
        /// summary above requires.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Start() => startManager();

        /// <summary>
        /// Stop drives the stop and shutdown calls that the order test checks after Start.
        /// </summary>
        public void Stop() => stopManager(false);
    }

    public abstract class TestManagerBase : AbstractManagerAndService, IManager, IService
    {
        protected abstract Type[] Dependencies { get; }
        /// <summary>
        /// Both dependency lists come from the same array, so each stub needs the same types as a
        /// manager and as a service; each read builds a new array and a new wrapper.
        /// </summary>
        public ReadOnlyCollection<Type> ManagerDependencies => new ReadOnlyCollection<Type>(Dependencies);
        public ReadOnlyCollection<Type> ServiceDependencies => new ReadOnlyCollection<Type>(Dependencies);
        /// <summary>
        /// Each hook logs before passing on to the base, so the entry marks when the run manager
        /// called it even if the base call throws.
        /// </summary>
        public void initialize() { TestRunManager.Calls.Add("init " + ManagerName); initializeManager(); }
        public void shutdown() { TestRunManager.Calls.Add("shutdown " + ManagerName); shutdownManager(); }
        void IService.startService() { TestRunManager.Calls.Add("start " + ManagerName); startService(); }
        void IService.stopService() { TestRunManager.Calls.Add("stop " + ManagerName); stopService(); }
    }

    public class OrderC : TestManagerBase
    {
        private static readonly OrderC instance = new OrderC();
        public static OrderC getInstance() => TestRunManager.Scenario == "order" ? instance : null;
        /// <summary>
        /// C needs B and A, and B needs A, so the only valid start order is A, B, C, and the stop
        /// order is its reverse.
        /// </summary>
        protected override Type[] Dependencies => new[] { typeof(OrderB), typeof(OrderA) };
    }

    public class OrderB : TestManagerBase
    {
        private static readonly OrderB instance = new OrderB();
        public static OrderB getInstance() => TestRunManager.Scenario == "order" ? instance : null;
        protected override Type[] Dependencies => new[] { typeof(OrderA) };
    }

    public class OrderA : TestManagerBase
    {
        private static readonly OrderA instance = new OrderA();
        public static OrderA getInstance() => TestRunManager.Scenario == "order" ? instance : null;
        protected override Type[] Dependencies => new Type[0];
    }

    public class MissingNeedsUnknown : TestManagerBase
    {
        private static readonly MissingNeedsUnknown instance = new MissingNeedsUnknown();
        public static MissingNeedsUnknown getInstance() => TestRunManager.Scenario == "missing" ? instance : null;
        /// <summary>
        /// NeverStarted's getInstance always returns null, so this dependency never arrives in any
        /// run.
        /// </summary>
        protected override Type[] Dependencies => new[] { typeof(NeverStarted) };
    }

    public class NeverStarted : TestManagerBase
    {
        public static NeverStarted getInstance() => null;
        protected override Type[] Dependencies => new Type[0];
    }

    public class CycleA : TestManagerBase
    {
        private static readonly CycleA instance = new CycleA();
        public static CycleA getInstance() => TestRunManager.Scenario == "deadlock" ? instance : null;
        /// <summary>
        /// A and B each wait on the other, so neither can start first.
        /// </summary>
        protected override Type[] Dependencies => new[] { typeof(CycleB) };
    }

    public class CycleB : TestManagerBase
    {
        private static readonly CycleB instance = new CycleB();
        public static CycleB getInstance() => TestRunManager.Scenario == "deadlock" ? instance : null;
        protected override Type[] Dependencies => new[] { typeof(CycleA) };
    }

    public class RunManagerRulesTests
    {
        private static TestRunManager For(string scenario)
        {
            // Set before the manager is built and started, so its scan picks up only this
            // scenario's stubs.
            TestRunManager.Scenario = scenario;
            TestRunManager.Calls.Clear();
            return new TestRunManager();
        }

        [Fact]
        public void ManagersStartAfterAndStopBeforeWhatTheyDependOn()
        {
            var run = For("order");
            Assert.True(run.Start());
            run.Stop();
            var calls = TestRunManager.Calls;
            Assert.True(calls.IndexOf("init OrderA") < calls.IndexOf("init OrderB"));
            Assert.True(calls.IndexOf("init OrderB") < calls.IndexOf("init OrderC"));
            // Every init comes before any start: init C, the last init, precedes start A, the
            // first start.
            Assert.True(calls.IndexOf("init OrderC") < calls.IndexOf("start OrderA"));
            Assert.True(calls.IndexOf("start OrderB") < calls.IndexOf("start OrderC"));
            Assert.True(calls.IndexOf("stop OrderC") < calls.IndexOf("stop OrderB"));
            Assert.True(calls.IndexOf("stop OrderB") < calls.IndexOf("stop OrderA"));
            // Likewise all stops finish before the first shutdown, and both phases run in reverse
            // dependency order.
            Assert.True(calls.IndexOf("stop OrderA") < calls.IndexOf("shutdown OrderC"));
            Assert.True(calls.IndexOf("shutdown OrderC") < calls.IndexOf("shutdown OrderB"));
            Assert.True(calls.IndexOf("shutdown OrderB") < calls.IndexOf("shutdown OrderA"));
        }

        [Fact]
        public void AManagerWhoseDependencyNeverComesIsReported()
        {
            var run = For("missing");
            var e = Assert.Throws<MissingDependencyException>(() => run.Start());
            // The message must name the manager left waiting, not only the dependency that never
            // came.
            Assert.Contains("MissingNeedsUnknown", e.Message);
        }

        [Fact]
        public void ManagersThatNeedEachOtherAreADeadlock()
        {
            var run = For("deadlock");
            var e = Assert.Throws<DeadlockException>(() => run.Start());
            Assert.Contains("CycleA", e.Message);
            Assert.Contains("CycleB", e.Message);
        }
    }
}
