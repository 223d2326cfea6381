using System;

namespace org.symefen.lumos.Kernel.Messaging.Message
{
    /// <summary>
    /// Implementation for a generic message which contains message data, which can be
    /// used for arbitrary information.
    /// </summary>
    [Serializable]
    public class GenericMessage : AbstractMessage
    {
        /// <summary>
        /// Message data.
        /// </summary>
        public readonly object[] MessageData = null;

        /// <summary>
        /// Payload is set only by the second constructor and is otherwise null.
        /// </summary>
        public readonly string Payload = null;

        private readonly string id;

        /// <summary>
        /// Generic message implemenation.
        /// 
        /// @param data
        ///            Data.
        /// </summary>
        public GenericMessage(string id, params object[] data)
        {
            MessageData = data;
            this.id = id;
        }

        public GenericMessage(string id, string payload, params object[] data):this(id, data)
        {
            Payload = payload;
        }

        /// <returns> Unique ID of this message. </returns>
        public override string UniqueID
        {
            get
            {
                // The caller's id is the whole key, so all generic messages sharing an id merge,
                // whatever their data.
                return id;
            }
        }
    }
}
