/*
 * Turns GUI-side groups, properties, sub-properties and beams into descriptor objects. FromGroup
 * records the member device IDs and converts each group property. Each property descriptor gets a
 * type descriptor, its parent beam descriptor and a recursive tree of sub-property descriptors.
 * The relative flag is passed unchanged to the type-descriptor calls at every level.
 */
using org.symefen.lumos.Kernel.DeviceProperties;
using org.symefen.lumos.Kernel.DeviceProperties.SubProperties;
using org.symefen.lumos.Kernel.Devices;
using System;
using System.Linq;
using org.symefen.lumos.Kernel.PropertyType;

namespace LumosLIB.Kernel.Devices.Descriptor
{
    public static class DescriptorTools
    {
        public static DeviceGroupDescriptor FromGroup(IGUIDeviceGroup group, bool relative)
        {
            if (group == null)
                throw new ArgumentNullException("group");

            var descriptor = new DeviceGroupDescriptor(group.ID, group.Name, group.GUIDevices.Select(c => c.ID));

            foreach (var prop in group.GUIProperties)
                descriptor.AddProperty(DescriptorTools.FromDeviceProperty(prop, relative));

            return descriptor;
        }

        public static DevicePropertyDescriptor FromDeviceProperty(IGUIDeviceProperty property, bool relative)
        {
            if (property == null)
                throw new ArgumentNullException("property");

            var descriptor = new DevicePropertyDescriptor(property.ID, property.Name, property.DisplayName, property.PropertyType, property.CurrentGUIValue.GUIValue);

            descriptor.Type = property.MergedGUIPropertyType.getTypeDescriptor(relative);


            // FromDeviceBeam throws ArgumentNullException for a null beam, so a property needs a
            // ParentGUIBeam to convert.
            descriptor.ParentBeam = FromDeviceBeam(property.ParentGUIBeam);

            // Sibling sub-properties get display orders 0, 1, 2 and so on in enumeration order.
            // Each nested level restarts from 0.
            int sortIndex = 0;
            foreach (var prop in property.GUISubProperties)
                descriptor.AddSubProperty(DescriptorTools.FromDeviceSubProperty(prop, relative, sortIndex++));

            return descriptor;
        }

        public static DeviceSubPropertyDescriptor FromDeviceSubProperty(IGUIDeviceSubProperty property, bool relative, int sortIndex = 0)
        {
            if (property == null)
                throw new ArgumentNullException("property");

            object subValue = null;
            // The value is taken from the root property's current value by this sub-property's
            // name. If that root value is not an ILumosValue, the descriptor's value stays null.
            var rootValue = property.RootGUIDeviceProperty.CurrentGUIValue.GUIValue;
            if(rootValue is ILumosValue)
                subValue = ((ILumosValue)rootValue).GetSubValue(property.Name);

            var descriptor = new DeviceSubPropertyDescriptor(property.ID, property.Name, property.DisplayName, property.PropertyType, subValue, property.Hidden, property.SubPropertyCategory);
            descriptor.DisplaySortOrder = sortIndex;
            var rootProperty = property.RootGUIDeviceProperty;
            // The type also comes from the root property's merged type, keyed by this
            // sub-property's name, rather than from the sub-property itself.
            descriptor.Type = rootProperty.MergedGUIPropertyType.getSubTypeDescriptor(relative, property.Name);

            int childSort = 0;
            foreach (var prop in property.GUISubProperties)
                descriptor.AddSubProperty(DescriptorTools.FromDeviceSubProperty(prop, relative, childSort++));

            return descriptor;
        }

        public static DeviceBeamDescriptor FromDeviceBeam(IGUIDeviceBeam beam)
        {
            if (beam == null)
                throw new ArgumentNullException("beam");

            return new DeviceBeamDescriptor(beam.ID, beam.Name, beam.BeamNumber);
        }
    }
}
