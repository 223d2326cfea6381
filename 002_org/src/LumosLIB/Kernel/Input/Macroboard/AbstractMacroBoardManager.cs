/*
 * Finds macro boards, both locally attached Stream Decks and DMXDude devices reported over the
 * network, and registers each board's keys, screen, brightness and connection state with the input
 * manager. Scans run through LoadConnectedBoards, which is triggered by a WMI device-change
 * watcher and by the receivers' discovery events; each scan skips boards already known by device
 * path or serial number. A new board first plays a start-up animation and gets its keys labelled
 * on a background thread, and only then are its sources and sinks registered, so registration
 * finishes after loadMacroBoard has returned. On disposal every board shows the logo, the
 * receivers stop and the boards are closed.
 */
using LumosLIB.Kernel.Input.Macroboard;
using LumosLIB.Properties;
using LumosLIB.Tools;
using LumosLIB.Tools.I18n;
using OpenMacroBoard.SDK;
using org.symefen.DMXDude;
using org.symefen.lumos.Kernel.Input.Macroboard;
using org.symefen.lumos.Kernel.Input.v2;
using org.symefen.lumos.Kernel.Net;
using org.symefen.lumos.Kernel.Run;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using StreamDeckSharp;
using System.Management;
using System.Net;
using System.Threading;

namespace LumosLIB.Kernel.Input.Macroboard
{
    public abstract class AbstractMacroBoardManager : AbstractManagerAndService, IDisposable
    {
        protected abstract AbstractInputManager inputManager { get; }
        protected abstract AbstractNetManager netManager { get; }

        /// <summary>
        /// Holds one receiver per local IP address. initializeManager fills it and DisposeHook
        /// stops every entry.
        /// </summary>
        private List<DMXDudeReceiver> dudeReceiver = new List<DMXDudeReceiver>();

        public IReadOnlyDictionary<string, IMacroBoard> Boards { get { return _boards.AsReadOnly(); } }
        /// <summary>
        /// Keyed by serial number, whereas _boardsByDevicePath keeps the opened Stream Deck handle
        /// for each device path.
        /// </summary>
        private readonly Dictionary<string, IMacroBoard> _boards = new Dictionary<string, IMacroBoard>();
        private readonly Dictionary<string, IMacroBoard> _boardsByDevicePath = new Dictionary<string, IMacroBoard>();

        protected virtual bool RunDMXDudeReceiver { get { return false; } }

        protected static Bitmap StartAnimationGif { get { return Resources.rotatingLogo; } }


        public AbstractMacroBoardManager()
        {

        }
        ~AbstractMacroBoardManager()
        {
            Dispose();
        }

        private void Watcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            LoadConnectedBoards();
        }

        private void DMXDude_NewDudeDiscovered(object sender, EventArgs e)
        {
            log.Debug("DUDE Discovered");

            LoadConnectedBoards();
        }

        private void loadStreamDecks()
        {
            try
            {
                var deviceRefs = StreamDeck.EnumerateDevices().ToArray();


                foreach (var device in deviceRefs)
                {
                    // A path is skipped only when its handle also reached _boards. If
                    // loadMacroBoard gave up on an earlier handle, the path is opened again on the
                    // next scan.
                    if (_boardsByDevicePath.TryGetValue(device.DevicePath, out var known) && _boards.ContainsValue(known))
                        continue;

                    // The handle is recorded before loading so that the skip test above can find
                    // it on the next scan.
                    var deckHandle = _boardsByDevicePath[device.DevicePath] = StreamDeck.OpenDevice(device.DevicePath,true);
                    this.loadMacroBoard(deckHandle);

                }
            }
            catch (Exception e)
            {
                log.Error(string.Empty, e);
            }
        }

        private void loadDudes()
        {
            try
            {
                var allDiscoveredDudes = this.dudeReceiver
                    .SelectMany(r => r.DiscoveredDudes)
                    .ToList();

                // Where is evaluated lazily, so a dude added to _boards earlier in this loop is
                // skipped if another receiver lists it again.
                foreach (var device in allDiscoveredDudes.Where(d => !_boards.ContainsKey(IMacroBoardExtentions.GetSerialNumber(d))))
                    this.loadMacroBoard(device);
            }
            catch (Exception e)
            {
                log.Error(string.Empty, e);
            }
        }
        public void loadMacroBoard(IMacroBoard board)
        {
            if(board == null)
                throw new ArgumentNullException("board can't be NULL");

            // Reads the serial number up to 10 times, 100 ms apart. If all 10 reads return null,
            // about one second passes and the board is dropped without being stored or registered.
            var attempt = (byte)0;
            string serialNumber = null;
            while (serialNumber == null)
            {
                serialNumber = board.GetSerialNumber();

                if (serialNumber == null)
                    Thread.Sleep(100);

                if (serialNumber == null && ++attempt == 10)
                    return;
            }


            // Everything this board registers is grouped under a category built from "MacroBoard"
            // and "SN:" plus the serial number.
            var cat = new ParameterCategory("MacroBoard", new ParameterCategory(string.Format("SN:{0}", serialNumber)));

            
            // If a registered ConnectedInputSource's ID already contains this serial, the board's
            // sources already exist, so nothing is stored or registered again.
            if(this.inputManager?.RegisteredSources?.OfType<ConnectedInputSource>().Any(c => c.ID?.Contains(serialNumber) ?? false) == true)
                return;


            _boards[serialNumber] = board;

            // Registration is deferred so that it runs on the animation thread after the keys have
            // been labelled.
            Action action = () =>
            {
                // The column count is the number of distinct key X positions. With 5 columns, key
                // 7 is logged as row 2, column 3 (7 / 5 + 1, 7 % 5 + 1).
                var cols = board.Keys.GroupBy(k => k.X).Count();
                for (var i = 0; i < board.Keys.Count; i++)
                {
                    var col = i % cols + 1;
                    var row = i / cols + 1;

                    // Each key index gets one source and one bitmap sink. The board-wide
                    // connection source, brightness sink and screen sink follow once all keys are
                    // done.
                    inputManager.RegisterSource(new KeyButtonInputSource(cat, board, i));
                    inputManager.RegisterSink(new KeyButtonBitmapInputSink(cat, board, i));

                    log.Debug(string.Format("Added Source and Sink {0}.{1} of {2}", row, col, serialNumber));
                }
                inputManager.RegisterSource(new ConnectedInputSource(cat, board));
                inputManager.RegisterSink(new BrightnessInputSink(cat, board));
                inputManager.RegisterSink(new ScreenBitmapInputSink(cat, board));
            };
            StartAnimation(board, action);
        }

