/*
 * Abstract base for named, typed parameters. The constructors validate the name and type, keep any
 * enum values, and start ValueType as Unknown. Subclasses such as GenericParameter add options and
 * categories.
 */
using System;
using System.Linq;
using LumosLIB.Tools;
using Lumos.GUI.UICustomization;

namespace LumosLIB.Kernel
{
    [Serializable]
    public abstract class ParameterBase
    {
        public static readonly string PARA_NAME = "Name";

        public readonly string Name;
        public readonly Type ParameterType;
        public readonly object[] EnumValues;

        private readonly WriteOnce<bool> _nullable = new WriteOnce<bool>("IsNullable");

        protected ParameterBase(string name, Type paraType)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");
            if (paraType == null) throw new ArgumentNullException("paraType");

            // A null or blank name throws ArgumentNullException first, and a name with an
            // underscore, such as "Color_Temp", throws ArgumentException.
            if (name.Contains("_")) throw new ArgumentException("Name contains \"_\". Thats not allowed!", "name");

            Name = name;
            ParameterType = paraType;
            ValueType = EUiValueType.Unknown;
        }

        protected ParameterBase(string name, Type paraType, object[] enumValues)
            : this(name, paraType)
        {
            EnumValues = enumValues;
        }


        public int SaveOrder { get; set; }
        public object Tag { get; set; }
        public EUiValueType ValueType { get; set; }

        public bool IsNullable
        {
            get { return _nullable.Value; }
            set { _nullable.Value = value; }
        }
    }
}
