using System;
using System.Text.RegularExpressions;
using org.symefen.lumos.Kernel.Main;

namespace org.symefen.lumos.Kernel.Scene.Trigger
{
    /// <summary>
    /// Container for saving the whole Trigger Object
    /// </summary>
    [Serializable]
    public class TriggerObject
    {
        /// <summary>
        /// Regular Expression
        /// </summary>
        public readonly Regex Expression;
        /// <summary>
        /// Name of the Trigger
        /// </summary>
        public readonly string Name;
        /// <summary>
        /// Some examples of this Trigger (usefull for the user interface)
        /// </summary>
        public readonly string[] Examples;

        /// <summary>
        /// Creates an TriggerObject;
        /// </summary>
        /// <param name="regex">Regular Expression</param>
        /// <param name="name">Name of the Trigger</param>
        /// <param name="examples">Some examples of this Trigger (usefull for the user interface)</param>
        public TriggerObject(Regex regex, string name, params string[] examples)
        {
            Expression = regex;
            Name = name;
            // Passing null explicitly for the params array would leave the examples null, so it
            // becomes an empty array; Examples is never null.
            Examples = examples ?? new string[0];
        }

        /// <summary>
        /// Two triggers are equal when their names match; Expression and Examples are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is TriggerObject)
            {
                TriggerObject b = (TriggerObject) obj;
                return b.Name.Equals(Name);
            }
            return false;
        }

        /// <summary>
        /// Hashes only Name to stay consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        public override string ToString()
        {
            // Gives "Name: pattern", with the regex shown as its pattern text.
            return Name + ": " + Expression;
        }
    }
}
