/*
 * GUI view of a scene that adds trigger, enable, autoprepare, comment, number and type settings to
 * the entry container, and exposes timing read-outs: time left for duration, fade and delay,
 * absolute start, fade and delay times, and a fade percentage.
 */
using System;
using LumosLIB.Kernel.Scene.Fanning;
using org.symefen.lumos.Kernel.Naming;
using org.symefen.lumos.Kernel.Scene.Entry;
using org.symefen.lumos.Kernel.Scene.Trigger;

namespace org.symefen.lumos.Kernel.Scene {
    public interface IGUIScene : IGUIEntryContainer, ILookupable {
        TriggerValue GUITriggerValue { get; set;  }
        bool GUISceneEnabled { get; set;  }
        bool GUIAutoprepareEnabled { get; set; }
        string GUIComment { get; set; }
        SceneNumber GUINumber { get; set; }
        int SceneIndex { get; }
        ESceneType Type { get; }
        bool TakeFades { get; set; }
        long SceneDurationLeft { get; }
        long SceneFadeTimeLeft { get; }
        long SceneDelayTimeLeft { get; }
        long AbsoluteStartTime { get; }
        long AbsoluteFadeTime { get; }
        long AbsoluteDelayTime { get; }
        double FadePercent { get; }
        long MsToWait { get; }
        string WaitText { get; }
        /// <summary>
        /// Names one of the two wait values, WaitText or MsToWait, through ESceneWaitField.
        /// </summary>
        ESceneWaitField LastWaitField { get; }
    }
}
