using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Messaging.Message
{
    /// <summary>
    /// Basic implementation of IMessage. Uses a sequence/counter so that messages
    /// are asynchron received in FIFO order.
    /// </summary>
    [Serializable]
    public abstract class AbstractMessage : IMessage
    {
        /**
         * String for creating messageKeys.
         */
        private string messageId = null;

        /// <summary>
        /// Producer identification string.
        /// </summary>
        private string producerId = null;

        /// <summary>
        /// This message's sequence number.
        /// </summary>
        private readonly long sequenceNumber;

        private readonly List<string> sessionNames = new List<string>();

        /// <summary>
        /// Counter used to attach a sequence number to each message.
        /// </summary>
        private static long sequenceNumberCounter;

        /// <summary>
        /// Type of transport.
        /// </summary>
        private EMessageTransportType transportType = EMessageTransportType.ALL;


        /**
         * Constructor.
         */

        protected AbstractMessage()
        {
            // Interlocked makes each number unique across threads, and the numbers rise in
            // construction order, which keeps delivery FIFO.
            sequenceNumber = Interlocked.Increment(ref sequenceNumberCounter);
        }

        public long MessageSequenceNumber
        {
            get
            {
                return sequenceNumber;
            }
        }

        /// <returns> producerID </returns>
        public string ProducerID
        {
            get
            {
                return producerId;
            }
            set
            {
                producerId = value;
            }
        }


        /// <returns> messageID </returns>
        public string MessageID
        {
            get
            {
                return messageId;
            }
            set
            {
                this.messageId = value;
            }
        }
        

        public abstract string UniqueID { get; }

        /// <summary>
        /// The session names have special meaning depending on the transport type.
        /// </summary>
        /// <returns>A read only list of session names.</returns>
        public ReadOnlyCollection<string> SessionNames
        {
            get
            {
                return sessionNames.AsReadOnly();
            }
        }

        /// <summary>
        /// Defines the transport type of this message.
        /// </summary>
        /// <returns>Transport type</returns>
        public EMessageTransportType TransportType
        {
            get
            {
                return transportType;
            }
            set
            {
                transportType = value;
            }
        }

        /// <summary>
        /// Adds the session names.
        /// </summary>
        /// <param name="names">The session names to add.</param>
        public void AddSessionNames(params string[] names)
        {
            // An empty or null argument list leaves the session names unchanged; duplicate names
            // are not filtered out.
            if (LumosTools.NotEmpty(names)) sessionNames.AddRange(LumosTools.NotNull(names));
        }

        /// <param name="name">
        ///            Name of the param </param>
        /// <returns> The string value of the parameter, or null if not set </returns>
        public virtual string getParameter(string name)
        {
            return null;
        }

        /// <returns> The debug string or null if not implemented </returns>
        public virtual string ToDebugString()
        {
            return null;
        }

        /// <summary>
        /// Produces "producer#message"; a null ID in either part becomes an empty segment.
        /// </summary>
        public static String CreateMessageKey(IMessage m)
        {
            return CreateMessageKey(m.MessageID, m.ProducerID);
        }

        public static String CreateMessageKey(string MessageID, string ProducerID)
        {
            return ProducerID + '#' + MessageID;
        }

        public static String CreateUniqueMessageKey(IMessage m)
        {
            return CreateUniqueMessageKey(m.MessageID, m.ProducerID, m.UniqueID);
        }

        /// <summary>
        /// Example: producer "P", message "M", unique "d1#ADDED" gives "P#M#d1#ADDED".
        /// </summary>
        public static String CreateUniqueMessageKey(string MessageID, string ProducerID, string UniqueID)
        {
            return ProducerID + '#' + MessageID + '#' + UniqueID;
        }

        public static string[] GetPartsFromKey(String key)
        {
            // Only keys with two or three parts are accepted; the third part, a UniqueID, may
            // itself hold a '#'.
            string[] parts = key.Split(new[] { '#' }, 3);
            if (parts.Length == 2 || parts.Length == 3) return parts;
            else return null;
        }

        public static String GetMessageIDFromKey(String key)
        {
            string[] parts = GetPartsFromKey(key);
            // Index 1 is the message ID and index 0 the producer, matching the order in which
            // CreateMessageKey builds the key.
            if (parts != null) return parts[1];
            else return null;
        }

        public static String GetProducerIDFromKey(String key)
        {
            string[] parts = GetPartsFromKey(key);
            if (parts != null) return parts[0];
            else return null;
        }
    }
}
