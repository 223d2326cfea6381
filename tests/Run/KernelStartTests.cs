/*
 * Starts and stops a KernelRunManager and checks its run level, its switches and the events it
 * raises for managers and services. Handlers record each event as text in a list, so the test can
 * check both that events occur and in what order. NetManager is checked through its static
 * instance before and after Stop, and run parameters are parsed before Start.
 */
using System.Collections.Generic;
using org.symefen.lumos.Kernel.Main;
using org.symefen.lumos.Kernel.Net;
using org.symefen.lumos.Kernel.Run;
using Xunit;

namespace Kernel.Tests.Run
{
    public class KernelStartTests
    {
        [Fact]
        public void KernelStartsItsManagersAndStopsThem()
        {
            var kernel = new KernelRunManager();
            var events = new List<string>();
            // Each handler records the event kind and the instance name, so the same name can be
            // matched across the manager and service events.
            kernel.ManagerStarting += (s, e) => events.Add("ManagerStarting " + e.Instance.ManagerName);
            kernel.ManagerStarted += (s, e) => events.Add("ManagerStarted " + e.Instance.ManagerName);
            kernel.ServiceStarting += (s, e) => events.Add("ServiceStarting " + e.Instance.ServiceName);
            kernel.ServiceStarted += (s, e) => events.Add("ServiceStarted " + e.Instance.ServiceName);
            kernel.ManagerStopping += (s, e) => events.Add("ManagerStopping " + e.Instance.ManagerName);
            kernel.ManagerStopped += (s, e) => events.Add("ManagerStopped " + e.Instance.ManagerName);
            kernel.ServiceStopping += (s, e) => events.Add("ServiceStopping " + e.Instance.ServiceName);
            kernel.ServiceStopped += (s, e) => events.Add("ServiceStopped " + e.Instance.ServiceName);
            // The switches are parsed before Start and set IsDebug and NoNetwork, as the asserts
            // below check.
            kernel.ParseRunParameters("-debug", "-nonetwork");

            Assert.True(kernel.Start());
            Assert.Equal(ERunLevel.RUNNING, kernel.RunLevel);
            Assert.True(kernel.IsDebug);
            Assert.True(kernel.NoNetwork);
            Assert.True(kernel.AllManagersAndServicesStarted);
            // Even with "-nonetwork" set, NetManager is expected to be both initialized and
            // started.
            Assert.True(NetManager.getInstance().IsInitialized);
            Assert.True(NetManager.getInstance().IsStarted);
            Assert.Contains("ManagerStarted NetManager", events);
            // NetManager is reported both as a manager and as a service, so each of its two start
            // events is checked.
            Assert.Contains("ServiceStarted NetManager", events);

            kernel.Stop();
            Assert.Equal(ERunLevel.STOPPED, kernel.RunLevel);
            Assert.False(NetManager.getInstance().IsInitialized);
            Assert.False(NetManager.getInstance().IsStarted);
            // During Stop, NetManager's service side must report it has stopped before its manager
            // side begins to stop.
            Assert.True(events.IndexOf("ServiceStopped NetManager") < events.IndexOf("ManagerStopping NetManager"));
            Assert.Contains("ManagerStopped NetManager", events);
        }

        [Fact]
        public void WithoutSwitchesDebugAndNoNetworkStayOff()
        {
            var kernel = new KernelRunManager();
            // An unknown switch leaves both flags at their default of false.
            kernel.ParseRunParameters("-other");
            Assert.False(kernel.IsDebug);
            Assert.False(kernel.NoNetwork);
        }
    }
}
