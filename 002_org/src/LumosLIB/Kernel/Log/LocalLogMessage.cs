/*
 * Wraps a message string in an immutable struct whose ToString returns it unchanged; a default
 * instance returns null.
 */
using System.Diagnostics.CodeAnalysis;

namespace LumosLIB.Kernel.Log
{
    public struct LocalLogMessage
    {
        private readonly string message;

        public LocalLogMessage(string message)
        {
            this.message = message;
        }

        public override string ToString()
        {
            return message;
        }
    }
}
