// first form, written for issue 10; the owning area completes it
using System;
using LumosLIB.Kernel;

namespace org.symefen.lumos.Kernel.Devices
{
    /// <summary>
    /// Generic parameter of a device; shaped like GroupParameter.
    /// </summary>
    [Serializable]
    public class DeviceParameter : GenericParameter
    {
        public DeviceParameter(string name, Type paraType) : this(name, paraType, EGenericParameterOptions.DEFAULT)
        {
        }

        public DeviceParameter(string name, Type paraType, EGenericParameterOptions options) : this(name, paraType, options, null)
        {
        }

        public DeviceParameter(string name, Type paraType, EGenericParameterOptions options, object[] enumValues) :
        base(name, paraType, options, enumValues)
        {
        }
    }
}
