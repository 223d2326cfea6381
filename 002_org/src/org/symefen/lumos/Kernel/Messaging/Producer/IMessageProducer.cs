using System.Linq;
using org.symefen.lumos.Kernel.Messaging.Listener;

namespace org.symefen.lumos.Kernel.Messaging.Producer {
    /// <summary>
    /// This interface defines a messagesending component
    /// </summary>
    public interface IMessageProducer {
        /// <summary>
        /// producer id
        /// </summary>
        string ProducerID { get; }
    }

    /// <summary>
    /// This interface defines a messagesending component
    /// that handles the Listerner and the Messagefileter for all
    /// of its supported Messages.
    /// Whether or not a component is better of as an ISelfHandledMessageProducer 
    /// can be determined by the expected number of separated thread that make use 
    /// of that component.
    /// Why should a component be an IMessageProducer and/or a ISelfHandledMessageProducer?
    /// -> The kernel offers its services in a strictly synchronous way (for time critical reasons of
    /// lighting control). Therefore every time that a gui needs to get information from the kernel
    /// a context switch from the thread belonging to gui to the thread belonging to the kernel will
    /// be done.
    /// In GUI context there exist some situations when we need to poll information from the kernel very often
    /// without the necessity of the context switch. Because every context switch costs a lot of time a
    /// component should handle the registration/filtering by itself (ISelfHandledMessageProducer) 
    /// to provide its services without any thread switching.
    /// On the other hand a component handling many threads from different sources must be able 
    /// to do its work synchronous too. For that the component can choose to be an IMessageProducer
    /// only, so the context switch is done implicitly by the kernel infrastructure.
    /// 
    /// </summary>
    public interface ISelfHandledMessageProducer : IMessageProducer {
        /// <summary>
        /// Same contract as the manager's registration, but without the producer id because the
        /// producer itself is the one being addressed.
        /// </summary>
        void registerMessageListener(IMessageListener listener, string messageID);
        void deregisterMessageListener(IMessageListener listener, string messageID);

        /// <summary>
        /// Filters set here are kept by the producer itself, so they work only for the messages
        /// this producer supports.
        /// </summary>
        void setMessageFilter(MessageFilter filter, IMessageListener listener, string messageID);
        void removeMessageFilter(IMessageListener listener, string messageID);
    }
}
