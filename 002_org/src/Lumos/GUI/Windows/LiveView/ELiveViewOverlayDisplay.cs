/*
 * Lists three levels of live view overlay, none, important or all, each with a display label keyed
 * OverlayDisplay#member name.
 */
using LumosLIB.Attributes;

namespace Lumos.GUI.Windows.LiveView
{
    [ParameterDescription("OverlayDisplay", "Overlay Display")]
    public enum ELiveViewOverlayDisplay
    {
        [ParameterDescription("OverlayDisplay#" + nameof(None), "Show none")] None,
        [ParameterDescription("OverlayDisplay#" + nameof(Important), "Show important")] Important,
        [ParameterDescription("OverlayDisplay#" + nameof(All), "Show all")] All,
    }
}
