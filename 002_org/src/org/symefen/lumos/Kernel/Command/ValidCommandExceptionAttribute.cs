/*
 * Marker attribute with no data, allowed once per class and inherited by subclasses.
 */
using System;

namespace org.symefen.lumos.Kernel.Command
{
    [AttributeUsage(System.AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class ValidCommandExceptionAttribute : Attribute
    {
        public ValidCommandExceptionAttribute()
        { }
    }
}
