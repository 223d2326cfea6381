/*
 * Fog output settings passed to IGUIDeviceManager.SetFogControlState: off, four fixed percentages
 * and four timer patterns, each carrying a ParameterDescription key and display label.
 */
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.Project {
    public enum EFogControlState {
        [ParameterDescription("Off", "Off")]
        Off,        
        [ParameterDescription("_100_p", "100%")]
        _100_p,
        [ParameterDescription("_75_p", "75%")]
        _75_p,
        [ParameterDescription("_50_p", "50%")]
        _50_p,
        [ParameterDescription("_25_p", "25%")]
        _25_p,        
        /// <summary>
        /// Shown labels come from the attribute, not the member name; for example Timer__80_s20 is
        /// displayed as Timer 80/20.
        /// </summary>
        [ParameterDescription("Timer__80_s20", "Timer 80/20")]
        Timer__80_s20,
        [ParameterDescription("Timer__60_s40", "Timer 60/40")]
        Timer__60_s40,
        [ParameterDescription("Timer__40_s60", "Timer 40/60")]
        Timer__40_s60,
        [ParameterDescription("Timer__20_s80", "Timer 20/80")]
        Timer__20_s80
    }
}
