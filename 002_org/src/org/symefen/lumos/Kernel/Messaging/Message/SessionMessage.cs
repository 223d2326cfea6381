using System;

namespace org.symefen.lumos.Kernel.Messaging.Message
{

    /// <summary>
    /// Message about a session register or deregister operation.
    /// </summary>
    [Serializable]
    public class SessionMessage : AbstractMessage
    {
        /// <summary>
        /// Operation type.
        /// </summary>
        public enum EChangeType { REGISTER, DEREGISTER }

        /// <summary>
        /// Name of the Session on the source host.
        /// </summary>
        public readonly string Name;
	
        /// <summary>
        /// Host of the Session (typically an IP).
        /// </summary>
        public readonly string Host;

        /// <summary>
        /// Operation type this message is about.
        /// </summary>
        public readonly EChangeType Type;

        /// <summary>
        /// True if this is a new session register message. False if this is a keepalive message.
        /// </summary>
        public readonly bool NewSession;
	
        /// <summary>
        /// Constructor.
        /// 
        /// @param name
        ///            session name.
        /// @param host
        ///            session host (ip).
        /// @param type
        ///            type of this operation (register or deregister).
        /// @param newSession
        ///            True if this is a new session register message.
        /// </summary>
        public SessionMessage(String name, String host, EChangeType type, bool newSession)
        {
            Name = name;
            Host = host;
            Type = type;
            NewSession = newSession;
        }

        /// <returns> unique string. </returns>
        public override string UniqueID
        {
            get
            {
                // NewSession is not in the key, so a register message and a keepalive for the same
                // session merge.
                return Name + "#" + Host + "#" + Type;
            }
        }
    }
}
