// Stand-in for the StreamDeckSharp library (Stream Deck boards over USB HID; not served on NuGet here):
// the device list and the board with its serial number. No USB is read: a caller connects StandInStreamDeck
// boards under a device path, and EnumerateDevices/OpenDevice serve those.
using System;
using System.Collections.Generic;
using System.Linq;
using OpenMacroBoard.SDK;

namespace StreamDeckSharp
{
    public interface IStreamDeckBoard : IMacroBoard
    {
        string GetSerialNumber();
    }

    public class StandInStreamDeck : StandInBoard, IStreamDeckBoard
    {
        private readonly string serialNumber;

        public StandInStreamDeck(string serialNumber, int columns = 5, int rows = 3) : base(columns, rows)
        {
            this.serialNumber = serialNumber;
        }

        public virtual string GetSerialNumber() => serialNumber;
    }

    public class StreamDeckDeviceReference
    {
        public StreamDeckDeviceReference(string devicePath)
        {
            DevicePath = devicePath;
        }

        public string DevicePath { get; }
    }

    public static class StreamDeck
    {
        private static readonly Dictionary<string, IStreamDeckBoard> devices = new Dictionary<string, IStreamDeckBoard>();
        private static readonly Dictionary<string, int> openCounts = new Dictionary<string, int>();

        /// <summary>Plugs a board in under the device path.</summary>
        public static void Connect(string devicePath, IStreamDeckBoard board)
        {
            lock (devices) devices[devicePath] = board;
        }

        public static void Disconnect(string devicePath)
        {
            lock (devices) devices.Remove(devicePath);
        }

        /// <summary>How often OpenDevice opened the device at this path.</summary>
        public static int OpenCount(string devicePath)
        {
            lock (devices) return openCounts.TryGetValue(devicePath, out var n) ? n : 0;
        }

        public static IEnumerable<StreamDeckDeviceReference> EnumerateDevices()
        {
            lock (devices) return devices.Keys.Select(p => new StreamDeckDeviceReference(p)).ToList();
        }

        public static IStreamDeckBoard OpenDevice(string devicePath, bool useWriteCache)
        {
            lock (devices)
            {
                if (!devices.TryGetValue(devicePath, out var board))
                    throw new ArgumentException("No Stream Deck at " + devicePath);
                openCounts[devicePath] = OpenCount(devicePath) + 1;
                return board;
            }
        }
    }
}
