/*
 * GUI-side view of a default configuration. It is lookupable, holds GenericParameter values, and
 * has an ID, a Name, an ESettingsType category and the Type of its parameters.
 */
using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.Naming;
using org.symefen.lumos.Kernel.Settings;
using System;

namespace org.symefen.lumos.Kernel.DefaultConfiguration
{
    public interface IGUIDefaultConfiguration : ILookupable, IParameterable<GenericParameter>
    {
        string ID { get; }
        
        string Name { get; }
        ESettingsType ConfigurationType { get; }
        Type ParameterType { get; }
    }
    
}
