/*
 * Device parameter type for electrical values; every constructor sets its category to "Electrical"
 * after the base constructor has run, and the two static names are the ones ElectricalMetadata
 * matches against.
 */
using System;
using LumosLIB.Kernel;
using LumosLIB.Tools.I18n;
using org.symefen.lumos.Kernel.Devices;

namespace org.symefen.lumos.Kernel.Electricity
{
    [Serializable]
    public class ElectricalParameter : DeviceParameter
    {
        /// <summary>
        /// ElectricalMetadata compares parameter names to these two values ignoring case.
        /// </summary>
        public static readonly string PARA_STATIC_WATTAGE = DummyT._("Static Wattage");
        public static readonly string PARA_DIMMER_WATTAGE = DummyT._("Dimmer Wattage");

        public ElectricalParameter(string name, Type paraType) : base(name, paraType)
        {
            Category = new ParameterCategory(DummyT._("Electrical"));
        }

        public ElectricalParameter(string name, Type paraType, EGenericParameterOptions options)
            : base(name, paraType, options)
        {
            Category = new ParameterCategory(DummyT._("Electrical"));
        }

        public ElectricalParameter(string name, Type paraType, EGenericParameterOptions options, object[] enumValues)
            : base(name, paraType, options, enumValues)
        {
            Category = new ParameterCategory(DummyT._("Electrical"));
        }
    }
}
