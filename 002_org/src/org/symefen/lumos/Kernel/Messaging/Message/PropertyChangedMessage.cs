using System;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Messaging.Message {
    [Serializable]
    public class PropertyChangedMessage : AbstractMessage {
        /// <summary>
        ///     fully qualified (owner) name
        /// </summary>
        public readonly string FQN;

        private readonly string name;

        /// <summary>
        ///     the new value
        /// </summary>
        public readonly object NewValue;

        public PropertyChangedMessage(string fqn, string name, object newValue) {
            // MessageID is set to the owner name alone, without the property, so it can repeat
            // across properties of one owner; UniqueID adds the property name.
            FQN = MessageID = fqn;
            this.name = name;
            NewValue = newValue;
        }

        public virtual string Name => name;

        /// <summary>
        /// Built from the property name itself, not the virtual Name, so a subclass that overrides
        /// Name still keeps changes of different properties apart.
        /// </summary>
        public override string UniqueID => FQN + "#" + name;
    }
}
