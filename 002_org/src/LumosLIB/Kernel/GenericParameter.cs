using Lumos.GUI.UICustomization;
using LumosLIB.Tools;
using System;

namespace LumosLIB.Kernel
{
    /// <summary>
    /// Parameter for Feature Properties and Node Properties.
    /// </summary>
    [Serializable]
    public class GenericParameter : ParameterBase
    {
        /// <summary>
        /// Describes the GenericParameters behaviour
        /// </summary>
        public readonly EGenericParameterOptions Options;

        private string _displayName;

        private ParameterCategory _category;
        private ParameterCategory _rootCategory;

        /// <summary>
        /// Creates a GenericParameter.
        /// </summary>
        /// <param name="name">the Internal Name of the parameter.</param>
        /// <param name="paraType">the ValueType of the parameter.</param>
        /// <param name="options">Options for the GenericParameter.</param>
        /// <param name="enumValues">Possible enumValues when paraType is an enum. ATTENTION: Use LumosTools.WrapToObject() to Wrap possible Enum values.</param>
        public GenericParameter(string name, Type paraType, EGenericParameterOptions options, object[] enumValues)
            : base(name, paraType, enumValues)
        {
            Options = options;
        }

        /// <summary>
        /// Options is fixed at construction, while the display and metadata properties stay
        /// mutable.
        /// </summary>
        public bool IsTranslated { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Unit of the Parameter
        /// </summary>
        public string Unit { get; set; }

        public string DisplayName
        {
            get
            {
                // Falls back to the internal Name when no display name has been set.
                return _displayName ?? Name;
            }
            set
            {
                _displayName = value;
            }
        }

        public ParameterCategory Category
        {
            get { return _category; }
            protected set
            {
                _category = value;
            }
        }

        public ParameterCategory RootCategory
        {
            get { return _rootCategory; }
            set { _rootCategory = value; }
        }

        /// <summary>
        /// Returns the displayname for this parameter
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return GetType().Name + ": " + DisplayName;
        }

        /// <summary>
        /// Two parameters are equal only if their runtime types match and Name, DisplayName, type,
        /// Options and Category all match. RootCategory, Description and Unit are ignored. Renaming
        /// DisplayName therefore changes the hash code, so the parameter must not be mutated while
        /// it is a key in a hash set or dictionary.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is GenericParameter)
            {
                var b = (GenericParameter)obj;
                return GetType() == b.GetType() &&
                       Equals(Name, b.Name) &&
                       Equals(DisplayName, b.DisplayName) &&
                       Equals(ParameterType, b.ParameterType) &&
                       Options == b.Options &&
                       Equals(Category, b.Category);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Hashes exactly the same fields that Equals compares, which keeps the two consistent.
            return LumosTools.CalculateHash(GetType(), Name, DisplayName, ParameterType, Options, Category);
        }

        /// <summary>
        /// whether the parameter may be set at runtime or not
        /// </summary>
        public bool IsReadonly => (Options & EGenericParameterOptions.READONLY) == EGenericParameterOptions.READONLY;

        public bool IsPersistent => (Options & EGenericParameterOptions.PERSISTANT) == EGenericParameterOptions.PERSISTANT;

        public bool IsHidden => (Options & EGenericParameterOptions.HIDDEN) == EGenericParameterOptions.HIDDEN;

        public bool IsMultiselectable => (Options & EGenericParameterOptions.MULTISELECTABLE) == EGenericParameterOptions.MULTISELECTABLE;

        public bool IsInstant => (Options & EGenericParameterOptions.INSTANT) == EGenericParameterOptions.INSTANT;

        public bool NoCache => (Options & EGenericParameterOptions.NO_CACHE) == EGenericParameterOptions.NO_CACHE;

        /// <summary>
        ///   gets if cloning binary serialization should be suppressed even if [Serializable] attribute is present
        /// </summary>
        public bool NoClone => (Options & EGenericParameterOptions.NO_CLONE) == EGenericParameterOptions.NO_CLONE;
    }
}
