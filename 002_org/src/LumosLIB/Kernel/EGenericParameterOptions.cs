/*
 * Flag options of a generic parameter, combined bitwise; DEFAULT is PERSISTANT | MULTISELECTABLE,
 * value 10.
 */
using System;

namespace LumosLIB.Kernel
{
    [Flags]
    public enum EGenericParameterOptions
    {
        NONE = 0,
        READONLY = 1,
        PERSISTANT = 2,
        HIDDEN = 4,
        MULTISELECTABLE = 8,
        INSTANT = 16,
        NO_CACHE = 32,
        NO_CLONE = 64,
        DEFAULT = PERSISTANT | MULTISELECTABLE
    }
}
