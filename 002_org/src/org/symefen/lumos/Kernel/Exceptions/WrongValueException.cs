using System;

namespace org.symefen.lumos.Kernel.Exceptions
{
    /// <summary>
    /// A value given as text or object could not be read as the wanted kind of value.
    /// </summary>
    public class WrongValueException : LumosException
    {
        public WrongValueException(string message) : base(message)
        {
        }
    }
}
