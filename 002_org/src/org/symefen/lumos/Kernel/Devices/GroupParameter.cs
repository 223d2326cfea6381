/*
 * A generic parameter type for device groups, with names for group number, master and image
 * parameters. Its two shorter constructors fall through to the four-argument one with DEFAULT
 * options and no enum values, and that one passes everything on to the base.
 */
using System;
using org.symefen.lumos.Kernel.Resource;
using LumosLIB.Kernel;
using LumosLIB.Tools.I18n;

namespace org.symefen.lumos.Kernel.Devices
{
    [Serializable]
    public class GroupParameter : GenericParameter
    {
        public static readonly string PARA_GROUP_NUMBER = DummyT._("Group Number");
        public static readonly string PARA_GROUP_MASTER = DummyT._("Group Master");
        public static readonly string PARA_GROUP_IMAGE = DummyT._("Image");

        public GroupParameter(string name, Type paraType) : this(name, paraType, EGenericParameterOptions.DEFAULT)
        {

        }

        public GroupParameter(string name, Type paraType, EGenericParameterOptions options) : this(name, paraType, options, null)
        {

        }

        public GroupParameter(string name, Type paraType, EGenericParameterOptions options, object[] enumValues) :
        base(name, paraType, options, enumValues)
        {

        }

    }

}
