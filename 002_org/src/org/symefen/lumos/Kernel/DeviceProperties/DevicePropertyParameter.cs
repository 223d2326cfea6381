/*
 * A generic parameter tied to a device property, with fixed names for automix modes, mixer modes
 * and device options. Equality goes past the base check by walking both parameters' category
 * chains from the root: inner levels must match flat, the last level must match by name, and both
 * chains must end at the same depth. GetHashCode walks the same chain so that it sums the same
 * levels that Equals visits.
 */
using System;
using LumosLIB.Kernel;
using LumosLIB.Tools.I18n;

namespace org.symefen.lumos.Kernel.DeviceProperties
{
    [Serializable]
    public class DevicePropertyParameter : GenericParameter
    {
        /// <summary>
        /// Keys for the automix, white automix and mixer mode choices; each mode value starts with
        /// its group's name.
        /// </summary>
        public const string PARA_AUTOMIX_MODE = "AutomixMode";
        public const string PARA_AUTOMIX_MODE_NONE = "AutomixMode-None";
        public const string PARA_AUTOMIX_MODE_ADD_WHITE = "AutomixMode-Add";
        public const string PARA_AUTOMIX_MODE_ONLY_WHITE = "AutomixMode-Only";
        public const string PARA_WHITE_AUTOMIX_MODE = "WhiteAutomixMode";
        public const string PARA_WHITE_AUTOMIX_MODE_NONE = "WhiteAutomixMode-None";
        public const string PARA_WHITE_AUTOMIX_MODE_ADD_WHITE = "WhiteAutomixMode-AddWhite";
        public const string PARA_WHITE_AUTOMIX_MODE_ONLY_WHITE = "WhiteAutomixMode-OnlyWhite";
        public const string PARA_MIXER_MODE = "MixerMode";
        public const string PARA_MIXER_MODE_LTP = "MixerModeLTP";
        public const string PARA_MIXER_MODE_HTP = "MixerModeHTP";
        public const string PARA_MIXER_MODE_LoTP = "MixerModeLoTP";
        /// <summary>
        /// These names are built through DummyT._ once when the type loads, unlike the compile-time
        /// constants above.
        /// </summary>
        public static readonly string PARA_AUTOPREPARE = DummyT._("Autoprepare");
        public static readonly string PARA_WHEEL_INDEX = DummyT._("Wheelindex");
        public static readonly string PARA_ENABLE_GLOBAL_FOG = DummyT._("Global Fog Enabled");
        public static readonly string PARA_ENABLE_GLOBAL_COOL = DummyT._("Global Cool Enabled");
        public static readonly string PARA_ENABLE_GLOBAL_HEAT = DummyT._("Global Heat Enabled");
        public static readonly string PARA_FLIP_PANTILT = DummyT._("Flip Pan/Tilt");
        public static readonly string PARA_MATRIX_MIRROR_HORIZONTAL = DummyT._("Mirror Horizontal");
        public static readonly string PARA_MATRIX_MIRROR_VERTICAL = DummyT._("Mirror Vertical");
        public static readonly string PARA_MATRIX_ROTATE_CLOCKWISE = DummyT._("Rotate Clockwise");
        public static readonly string PARA_RADIX_MATRIX_PATTERN = DummyT._("Is Pattern");


        /// <summary>
        /// Both shorter constructors chain down to the four-argument one, filling in DEFAULT
        /// options and no enum values.
        /// </summary>
        public DevicePropertyParameter(string name, Type paraType) : this(name, paraType, EGenericParameterOptions.DEFAULT)
        {

        }

        public DevicePropertyParameter(string name, Type paraType, EGenericParameterOptions options) : this(name, paraType, options, null)
        {

        }

        public DevicePropertyParameter(string name, Type paraType, EGenericParameterOptions options, object[] enumValues) :
        base(name, paraType, options, enumValues)
        {

        }

        /// <summary>
        /// PropertyID and DeviceID stay unset until assigned and play no part in Equals or
        /// GetHashCode.
        /// </summary>
        public string PropertyID { get; set; }

        public string DeviceID { get; set; }

        public override bool Equals(object obj)
        {
            if (base.Equals(obj))
            {
                DevicePropertyParameter parameter = (DevicePropertyParameter)obj;
                var thisCat = this.RootCategory;
                var compare = parameter.RootCategory;
                // Each level that has a subcategory is compared flat, then both chains step down
                // together; for a chain A>B>C, A and B go through EqualsFlat and C is left for the
                // name check below.
                while (thisCat.SubCategory != null)
                {
                    if (!thisCat.EqualsFlat(compare)) return false;
                    thisCat = thisCat.SubCategory;
                    compare = compare.SubCategory;
                }
                // A null here means the other chain is shorter, and a further level means it is longer,
                // so the two cannot be equal.
                if (compare == null || compare.SubCategory != null || !object.Equals(thisCat.Name, compare.Name)) return false;
                return true;
            }
            else return false;
        }

        public override int GetHashCode()
        {
            // Adds the base hash, the hash of each level that has a subcategory, and the name hash
            // of the last level, walking the chain the same way Equals does.
            int hash = base.GetHashCode(); ;
            var cat = RootCategory;
            while (cat.SubCategory != null)
            {
                hash += cat.GetHashCode();
                cat = cat.SubCategory;
            }
            // The last level contributes only its name, since Equals compares that level by name
            // alone.
            hash += cat.Name.GetHashCode();
            return hash;
        }
    }
}
