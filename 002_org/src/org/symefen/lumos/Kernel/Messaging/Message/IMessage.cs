using System.Linq;
using System.Collections.ObjectModel;

namespace org.symefen.lumos.Kernel.Messaging.Message {
    /// <summary>
    /// Interface allow a type to be sent and received over the messaging pipe line.
    /// </summary>
    public interface IMessage {
        /// <summary>
        /// returns a dynamically updated incremental sequence number
        /// which symbolizes the global sequence number of all messages sent
        /// from this sender/application.
        /// The sequence number is updates on every new message and
        /// is unique for a sender/application
        /// </summary>
        long MessageSequenceNumber { get; }

        /// <summary>
        /// a unique ID identifying the producer of this message such as
        /// the corresponding plugins name
        /// </summary>
        string ProducerID { get; set; }

        /// <summary>
        /// a unique ID within the set of messagetypes 
        /// for this message. 
        /// </summary>
        string MessageID { get; set; }

        /// <summary>
        /// A unique ID within the set of all messages send from/to this
        /// runtime of kernel or gui.
        /// </summary>
        string UniqueID { get; }

        /// <summary>
        /// names of the sessions where to send this message to
        /// if empty the message is seen as broadcast to all targets
        /// target = session
        /// </summary>
        ReadOnlyCollection<string> SessionNames { get; }

        /// <summary>
        /// specifies how to handle the message sending
        /// </summary>
        EMessageTransportType TransportType { get; set; }

        /// <summary>
        /// adding a session name as disgnator for a receiver
        /// </summary>
        void AddSessionNames(params string[] names);

        /// <summary>
        /// Returns the value of the message parameter given by <code>name</code>.
        /// If no such parameter exists or its value is null
        /// then null is returned.
        /// 
        /// Messages may also provide the elements of the filter as
        /// parameters. To retrieve one of the filter elements,
        /// the name of the filter element must be provided.
        /// Message-Parameters get handled first regarding two
        /// parameters with the same name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        string getParameter(string name);

        /// <returns>
        /// Returns a "debug string" representation of this message
        /// </returns>
        string ToDebugString();
    }
}
