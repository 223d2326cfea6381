using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using LumosLIB.Kernel.Input.Macroboard;
using OpenMacroBoard.SDK;
using org.symefen.lumos.Kernel.Input.Macroboard;
using org.symefen.lumos.Kernel.Input.v2;
using StreamDeckSharp;
using Xunit;

namespace Kernel.Tests.Macroboard
{
    public class MacroBoardTests
    {
        private static MacroBoardManager Manager => MacroBoardManager.getInstance();

        /// <summary>
        /// Polls every 20 ms for up to 15 s, then asserts the condition once more so a timeout
        /// fails the test.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var until = DateTime.UtcNow.AddSeconds(15);
            while (!condition() && DateTime.UtcNow < until)
                Thread.Sleep(20);
            Assert.True(condition());
        }

        /// <summary>Hands the board to the manager as a connected device would be, and waits until its
        /// sources and sinks are registered (after the start animation); returns its serial number.</summary>
        private static string Load(IMacroBoard board)
        {
            Manager.loadMacroBoard(board);
            // Finds the board by reference; the key is the serial the manager stored it under,
            // which the sink and source ids below use.
            var serial = Manager.Boards.First(b => b.Value == board).Key;
            // The screen sink's appearance is taken as the sign that the board's registration has
            // finished.
            WaitFor(() => InputManager.getInstance().GetSink($"screen -macroboard[{serial}]") != null);
            return serial;
        }

        /// <summary>
        /// Eight hex digits from a fresh GUID, so boards of different tests don't share ids.
        /// </summary>
        private static string NewSerial() => "SN-" + Guid.NewGuid().ToString("N").Substring(0, 8);

        [Fact]
        public void ABoardRegistersASourceAndSinkPerKeyPlusConnectionAndBrightness()
        {
            using (new KernelRun())
            {
                Assert.True(Manager.IsInitialized);
                // the WMI watcher that failed under Mono must not end the process when finalized
                GC.Collect();
                GC.WaitForPendingFinalizers();

                // A 5 by 3 board has 15 keys.
                var serial = Load(new StandInStreamDeck(NewSerial(), 5, 3));

                var input = InputManager.getInstance();
                var sources = input.RegisteredSources.Where(s => s.ID.Contains(serial)).ToList();
                var sinks = input.RegisteredSinks.Where(s => s.ID.Contains(serial)).ToList();
                Assert.Equal(15, sources.OfType<KeyButtonInputSource>().Count());
                Assert.Single(sources.OfType<ConnectedInputSource>());
                // 15 key sources plus one connection source make 16.
                Assert.Equal(16, sources.Count);
                Assert.Equal(15, sinks.OfType<KeyButtonBitmapInputSink>().Count());
                Assert.Single(sinks.OfType<BrightnessInputSink>());
                // 15 key bitmap sinks plus the brightness sink plus the screen sink make 17.
                Assert.Equal(17, sinks.Count);
                Assert.Equal(true, sources.OfType<ConnectedInputSource>().Single().CurrentValue);
            }
        }

        [Fact]
        public void PressingAndReleasingAKeyMakesItsSourceProduceTrueThenFalse()
        {
            using (new KernelRun())
            {
                var board = new StandInStreamDeck(NewSerial());
                var serial = Load(board);
                // The source of key 7 only.
                var source = InputManager.getInstance().GetSource($"key7 -macroboard[{serial}]");
                var values = new List<object>();
                source.ValueProduced += (s, e) => values.Add(e.NewValue);

                board.Press(7, true);
                board.Press(6, true);
                board.Press(7, false);

                // The press of key 6 does not reach key 7's source, so only key 7's press and
                // release are recorded.
                Assert.Equal(new object[] { true, false }, values);
            }
        }

