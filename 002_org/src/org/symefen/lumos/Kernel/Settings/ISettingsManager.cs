/*
 * Declares the settings service: typed get and set of unregistered values with defaults supplied
 * by the caller, per-session user settings, registration of settings with a type and default, and
 * typed access to registered settings by scope. AbstractSettingsManager implements it and raises
 * SettingChanged after writes that change a stored value.
 */
using System;
using System.Collections.Generic;
// ReSharper disable UnusedMemberInSuper.Global

namespace org.symefen.lumos.Kernel.Settings
{
    public interface ISettingsManager
    {
        event SettingEvent SettingChanged;
        event Func<string, object[]> SettingEnumValuesResolve;

        /// <summary>
        /// Return defaultValue when the value is missing or cannot be read as the requested type;
        /// the string[] form covers list settings.
        /// </summary>
        string getUnregisteredSetting(ESettingsType type, string path, string defaultValue);
        int getUnregisteredSetting(ESettingsType type, string path, int defaultValue);
        double getUnregisteredSetting(ESettingsType type, string path, double defaultValue);
        bool getUnregisteredSetting(ESettingsType type, string path, bool defaultValue);
        string[] getUnregisteredSetting(ESettingsType type, string path, string[] defaultValues);

        /// <summary>
        /// Return whether a stored value was actually changed.
        /// </summary>
        bool setUnregisteredSetting(ESettingsType type, string path, string value);
        bool setUnregisteredSetting(ESettingsType type, string path, int value);
        bool setUnregisteredSetting(ESettingsType type, string path, double value);
        bool setUnregisteredSetting(ESettingsType type, string path, bool value);
        bool setUnregisteredSetting(ESettingsType type, string path, string[] values);

        /// <summary>
        /// Keyed by a session name instead of a settings scope.
        /// </summary>
        string getUserSetting(string sessionName, string path, string defaultValue);
        int getUserSetting(string sessionName, string path, int defaultValue);
        bool getUserSetting(string sessionName, string path, bool defaultValue);

        bool setUserSetting(string sessionName, string path, string value);
        bool setUserSetting(string sessionName, string path, int value);
        bool setUserSetting(string sessionName, string path, bool value);

        IEnumerable<SettingsMetadata> RegisteredSettings { get; }

        /// <summary>
        /// Each overload records the setting together with its type and default value.
        /// </summary>
        void registerSetting(SettingsMetadata meta, object defaultValue);
        void registerSetting(SettingsMetadata meta, string defaultValue);
        void registerSetting(SettingsMetadata meta, int defaultValue);
        void registerSetting(SettingsMetadata meta, double defaultValue);
        void registerSetting(SettingsMetadata meta, bool defaultValue);

        Type getSettingType(string path);
        object[] getEnumValues(string path);

        bool isRegisteredSetting(string path);
        /// <summary>
        /// Throws by default when the value is missing; with throwOnNotFound false, a missing value
        /// yields default(T).
        /// </summary>
        T getSetting<T>(ESettingsType type, string path, bool throwOnNotFound = true);
        bool setSetting(ESettingsType type, string path, string value);
        bool setSetting(ESettingsType type, string path, int value);
        bool setSetting(ESettingsType type, string path, double value);
        bool setSetting(ESettingsType type, string path, bool value);

        IEnumerable<string> RegisteredDefaultConfigurations { get; }
    }
}
