/*
 * Enumerates white automix modes, each tagged through ParameterDescription with a lookup key and a
 * display label.
 */
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.HAL.Handler.Color
{
    /// <summary>
    /// Member keys extend this key with a dash suffix.
    /// </summary>
    [ParameterDescription("WhiteAutomixMode", "White Automix Mode")]
    public enum ERGBWLogicHandling
    {
        [ParameterDescription("WhiteAutomixMode-None", "None")]
        NONE,

        [ParameterDescription("WhiteAutomixMode-AddWhite", "Add White")]
        ADD_WHITE,

        [ParameterDescription("WhiteAutomixMode-OnlyWhite", "Only White")]
        ONLY_WHITE
    }
}
