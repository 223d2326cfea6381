using System;
using System.Collections;
using System.Collections.Generic;
using LumosLIB.Tools.I18n;

namespace org.symefen.lumos.Kernel.Resource {
    /// <summary>
    /// A problem met while reading or writing data: its severity, message, where it happened and
    /// the exception behind it, with the errors that led to it as children.
    /// </summary>
    [Serializable]
    public class IOError : IEnumerable<IOError> {
        private readonly List<IOError> children = new List<IOError>();

        public EErrorType Error { get; private set; }
        public Translatable Text { get; private set; }
        public string Source { get; private set; }
        public Exception Exception { get; private set; }

        public string Message => T._(Text);

        public IOError(EErrorType error, Translatable message, string source, Exception exception = null) {
            Error = error;
            Text = message;
            Source = source;
            Exception = exception;
        }

        /// <summary>
        /// Copies the error with its children.
        /// </summary>
        public IOError(IOError other) : this(other.Error, other.Text, other.Source, other.Exception) {
            foreach (IOError child in other)
                children.Add(new IOError(child));
        }

        public void Add(IOError child) {
            if (child != null) children.Add(child);
        }

        public IEnumerator<IOError> GetEnumerator() => children.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public override string ToString() => Error + ": " + Message + " in " + Source;
    }
}