        internal static void StartAnimation(IMacroBoard deck, Action action = null)
        {
            var thread = new Thread(() =>
            {
                // Each GIF frame is pushed to the whole board and held for at least 20 ms, with
                // the clock polled every 10 ms.
                var animation = new AnimatedGif(StartAnimationGif);
                foreach (var frame in animation.Frames)
                {
                    deck.SetKeyBitmap(KeyBitmap.Create.FromBitmap(frame.Image as System.Drawing.Bitmap));
                    var now = DateTime.UtcNow.TimeOfDay.TotalMilliseconds;
                    while (DateTime.UtcNow.TimeOfDay.TotalMilliseconds - now < 20)
                    {
                        Thread.Sleep(10);
                    }
                }

                var cols = deck.Keys.GroupBy(k => k.X).Count();
                for (var keyId = 0; keyId < deck.Keys.Count; keyId++)
                {
                    var col = keyId % cols + 1;
                    var row = keyId / cols + 1;

                    // Each key is then cleared to black and shows, centred in white, the label
                    // returned by DummyT.@_ and its row.col position, using the same column
                    // arithmetic as loadMacroBoard.
                    deck.SetKeyBitmap(keyId, KeyBitmap.Create.FromGraphics(
                        deck.Keys[keyId].Width, deck.Keys[keyId].Height,
                        (g) =>
                        {
                            var font = new Font(FontFamily.GenericMonospace, 14f);
                            var format = (StringFormat)StringFormat.GenericTypographic.Clone();
                            format.Alignment = StringAlignment.Center;
                            format.LineAlignment = StringAlignment.Center;

                            g.Clear(System.Drawing.Color.Black);
                            g.DrawString($"{DummyT.@_("Button")}\r\n{row}.{col}", font, Brushes.White, new Rectangle(0, 0, deck.Keys[keyId].Width, deck.Keys[keyId].Height), format);
                        }
                    ));
                }

                if (action != null)
                    action.Invoke();
            });
            // The thread is a background thread, so an unfinished animation does not keep the
            // process from exiting. The registration action also runs on this thread.
            thread.IsBackground = true;
            thread.Name = typeof(AbstractMacroBoardManager).Name;
            thread.Priority = ThreadPriority.Highest;
            thread.Start();
        }

        protected override void initializeManager()
        {
            base.initializeManager();

            ManagementEventWatcher watcher = null;
            try
            {
                watcher = new ManagementEventWatcher();
                // Every matching device-change event triggers a full rescan of all boards, and
                // boards already known are skipped there.
                var query = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 2");
                watcher.EventArrived += Watcher_EventArrived;
                watcher.Query = query;
                watcher.Start();
            }
            catch (Exception e)
            {
                // Without WMI, hot-plugged Stream Decks are not picked up after start-up. The
                // watcher's finalizer would throw as well (Mono) and end the process.
                if (watcher != null) GC.SuppressFinalize(watcher);
                log.Warn("Unable to start ManagementEventWatcher: {0}", e,  e.Message);
            }


            if (RunDMXDudeReceiver)
            {
                try
                {
                    // Starts one receiver per address reported by the net manager, 50 ms apart.
                    var addr = this.netManager.IPAddresses;
                    
                    log.Info("Listening for DMXDudes on [{0}]", addr.Implode("], ["));

                    foreach (var ip in addr)
                    {
                        try
                        {
                            DMXDudeReceiver recv = new DMXDudeReceiver();
                            // The receiver is added before its address is parsed, so even one
                            // whose address fails to parse is in the list that DisposeHook stops.
                            dudeReceiver.Add(recv);

                            var ipAddress = IPAddress.Parse(ip);
                            log.Debug("Start Dude Receiver {0}", ipAddress);
                            recv.StartRecieverThread(ipAddress);
                            // A discovery event rescans all boards, Stream Decks included.
                            recv.NewDudeDiscovered += DMXDude_NewDudeDiscovered;
                            Thread.Sleep(50);
                        }
                        catch (Exception e)
                        {
                            // A failure for one address is logged, and the loop moves on to the
                            // next address.
                            log.Error(string.Empty, e);
                        }
                    }       
                }
                catch (Exception e)
                {
                    log.Error(string.Empty, e);
                }
            }


        }

        protected virtual void LoadConnectedBoards()
        {
            // Stream Decks are scanned first, then dudes. Each step catches and logs its own
            // errors, so a failure in one does not stop the other.
            loadStreamDecks();
            loadDudes();
        }

        protected override void DisposeHook(bool disposing)
        {
            base.DisposeHook(disposing);

            // Boards show the logo before the receivers stop, and their handles are disposed only
            // after the 100 ms pause.
            foreach (var board in _boards)
                board.Value.ShowLogo();

            foreach (var recv in dudeReceiver)
                recv.StopReceive();

            Thread.Sleep(100);

            foreach (var board in _boards)
                board.Value.Dispose();
        }
    }
}
