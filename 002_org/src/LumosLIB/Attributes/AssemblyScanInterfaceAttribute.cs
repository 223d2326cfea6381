using System;

namespace LumosLIB.Attributes
{
    /// <summary>
    /// Marks an interface whose implementations are found by scanning assemblies.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public class AssemblyScanInterfaceAttribute : Attribute
    {
    }
}
