/*
 * Reports a parameter change on a property object, adding the parameter name to the property
 * change message.
 */
using System;


namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public class ParameterChangedMessage : PropertyChangedMessage
    {
        /// <summary>
        /// Parameter name for this message.
        /// </summary>
        public readonly string ParameterName;

        public ParameterChangedMessage(string fqn, string name, string parameterName, Object newValue) 
            : base (fqn, name, newValue)
        {
            ParameterName = parameterName;
        }

        /// <summary>
        /// Replaces the name passed to the constructor, e.g. parameter "Dimmer" gives
        /// "Parameter#Dimmer".
        /// </summary>
        public override string Name
        {
            get { return "Parameter#" + ParameterName; }
        }

        public override string UniqueID
        {
            get
            {
                // Appending the parameter name keeps changes to different parameters apart.
                return base.UniqueID + "#" + ParameterName;
            }
        }
    }
}
