/*
 * Bit flags for scene list behaviour options, each described by an "Options#…" key and a label and
 * combined into a DEFAULT set.
 */
using System;
using log4net;
using LumosLIB.Attributes;
using org.symefen.lumos.Kernel.Settings;

namespace org.symefen.lumos.Kernel.SceneList
{
    [Flags]
    [ParameterDescription("Options", "Options")]
    public enum ESceneListOptions
    {
        /// <summary>
        /// NONE, the empty set, has no description attribute, and bits 0x01 and 0x08 belong to no
        /// member.
        /// </summary>
        NONE = 0,
        [ParameterDescription("Options#ResetWhenReleased", "Reset When Released")]
        RESET_WHEN_RELEASED = 0x02,
        [ParameterDescription("Options#Tracking", "Tracking")]
        TRACKING = 0x04,
        [ParameterDescription("Options#ShowProgrammerFilter", "Show Programmer Filter")]
        SHOW_PROGRAMMER_FILTER = 0x010,
        [ParameterDescription("Options#UseCueTimeAsBackTime", "Use Cue Time as Back Time")]
        USE_SCENE_GOBACK_TIME = 0x020,
        [ParameterDescription("Options#UseCueTimeAsGoToTime", "Use Cue Time as GoTo Time")]
        USE_SCENE_GOTO_TIME = 0x040,
        [ParameterDescription("Options#Autoprepare", "Autoprepare")]
        AUTOPREPARE = 0x080,
        [ParameterDescription("Options#Skip1StTriggerOnPlay", "Skip 1st cue trigger on Play")]
        SKIP_1ST_TRIGGER_ON_START = 0x100,
        /// <summary>
        /// Equals 0x16: RESET_WHEN_RELEASED 0x02, TRACKING 0x04 and SHOW_PROGRAMMER_FILTER 0x10, so
        /// the time, autoprepare and skip options are off by default.
        /// </summary>
        DEFAULT = RESET_WHEN_RELEASED | TRACKING | SHOW_PROGRAMMER_FILTER,
    }
}
