/*
 * Converts bools to and from the default true and false setting strings.
 */
namespace org.symefen.lumos.Kernel.Settings
{
    public static class BoolSetting
    {
        public static string FromBool(bool value)
        {
            return value ? SettingsConst._BOOL_TRUE_DEFAULT : SettingsConst._BOOL_FALSE_DEFAULT;
        }

        public static bool FromString(string value)
        {
            // Any string other than the exact true default reads as false; null throws.
            return value.Equals(SettingsConst._BOOL_TRUE_DEFAULT);
        }
    }
}
