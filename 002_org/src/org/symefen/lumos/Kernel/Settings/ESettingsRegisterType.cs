/*
 * Where a setting is registered: application, project, or both.
 */
namespace org.symefen.lumos.Kernel.Settings
{
    public enum ESettingsRegisterType
    {
        APPLICATION,
        PROJECT,
        BOTH
    }
}
