/*
 * Reports a settings change, tagged with the settings type and a registration flag.
 */
using System;
using org.symefen.lumos.Kernel.Settings;

namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public class SettingChangedMessage : PropertyChangedMessage
    {
        public readonly ESettingsType Type;
        
        public readonly bool IsRegistered;
        
        public SettingChangedMessage(ESettingsType type, string propertyName, object newValue, bool isRegistered)
            : base(String.Empty, propertyName, newValue)
        {
            Type = type;
            IsRegistered = isRegistered;
        }

        public override string UniqueID
        {
            get
            {
                // The type name is prefixed with no separator in front of the base ID.
                return Type +  base.UniqueID;
            }
        }
    }
}
