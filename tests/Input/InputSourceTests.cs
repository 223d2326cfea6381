/*
 * Runs inside a started kernel and checks three things about the input manager. It keeps sources
 * and sinks under one shared id space. A button source reports only changes of its pressed state.
 * The kernel's beat source counts upward by one per increment. The test registers a button and a
 * recording sink, checks lookups and cross-kind duplicate rejection, then records produced values
 * through one shared handler. The finally block unregisters both, so the later asserts can see
 * that the ids are gone and the button was disposed.
 */
using System;
using System.Collections.Generic;
using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.Beat;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.Input.v2;
using Xunit;

namespace Kernel.Tests.Input
{
    public class InputSourceTests
    {
        private static InputManager Manager => InputManager.getInstance();

        [Fact]
        public void SourcesAndSinksRegisterByUniqueIdAndSourcesProduceValues()
        {
            using (new KernelRun())
            {
                var button = new ButtonInputSource("job6-button", "Button", new ParameterCategory("Test"));
                var sink = new RecordingSink("job6-sink");
                Assert.True(Manager.RegisterSource(button));
                Assert.True(Manager.RegisterSink(sink));
                try
                {
                    Assert.Same(button, Manager.GetSource("job6-button"));
                    Assert.Same(sink, Manager.GetSink("job6-sink"));
                    // The button's id is refused for a sink, and the sink's id for a source, so an
                    // id must be unique across both kinds.
                    Assert.Throws<AlreadyRegisteredException>(() => Manager.RegisterSink(new RecordingSink("job6-button")));
                    Assert.Throws<AlreadyRegisteredException>(() => Manager.RegisterSource(new ButtonInputSource("job6-sink", "Other", new ParameterCategory("Test"))));

                    var produced = new List<object>();
                    EventHandler<ValueProducedEventArgs> record = (s, e) => produced.Add(e.NewValue);
                    button.ValueProduced += record;
                    button.SetPressed(true);
                    // The second SetPressed(true) repeats the current state and produces nothing,
                    // which is why the list expected below holds only true then false.
                    button.SetPressed(true);
                    button.SetPressed(false);
                    Assert.Equal(new object[] { true, false }, produced);

                    // The kernel registers this beat source at start; the cast assumes its type.
                    var beat = (BeatInputSource)Manager.GetSource("manuel_beat");
                    produced.Clear();
                    beat.ValueProduced += record;
                    beat.IncrementBeat();
                    beat.IncrementBeat();
                    // Removing the handler before asserting keeps beats raised outside this test
                    // out of the list.
                    beat.ValueProduced -= record;
                    Assert.Equal(2, produced.Count);
                    // Each increment produces the beat count as a ulong, one above the previous
                    // value, e.g. 5 then 6.
                    Assert.Equal((ulong)produced[0] + 1, (ulong)produced[1]);
                }
                finally
                {
                    Assert.True(Manager.UnregisterSource(button));
                    Assert.True(Manager.UnregisterSink(sink));
                }
                Assert.Null(Manager.GetSource("job6-button"));
                Assert.Null(Manager.GetSink("job6-sink"));
                // Unregistering the source also disposed it.
                Assert.True(button.IsDisposed);
            }
        }
    }
}
