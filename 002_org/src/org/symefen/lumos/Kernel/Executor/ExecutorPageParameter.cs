/*
 * Describes one executor-page setting as a generic parameter with its own display name. The static
 * labels are built through DummyT._, while each underscore constant is a plain literal for the
 * page name, page number or column count. Every shorter constructor fills in defaults and ends in
 * the five-argument one.
 */
using LumosLIB.Tools.I18n;
namespace org.symefen.lumos.Kernel.Executor
{
    using System;

    [Serializable]
    public class ExecutorPageParameter : LumosLIB.Kernel.GenericParameter
    {
        public static readonly String NAME = DummyT._("Page Name");
        public static readonly String PAGE_NUMBER = DummyT._("Page Number");
        public static readonly String COL_COUNT = DummyT._("Column Count");


        /// <summary>
        /// The new modifier hides an inherited _NAME member, so code typed against this class gets
        /// this literal.
        /// </summary>
        public new const String _NAME = "Name";
        public const String _PAGE_NUMBER = "PageNumber";
        public const String _COL_COUNT = "ColCount";

        public ExecutorPageParameter(String name, String displayName, Type paraType) : this(name, displayName, paraType, null)
        {
        }

        public ExecutorPageParameter(String name, String displayName, Type paraType, Object[] enumValues) : this(name, displayName, paraType, LumosLIB.Kernel.EGenericParameterOptions.DEFAULT, enumValues)
        {
        }

        public ExecutorPageParameter(String name, String displayName, Type paraType, LumosLIB.Kernel.EGenericParameterOptions options) : this(name, displayName, paraType, options, null)
        {
        }

        /// <summary>
        /// DisplayName is assigned only after the base constructor has taken name, type, options
        /// and enum values.
        /// </summary>
        public ExecutorPageParameter(String name, String displayName, Type paraType, LumosLIB.Kernel.EGenericParameterOptions options, Object[] enumValues) : base(name, paraType, options, enumValues)
        {
            DisplayName = displayName;
        }
    }
}
