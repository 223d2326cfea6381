/*
 * Filter operators; each NOT_ value is its positive value negated, so NOT_REGEX is -3.
 */
namespace org.symefen.lumos.Kernel.Messaging {
    public enum EFilterOption {
        NONE = 0,
        IN = 1,
        NOT_IN = IN * -1,
        NULL = 2,
        NOT_NULL = NULL * -1,
        REGEX = 3,
        NOT_REGEX = REGEX * -1
    }
}
