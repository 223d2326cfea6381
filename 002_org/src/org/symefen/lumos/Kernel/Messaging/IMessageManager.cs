using System.Collections.ObjectModel;
using System.Linq;
using org.symefen.lumos.Kernel.Messaging.Listener;
using org.symefen.lumos.Kernel.Messaging.Message;
using org.symefen.lumos.Kernel.Naming;
using org.symefen.lumos.Kernel.Run;

namespace org.symefen.lumos.Kernel.Messaging
{
    /// <summary>
    /// Defines an Event-Class to communicate via messages between the kernel and the gui
    /// </summary>
    public interface IMessageManager
    {
        /// <summary>
        /// subscribes to a message provider
        /// </summary>
        /// <param name="listener"></param>
        /// <param name="producerID"></param>
        /// <param name="messageID"></param>
        /// <returns></returns>
        void registerMessageListener(IMessageListener listener, string producerID, string messageID);

        /// <summary>
        /// unsubscribes from a message provider
        /// </summary>
        /// <param name="listener"></param>
        /// <param name="producerID"></param>
        /// <param name="messageID"></param>
        /// <returns></returns>
        void deregisterMessageListener(IMessageListener listener, string producerID, string messageID);

        /// <summary>
        /// returns all registered message producers
        /// </summary>
        /// <returns></returns>
        ReadOnlyCollection<string> MessageProducers { get; }

        /// <summary>
        /// returns a list of all supported messages of the specified producer
        /// </summary>
        /// <param name="producerID"></param>
        /// <returns>null, if producerID is unknown in this context</returns>
        ReadOnlyCollection<string> getProducersMessages(string producerID);

        /// <summary>
        /// Sets a filter to the specified <code>listener</code> for all
        /// or the specified <code>producerID</code> or <code>messageID</code> provided by the
        /// specified <code>producerID</code>
        /// to constrain/filter the messages to be received.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="listener"></param>
        /// <param name="producerID"></param>
        /// <param name="messageID"></param>
        void setMessageFilter(MessageFilter filter, IMessageListener listener, string producerID, string messageID);

        /// <summary>
        /// Removes a filter from the specified <code>listener</code> for all
        /// or the specified <code>producerID</code> or <code>messageID</code> provided by the
        /// specified <code>producerID</code>
        /// </summary>
        /// <param name="listener"></param>
        /// <param name="producerID"></param>
        /// <param name="messageID"></param>
        void removeMessageFilter(IMessageListener listener, string producerID, string messageID);
    }
}
