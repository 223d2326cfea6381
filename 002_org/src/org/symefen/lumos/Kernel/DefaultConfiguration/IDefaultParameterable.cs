/*
 * Contract for GenericParameter sets that belong to a named configuration. Such a set raises
 * PropertyChanged, reports its ParameterType, and Clone returns a new IDefaultParameterable.
 */
using System;
using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.Naming;

namespace org.symefen.lumos.Kernel.DefaultConfiguration {

    public interface IDefaultParameterable : IParameterable<GenericParameter> {
                                             
        event PropertyChangedEvent PropertyChanged;    
        Type ParameterType { get; }

        string ConfigurationName { get; }
        IDefaultParameterable Clone();

    }

}
