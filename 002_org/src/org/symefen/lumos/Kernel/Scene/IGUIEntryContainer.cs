/*
 * Lookupable, named container of scene entries with fanned delay and fade times, each in a plain
 * and a Down variant; IGUIScene extends it.
 */
using System.Collections.ObjectModel;
using LumosLIB.Kernel.Scene.Fanning;
using org.symefen.lumos.Kernel.Naming;
using org.symefen.lumos.Kernel.Scene.Entry;

namespace org.symefen.lumos.Kernel.Scene {
    public interface IGUIEntryContainer : ILookupable {
        string ID { get; }
        string Name { get; set; }
        NumericFannedValue GUIDelay { get; set; }
        NumericFannedValue GUIDelayDown { get; set; }
        NumericFannedValue GUIFade { get; set; }
        NumericFannedValue GUIFadeDown { get; set; }
        ReadOnlyCollection<IGUISceneEntry> GUISceneEntrys { get; }
    }
}
