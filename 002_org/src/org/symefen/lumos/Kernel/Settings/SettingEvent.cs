/*
 * Handler signature for setting changes, receiving the sender and SettingChangedEventArgs.
 */
namespace org.symefen.lumos.Kernel.Settings
{
    public delegate void SettingEvent(object sender, SettingChangedEventArgs args);
}
