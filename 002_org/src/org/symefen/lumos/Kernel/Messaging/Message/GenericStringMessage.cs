using System;

namespace org.symefen.lumos.Kernel.Messaging.Message
{

    /// <summary>
    /// Implementation for a generic message which contains a message string, which can be
    /// used for arbitrary information.
    /// </summary>
    [Serializable]
    public class GenericStringMessage : AbstractMessage
    {

        /// <summary>
        /// Unique identification for this message.
        /// </summary>
        public readonly string StringID;

        /// <summary>
        /// Message.
        /// </summary>
        public readonly string Message;

        /// <summary>
        /// Generic message implemenation.
        /// 
        /// @param id
        ///            Unique identifycation for this message.
        /// @param message
        ///            Generic message string.
        /// </summary>
        public GenericStringMessage(string id, String message)
        {
            StringID = id;
            this.Message = message;
        }

        /// <returns> Unique ID of this message. </returns>
        public override string UniqueID
        {
            get
            {
                // The merge key is StringID only, so two messages with the same ID but different
                // text merge into one.
                return StringID;
            }
        }
    }
}
