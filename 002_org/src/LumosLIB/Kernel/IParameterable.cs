using System.Collections.Generic;

namespace LumosLIB.Kernel
{
    /// <summary>
    /// An object whose values are read and written through its parameters.
    /// </summary>
    public interface IParameterable<T> where T : ParameterBase
    {
        List<T> Parameters { get; }

        object getParameter(T parameter);

        bool setParameter(T parameter, object value);

        bool testParameter(T parameter, object value);
    }
}
