/*
 * Holds the state of one conflict: its type, XML element, parent item and version. Callers push IO
 * errors into it and read them back by enumerating the context, and a handler can set Handled and
 * a ReturnValue.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace org.symefen.lumos.Kernel.Resource.ConflictHandler
{
    public class ConflictContext : IEnumerable<IOError>
    {
        readonly List<IOError> errors = new List<IOError>();
        /// <summary>
        /// Starts unhandled, with a null return value and UNKNOWN type; the public constructor
        /// chains here and then replaces the type.
        /// </summary>
        ConflictContext()
            : base()
        {
            this.Handled = false;
            this.ReturnValue = null;
            this.Type = EConflictType.UNKNOWN;
        }

        public ConflictContext(EConflictType type)
            : this()
        {
            this.Type = type;
        }

        public void PushIOError(IOError error)
        {
            // Adds lock on the list itself, so concurrent pushes do not corrupt it.
            lock (this.errors)
            {
                errors.Add(error);
            }
        }

        public EConflictType Type { get; private set; }

        public bool Handled { get; set; }

        public object ReturnValue { get; set; }

        public string ValueString { get; set; }

        public string TypeString { get; set; }

        public XmlElement Element { get; set; }

        public ManagedTreeItem Parent { get; set; }

        public double Version { get; set; }

        #region IEnumerable implementation
        /// <summary>
        /// Yields errors in the order they were pushed.
        /// </summary>
        public IEnumerator<IOError> GetEnumerator()
        {
            return errors.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