        [Fact]
        public void BitmapsSentToTheSinksAreShownOnTheKeys()
        {
            using (new KernelRun())
            {
                var board = new StandInStreamDeck(NewSerial());
                var serial = Load(board);
                var input = InputManager.getInstance();

                // a small red image is scaled to the key
                using (var red = new Bitmap(10, 10))
                {
                    using (var g = Graphics.FromImage(red)) g.Clear(Color.Red);
                    Assert.True(input.GetSink($"key4-bitmap -macroboard[{serial}]").UpdateValue(red));
                }
                // The 10 by 10 red bitmap was scaled to the key's width, so the key's centre pixel
                // is red.
                var key = board.GetKeyBitmap(4);
                Assert.Equal(board.Keys[4].Width, key.Width);
                Assert.Equal(Color.Red.ToArgb(), key.GetPixel(key.Width / 2, key.Height / 2).ToArgb());

                // a full-screen image, green on the left and blue on the right, is split over the keys
                var screen = input.GetSink($"screen -macroboard[{serial}]");
                // The screen's size is the largest right and bottom edges over all key rectangles.
                var width = board.Keys.Max(k => k.Right);
                using (var full = new Bitmap(width, board.Keys.Max(k => k.Bottom)))
                {
                    using (var g = Graphics.FromImage(full))
                    {
                        g.Clear(Color.Blue);
                        // Left half lime, right half blue.
                        g.FillRectangle(Brushes.Lime, 0, 0, width / 2, full.Height);
                    }
                    Assert.True(screen.UpdateValue(full));
                }
                // A value that is not a bitmap is refused with false.
                Assert.False(screen.UpdateValue("no bitmap"));
                // The expected colours place keys 0 and 11 in the lime left half and keys 4 and 14
                // in the blue right half.
                Assert.Equal(Color.Lime.ToArgb(), board.GetKeyBitmap(0).GetPixel(36, 36).ToArgb());
                Assert.Equal(Color.Lime.ToArgb(), board.GetKeyBitmap(11).GetPixel(36, 36).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), board.GetKeyBitmap(4).GetPixel(36, 36).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), board.GetKeyBitmap(14).GetPixel(36, 36).ToArgb());
            }
        }

        [Fact]
        public void ASecondScanDoesNotOpenALoadedBoardAgain()
        {
            // A fresh device path so open counts are not shared with other tests.
            var path = "/dev/hidraw-test-" + Guid.NewGuid().ToString("N");
            var board = new StandInStreamDeck(NewSerial());
            // The board is connected before the kernel starts, so the scan during start finds it.
            StreamDeck.Connect(path, board);
            try
            {
                using (new KernelRun())
                {
                    // the board connected before the start is loaded when the start has finished
                    WaitFor(() => InputManager.getInstance().GetSink($"screen -macroboard[{board.GetSerialNumber()}]") != null);
                    // The start's scan opened the device once.
                    Assert.Equal(1, StreamDeck.OpenCount(path));

                    // a device arrival scans again
                    typeof(AbstractMacroBoardManager).GetMethod("LoadConnectedBoards", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(Manager, null);
                    // Still one open: the scan skips a board that is already loaded.
                    Assert.Equal(1, StreamDeck.OpenCount(path));
                }
            }
            finally
            {
                // Disconnects even on failure so the path does not remain for later runs.
                StreamDeck.Disconnect(path);
            }
        }

        /// <summary>A Stream Deck that reports its serial number only on the 10th poll.</summary>
        private class LateSerialDeck : StandInStreamDeck
        {
            /// <summary>
            /// Number of serial number requests so far.
            /// </summary>
            private int polls;

            public LateSerialDeck(string serial) : base(serial)
            {
            }

            /// <summary>
            /// Returns null on polls 1 to 9 and the serial from poll 10 on, so the board loads only
            /// if the manager polls at least ten times.
            /// </summary>
            public override string GetSerialNumber() => ++polls < 10 ? null : base.GetSerialNumber();
        }

        [Fact]
        public void ASerialNumberOnTheLastPollStillLoadsTheBoard()
        {
            using (new KernelRun())
            {
                var board = new LateSerialDeck(NewSerial());
                Load(board);
                Assert.Contains(board, Manager.Boards.Values);
            }
        }

        [Fact]
        public void BoardsOfAnotherKindGetSerialNumbersOfTheirOwn()
        {
            using (new KernelRun())
            {
                // A 3 by 2 board has six keys.
                var first = new StandInBoard(3, 2);
                var second = new StandInBoard(3, 2);
                var serial1 = Load(first);
                var serial2 = Load(second);

                // The manager gives each board of this kind a serial of its own.
                Assert.NotEqual(serial1, serial2);
                // Six key sources plus one connection source make 7.
                Assert.Equal(7, InputManager.getInstance().RegisteredSources.Count(s => s.ID.Contains(serial2)));
            }
        }
    }
}
