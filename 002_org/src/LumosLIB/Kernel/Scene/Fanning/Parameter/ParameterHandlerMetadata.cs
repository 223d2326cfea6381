/*
 * Copies a parameter handler's descriptive values into a serializable record. The handler itself
 * and its Type are kept in fields marked NonSerialized. Initialize and CreateInstance forward to
 * the handler through null-conditional calls. After deserialization those fields are null, so
 * Initialize does nothing and CreateInstance returns null, while the copied names and types
 * remain.
 */
using Lumos.GUI.UICustomization;
using System;

namespace LumosLIB.Kernel.Scene.Fanning.Parameter
{
    [Serializable]
    public class ParameterHandlerMetadata : IParameterHandler
    {
        [NonSerialized]
        public Type type;

        [NonSerialized]
        public IParameterHandler handler;

        public string HandlerName { get; }

        public string ParameterName { get; }

        public EUiValueType[] SupportetValueTypes { get; }

        public Type ConvertetValueType { get; }

        public Type Type { get { return type; } }

        public IParameterHandler Handler { get { return handler; } }

        public void Initialize()
        {
            Handler?.Initialize();
        }

        public IParameter CreateInstance(string name, string id = null)
        {
            // Returns null instead of throwing when no handler is attached.
            return Handler?.CreateInstance(name, id);
        }

        /// <summary>
        /// The values are read once here, so later changes on the handler are not reflected in
        /// these properties.
        /// </summary>
        public ParameterHandlerMetadata(IParameterHandler parameterHandler)
        {
            HandlerName = parameterHandler.HandlerName;
            ParameterName = parameterHandler.ParameterName;
            SupportetValueTypes = parameterHandler.SupportetValueTypes;
            ConvertetValueType = parameterHandler.ConvertetValueType;
            this.type = parameterHandler.Type;
            this.handler = parameterHandler;
        }
    }
}
