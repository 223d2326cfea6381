namespace org.symefen.lumos.Kernel.Settings
{
    /// <summary>
    /// Describes a registered setting: its dotted path and the scope it is registered for.
    /// Two metadata are equal when their paths are.
    /// </summary>
    public class SettingsMetadata
    {
        public readonly string Path;

        public readonly ESettingsRegisterType SettingsType;

        public SettingsMetadata(string path, ESettingsRegisterType settingsType)
        {
            Path = path;
            SettingsType = settingsType;
        }

        public override bool Equals(object obj)
        {
            return obj is SettingsMetadata && Equals(((SettingsMetadata)obj).Path, Path);
        }

        public override int GetHashCode()
        {
            return Path == null ? 0 : Path.GetHashCode();
        }

        public override string ToString()
        {
            return Path + " (" + SettingsType + ")";
        }
    }
}
