/*
 * A named, typed parameter of an attachable, built on ParameterBase. It adds a unit, a
 * description, an owning attachable ID, a read-only flag and upper and lower bounds. Each bound
 * lives in its own AttachableBound, so UpperBound/LowerBound and the matching ...Object accessors
 * share one instance. The explicit IPropertyGridElement members expose the parameter to a property
 * grid. The description falls back to the name, fanning follows from the parameter type, and
 * device count, zero and empty rules and the grid's enum values are left null.
 */
using LumosLIB.GUI.Windows.PropertyGrid;
using LumosLIB.Kernel;
using LumosLIB.Kernel.Scene.Fanning;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.PropertyType;
using org.symefen.lumos.Kernel.PropertyValue.Propertybag;
using System;
using System.Collections.Generic;

namespace org.symefen.lumos.Kernel.PropertyValue.Attachable
{
    [Serializable]
    public class AttachableParameter : ParameterBase, IPropertyGridElement
    {
        public string Description = null;

        public readonly bool IsDevicePropertyType = false;

        public readonly string Unit = null;

        /// <summary>
        /// Created once per parameter and never replaced; changes made through UpperBoundObject or
        /// LowerBoundObject show up in UpperBound and LowerBound.
        /// </summary>
        private readonly AttachableBound _upperBound = new AttachableBound();
        private readonly AttachableBound _lowerBound = new AttachableBound();

        public AttachableParameter(string name, string unit, System.Type paraType) : base(name, paraType)
        {
            Unit = unit;
        }

        public AttachableParameter(string name, string unit, System.Type paraType, object[] enumValues) : base(name, paraType, enumValues)
        {
            Unit = unit;
        }

        /// <summary>
        /// Chains to the plain constructor first, so Unit is set before the device flag.
        /// </summary>
        public AttachableParameter(string name, string unit, System.Type paraType, bool isDevicePropertyType) : this(name, unit, paraType)
        {
            IsDevicePropertyType = isDevicePropertyType;
        }

        /// <summary>
        /// Same chaining as above, but through the constructor that takes enum values.
        /// </summary>
        public AttachableParameter(string name, string unit, System.Type paraType, object[] enumValues, bool isDevicePropertyType) : this(name, unit, paraType, enumValues)
        {
            IsDevicePropertyType = isDevicePropertyType;
        }

        public string AttachableID { get; set; } = null;

        public bool Readonly { get; set; } = false;

        public object UpperBound
        {
            get { return _upperBound.Bound; }
            set { _upperBound.Bound = value; }
        }

        public object LowerBound
        {
            get { return _lowerBound.Bound; }
            set { _lowerBound.Bound = value; }
        }

        public AttachableBound UpperBoundObject { get { return _upperBound; } }

        public AttachableBound LowerBoundObject { get { return _lowerBound; } }

        string IPropertyGridElement.Description
        {
            get
            {
                // A null or empty description gives, for a parameter named Speed, "Parameter
                // Speed".
                if (string.IsNullOrEmpty(Description))
                    return "Parameter " + Name;
                return Description;
            }
        }

        bool IPropertyGridElement.HasFanning
        {
            get
            {
                // True when the parameter type inherits IFannedValueContainer, as ReflectionTools
                // decides.
                return ReflectionTools.inherritsType(ParameterType, typeof(IFannedValueContainer));
            }
        }

        object IPropertyGridElement.UpperBound
        {
            get { return UpperBound; }
        }

        object IPropertyGridElement.LowerBound
        {
            get { return LowerBound; }
        }

        object[] IPropertyGridElement.ValueExamples
        {
            get
            {
                // Uses the base class's enum values as examples, or an empty array instead of
                // null.
                if (EnumValues != null)
                    return EnumValues;
                else return new object[0];
            }
        }

        int? IPropertyGridElement.DeviceCount
        {
            get
            {
                return null;
            }
        }

        bool? IPropertyGridElement.AllowZero
        {
            get
            {
                return null;
            }
        }

        bool? IPropertyGridElement.CanBeEmpty
        {
            get
            {
                return null;
            }
        }

        IEnumerable<IEnumObject> IPropertyGridElement.EnumValues
        {
            get
            {
                // Stays null even when EnumValues is set; those values reach the grid only through
                // ValueExamples.
                return null;
            }
        }

        bool? IPropertyGridElement.FixedEnumValues
        {
            get
            {
                return null;
            }
        }

        public override string ToString()
        {
            return "AP: " + Name;
        }
    }
}
