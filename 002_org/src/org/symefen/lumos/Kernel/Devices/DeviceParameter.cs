/*
 * DeviceParameter is a GenericParameter whose three constructors chain down to the base one.
 * Options the caller leaves out become EGenericParameterOptions.DEFAULT, and enum values it leaves
 * out become null.
 */
using System;
using LumosLIB.Kernel;

namespace org.symefen.lumos.Kernel.Devices
{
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
