/*
 * Holds a device's static and dimmer wattage, both kept non-negative, and exposes them through the
 * generic parameter interface by parameter name. Parameters lists the two names, getParameter and
 * setParameter route a case-insensitive name match to the properties, and testParameter applies
 * the same non-negative rule without storing anything.
 */
using System;
using System.Collections.Generic;
using LumosLIB.Kernel;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Electricity
{
    public class ElectricalMetadata : IParameterable<ElectricalParameter>
    {
        private double _staticWattage;
        private double _dimmerWattage;

        public double StaticWattage
        {
            get { return _staticWattage; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value", "StaticWattage has to be >= 0");
                _staticWattage = value;
            }
        }

        public double DimmerWattage
        {
            get { return _dimmerWattage; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value", "DimmerWattage has to be >= 0");
                _dimmerWattage = value;
            }
        }

        #region IParameterable<ElectricalParameter> Members

        public List<ElectricalParameter> Parameters
        {
            get
            {
                // Builds a new list on each read, so changes to the returned list affect nothing
                // here.
                var l = new List<ElectricalParameter>();
                l.Add(new ElectricalParameter(ElectricalParameter.PARA_STATIC_WATTAGE, typeof(double)));
                l.Add(new ElectricalParameter(ElectricalParameter.PARA_DIMMER_WATTAGE, typeof(double)));
                return l;
            }
        }

        public object getParameter(ElectricalParameter parameter)
        {
            if (parameter.Name.EqualsIgnoreCase(ElectricalParameter.PARA_STATIC_WATTAGE))
                return StaticWattage;
            if (parameter.Name.EqualsIgnoreCase(ElectricalParameter.PARA_DIMMER_WATTAGE))
                return DimmerWattage;

            // Names other than the two wattage parameters yield null.
            return null;
        }

        public bool setParameter(ElectricalParameter parameter, object value)
        {
            if (parameter.Name.EqualsIgnoreCase(ElectricalParameter.PARA_STATIC_WATTAGE))
            {
                // The cast unboxes, so the value must be a boxed double; a boxed int throws
                // InvalidCastException, and a negative double throws from the property setter.
                StaticWattage = (double)value;
                return true;
            }
            if (parameter.Name.EqualsIgnoreCase(ElectricalParameter.PARA_DIMMER_WATTAGE))
            {
                DimmerWattage = (double)value;
                return true;
            }

            // Unknown names are reported by false rather than by an exception.
            return false;
        }

        public bool testParameter(ElectricalParameter parameter, object value)
        {
            if (parameter.Name.EqualsIgnoreCase(ElectricalParameter.PARA_STATIC_WATTAGE)
                || parameter.Name.EqualsIgnoreCase(ElectricalParameter.PARA_DIMMER_WATTAGE))
                return value is double && (double)value >= 0;
            // Other names are accepted, since this class stores nothing for them.
            return true;
        }

        #endregion
    }
}
