/*
 * Checks that port state changes on an AbstractDMXInterface reach the input and output hooks. A
 * recorder logs each hook call as text, in the order it arrives.
 */
using System.Collections.Generic;
using DMXLIB;
using Xunit;

namespace Kernel.Tests.DMX
{
    public class DMXInterfaceHookTests
    {
        private class HookRecorder : AbstractDMXInterface
        {
            public readonly List<string> Calls = new List<string>();

            /// <summary>
            /// The metadata has a single simplex port, number 0, so input and output on that port
            /// exclude each other.
            /// </summary>
            public HookRecorder()
                : base(new DMXInterfaceMetadata("T", "M", "S", null, null, null,
                    new List<DMXPortMetadata> { DMXPortMetadata.GetSimplexPort(0) }.AsReadOnly(), false))
            {
            }

            protected override void OnOutputStateChanged(int port, bool newState) => Calls.Add("out " + port + " " + newState);
            protected override void OnInputStateChanged(int port, bool newState) => Calls.Add("in " + port + " " + newState);
        }

        [Fact]
        public void PortStateChangesReachTheHooksOfBothDirections()
        {
            var i = new HookRecorder();
            i.SetInputState(0, true);
            // Simplex: switching the output on first switches the input off.
            i.SetOutputState(0, true);
            i.SetOutputState(0, false);
            // There are four entries because switching the output on first logs the input going
            // off, and only then logs its own entry.
            Assert.Equal(new[] { "in 0 True", "in 0 False", "out 0 True", "out 0 False" }, i.Calls);
        }
    }
}
