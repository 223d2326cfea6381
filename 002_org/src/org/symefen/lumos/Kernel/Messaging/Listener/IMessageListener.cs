using org.symefen.lumos.Kernel.Messaging.Message;

namespace org.symefen.lumos.Kernel.Messaging.Listener {
    /// <summary>
    /// Describes all classes who want to listen to a message
    /// </summary>
    public interface IMessageListener {
        /// <summary>		
        /// This method is starting point for new input messages.
        /// Publish the message into own method.
        /// </summary>
        /// <param name="message"></param>
        void onMessage(IMessage message);
    }
}
