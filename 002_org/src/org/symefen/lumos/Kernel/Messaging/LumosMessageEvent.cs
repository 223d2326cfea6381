using org.symefen.lumos.Kernel.Messaging.Message;

namespace org.symefen.lumos.Kernel.Messaging {
    /// <summary>
    /// Event-Prototype for Messaging
    /// </summary>
    /// <param name="message"></param>
    public delegate void LumosMessageEvent(IMessage message);
}
