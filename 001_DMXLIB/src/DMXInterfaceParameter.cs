/*
 * Describes one configurable interface setting: its name, value type, option flags and,
 * optionally, the fixed choices it can take. Each flag property tests one bit of Options, so
 * several can be true at once.
 */
using System;
using System.Linq;

namespace DMXLIB
{
    [Serializable]
    public sealed class DMXInterfaceParameter
    {
        public readonly string Name;
        public readonly EDMXInterfaceParameterType Options;
        public readonly Type ParameterType;
        public readonly object[] EnumValues;

        /// <summary>
        /// Names containing an underscore are rejected, so "Baud_Rate" throws. This constructor
        /// leaves EnumValues null, which AbstractDMXInterface.Parameters passes through unchanged.
        /// </summary>
        public DMXInterfaceParameter(string name, Type parameterType, EDMXInterfaceParameterType options)
        {
            if (name.Contains("_"))
            {
                throw new ArgumentException("Name contains \"_\". Thats not allowed!", "name");
            }

            this.Name = name;
            this.Options = options;
            this.ParameterType = parameterType;
        }

        /// <summary>
        /// Supplies the choices whose ObjectContainer entries AbstractDMXInterface.Parameters
        /// replaces with wrappers.
        /// </summary>
        public DMXInterfaceParameter(string name, Type parameterType, EDMXInterfaceParameterType options, object[] enumValues)
            : this(name, parameterType, options)
        {
            EnumValues = enumValues;
        }

        #region Properties
        public bool IsReadonly
        {
            get {
                return (Options & EDMXInterfaceParameterType.READONLY) ==
                       EDMXInterfaceParameterType.READONLY;
            }
        }

        public bool IsPersistent
        {
            get { 
                return (Options & EDMXInterfaceParameterType.PERSISTENT) == 
                       EDMXInterfaceParameterType.PERSISTENT;
            }
        }

        public bool IsHidden
        {
            get
            {
                return (Options & EDMXInterfaceParameterType.HIDDEN) == 
                       EDMXInterfaceParameterType.HIDDEN;
            }
        }

        public bool IsStatic
        {
            get
            {
                return (Options & EDMXInterfaceParameterType.STATIC) ==
                       EDMXInterfaceParameterType.STATIC;
            }
        }

        public string Description { get; set; }
        #endregion
    }
}
