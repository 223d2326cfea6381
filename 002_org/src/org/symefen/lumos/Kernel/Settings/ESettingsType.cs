/*
 * Scope of a setting: application, project, or project and application.
 */
namespace org.symefen.lumos.Kernel.Settings
{
    public enum ESettingsType
    {
        APPLICATION,
        PROJECT,
        PROJECT_APPLICATION
    }
}
