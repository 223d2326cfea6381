/*
 * Holds one attachable's parameter values, keyed by name, next to the metadata they belong to.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace org.symefen.lumos.Kernel.PropertyValue.Attachable
{
    [Serializable]
    public class AttachableParameterBag
    { 
        public readonly AttachableMetadata Source;

        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public AttachableParameterBag(AttachableMetadata source)
        {
            this.Source = source;
        }

        public void SetParameter(string name, object value)
        {
            // Overwrites any earlier value under the same name instead of rejecting duplicates.
            parameters[name] = value;
        }

        public object GetParameter(string name)
        {
            // Unknown names return null, which looks the same as a stored null.
            if (parameters.ContainsKey(name))
                return parameters[name];
            else return null;
        }

        public ReadOnlyCollection<string> Parameters
        {
            get
            {
                // Copies the keys into a new list on each call, so the result is a snapshot that
                // later SetParameter calls leave unchanged.
                return new List<string>(parameters.Keys).AsReadOnly();
            }
        }
    }
}
