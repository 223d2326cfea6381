/*
 * A nested device property that links both to its direct parent property and to a root
 * IGUIDeviceProperty, and adds a category string and a Hidden flag.
 */
using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.Naming;
using org.symefen.lumos.Kernel.Devices;

namespace org.symefen.lumos.Kernel.DeviceProperties.SubProperties
{
    public interface IGUIDeviceSubProperty : IGUIDevicePropertyBase
    {
        IGUIDevicePropertyBase ParentGUIDeviceProperty { get; }
        IGUIDeviceProperty RootGUIDeviceProperty { get; }

        string SubPropertyCategory { get; }
        bool Hidden { get; }
    }

}
