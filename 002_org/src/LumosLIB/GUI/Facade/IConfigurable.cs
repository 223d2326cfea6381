using System.Collections.Generic;
using LumosLIB.Kernel;

namespace LumosLIB.GUI.Facade
{
    /// <summary>
    /// An object whose settings the GUI shows and edits through generic parameters.
    /// </summary>
    public interface IConfigurable
    {
        IEnumerable<GenericParameter> ConfigParameters { get; }
    }
}
