using System;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Messaging.Message
{
    /// <summary>
    /// Simple message to signal property value changes.
    /// </summary>
    [Serializable]
    public class PropertyValueChangeMessage : AbstractMessage
    {
        public static readonly string PARA_DEVICE_ID = "DeviceID";
        public static readonly string PARA_PROPERTY_ID = "PropertyID";
        public readonly string DeviceID;
        public readonly string PropertyID;
        public readonly Object NewValue;

        /// <summary>
        /// Constructor.
        /// 
        /// @param deviceId
        ///            DeviceID.
        /// @param propertyId
        ///            PropertyID unique inside a device.
        /// @param newValue
        ///            New value of this property.
        /// </summary>
        public PropertyValueChangeMessage(string deviceId, string propertyId, Object newValue)
        {
            DeviceID = deviceId;
            PropertyID = propertyId;
            NewValue = newValue;
        }

        /// <summary>
        /// Return the unique ID for this message.
        /// </summary>
        public override string UniqueID
        {
            get
            {
                // The property comes first, then the device. Example: "Dimmer#dev1".
                return (PropertyID + "#" + DeviceID);
            }
        }

        /// <returns> If the parameter is set, the string value of the param is returned. </returns>
        public override string getParameter(String name)
        {
            // Only the DeviceID and PropertyID names are answered; any other name falls back to
            // the base method, which gives null.
            if (PARA_DEVICE_ID.Equals(name))
            {
                return DeviceID;
            } 
            if (PARA_PROPERTY_ID.Equals(name))
            {
                return PropertyID;
            } 
            return base.getParameter(name);
        }

        public override String ToString()
        {
            return String.Format("PVCM: {0}, {1}", UniqueID, NewValue);
        }

        public override string ToDebugString()
        {
            const string Format = "Message: {0}, Producer: {1}, Type: {2}, Value {3}, ValueType {4}";
            // A null value prints through LumosTools' null-string behaviour, and its type column
            // becomes an empty string.
            return String.Format(Format, MessageID, ProducerID, TransportType, LumosTools.ObjectToString(NewValue, LumosTools.EStringBehavior.NULL_STRING), NewValue == null ? "" : (object)NewValue.GetType());
        }
    }
}
