/*
 * Announces a change to a default configuration and carries its ID, its name and its settings
 * type.
 */
using System;
using org.symefen.lumos.Kernel.Settings;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Messaging.Message
{
	[Serializable]
	public class DefaultConfigurationChangedMessage : AbstractChangedMessage
	{
		public readonly string DefaultConfigurationID;
		public readonly string Name;
		public readonly ESettingsType SettingsType;

		public DefaultConfigurationChangedMessage(string defaultConfigurationID, string name, ESettingsType settingsType) : this(defaultConfigurationID, name,
			settingsType, EChangeType.CHANGED)
		{
		}

		public DefaultConfigurationChangedMessage(string defaultConfigurationID, string name, ESettingsType settingsType, EChangeType type) : base(type)
		{
			DefaultConfigurationID = defaultConfigurationID;
			Name = name;
			SettingsType = settingsType;
		}

		public override string UniqueID
		{
			// Uses the ID's hash code instead of the ID and leaves Name out, so two messages that
			// differ only in name share a unique ID. The ID must not be null, because GetHashCode
			// is called on it.
			get { return DefaultConfigurationID.GetHashCode().ToString() + "#" + SettingsType.ToString() + "#" + Type.ToString(); }
		}
	}
}
