/*
 * Delegate for handlers receiving a sender, a command string and raw bytes.
 */
namespace org.symefen.lumos.Kernel.Net.BeamerTool {
    public delegate void OSCConnectorNewCommand(object sender, string command, byte[] raw);
}
