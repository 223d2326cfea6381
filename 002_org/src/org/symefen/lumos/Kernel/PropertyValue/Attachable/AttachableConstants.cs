/*
 * Shared names for attachable kinds. The const type names feed type checks, such as the rule that
 * Effect metadata needs a cardinality. The readonly fields hold display labels.
 */
namespace org.symefen.lumos.Kernel.PropertyValue.Attachable
{
    public static class AttachableConstants
    {
        public const string EFFECT_TYPE_NAME = "Effect";
        public const string FILTER_TYPE_NAME = "Filter";

        public static readonly string EFFECT_TYPE_DISPLAYNAME = "Effect";
        public static readonly string MATRIX_EFFECT_TYPE_DISPLAYNAME = "Matrix Effect";
        public static readonly string RADIX_EFFECT_TYPE_DISPLAYNAME = "Radix Effect";
    }
}
