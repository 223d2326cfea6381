/*
 * Enumerates automix modes, each tagged through ParameterDescription with a lookup key and a
 * display label.
 */
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.HAL.Handler.Color
{
    /// <summary>
    /// Member keys extend this key with a dash suffix.
    /// </summary>
    [ParameterDescription("AutomixMode", "Automix Mode")]
    public enum ERGBPlusLogicHandling
    {
        [ParameterDescription("AutomixMode-None", "None")]
        NONE,
        
        [ParameterDescription("AutomixMode-Add", "Add")]
        ADD,
       
        [ParameterDescription("AutomixMode-Only", "Only")]
        ONLY
    }
}
