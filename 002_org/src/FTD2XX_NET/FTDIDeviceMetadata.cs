using System;

namespace FTD2XX_NET
{
    /// <summary>
    /// Structure to hold FTDI device information.
    /// Each element relates to the device data structure of the same name.
    /// </summary>
    [Serializable]
    public class FTDIDeviceMetadata
    {
        /// <summary>
        /// Serial and Description keep the raw values as given; the _...Clean fields hold the same
        /// text with CR/LF removed and trimmed.
        /// </summary>
        public readonly string Serial;

        public readonly string _serialClean; // SerialNumber of the FTDI device (Clean of LF CR)

        public readonly string Description;

        public readonly string _descriptionClean; // Description of the FTDI device (Clean of LF CR)

        public readonly uint LocationID;

        public readonly bool Open;

        /// <param name="serial">Serial Number of the device</param>
        /// <param name="description">Clean User description</param>
        /// <param name="locactionId">Location Id of the device</param>
        /// <param name="open">Is the device open?</param>
        public FTDIDeviceMetadata(string serial, string description, uint locactionId, bool open)
        {
            Serial = serial;
            _serialClean = CleanString(serial);
            Description = description;
            _descriptionClean = CleanString(description);
            LocationID = locactionId;
            Open = open;
        }

        /// <summary>
        /// Picks a label from what is present. Serial "" with description "USB" at location 5 gives
        /// "USB [5]". With both empty it gives just "5".
        /// </summary>
        public override string ToString()
        {
            if (String.IsNullOrEmpty(_serialClean))
            {
                return String.IsNullOrEmpty(_descriptionClean) ? LocationID.ToString() : _descriptionClean + " [" + LocationID + "]";
            }
            
            return _descriptionClean + " [" + _serialClean + "]";
        }

        /// <summary>
        /// Removes every CR and LF, not only trailing ones, and then trims the surrounding
        /// whitespace.
        /// </summary>
        public static string CleanString(string str)
        {
            return str.Replace("\n", string.Empty).Replace("\r", string.Empty).Trim();
        }
    }
}
