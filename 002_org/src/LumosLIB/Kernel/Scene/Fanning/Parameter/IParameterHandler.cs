using System;
using Lumos.GUI.UICustomization;

namespace LumosLIB.Kernel.Scene.Fanning.Parameter
{
    /// <summary>
    /// Provides the parameter named ParameterName (used in fanned values as "{name}") for the value
    /// types it supports.
    /// </summary>
    public interface IParameterHandler
    {
        string HandlerName { get; }
        string ParameterName { get; }
        EUiValueType[] SupportetValueTypes { get; }
        Type ConvertetValueType { get; }
        Type Type { get; }
        void Initialize();
        IParameter CreateInstance(string name, string id = null);
    }
}
