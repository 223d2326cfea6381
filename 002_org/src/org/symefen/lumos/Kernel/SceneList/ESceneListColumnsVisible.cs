/*
 * Bit flags choosing which columns a scene list view shows, each member described by a
 * "ColumnsVisible#…" key and a display label.
 */
using System;
using log4net;
using LumosLIB.Attributes;
using org.symefen.lumos.Kernel.Settings;

namespace org.symefen.lumos.Kernel.SceneList
{
    /// <summary>
    /// Every member owns one distinct bit, so any mix of columns fits in one value; declaration
    /// order does not follow bit order, so a new member needs a bit no other member uses, the next
    /// free one being 0x2000.
    /// </summary>
    [Flags]
    [ParameterDescription("ColumnsVisible", "Columns Visible")]
    public enum ESceneListColumnsVisible
    {
        [ParameterDescription("ColumnsVisible#Progress", "Progress")]
        PROGRESS = 0x0001,
        [ParameterDescription("ColumnsVisible#Number", "Number")]
        NUMBER = 0x0002,
        [ParameterDescription("ColumnsVisible#Trigger", "Trigger")]
        TRIGGER = 0x0004,
        [ParameterDescription("ColumnsVisible#TriggerValue", "Trigger value")]
        TRIGGER_VALUE = 0x0008,
        [ParameterDescription("ColumnsVisible#Name", "Name")]
        NAME = 0x0010,
        [ParameterDescription("ColumnsVisible#Fade", "Fade")]
        FADE = 0x0020,
        [ParameterDescription("ColumnsVisible#Delay", "Delay")]
        DELAY = 0x0040,
        [ParameterDescription("ColumnsVisible#FadeDown", "Fade down")]
        FADE_DOWN = 0x0400,
        [ParameterDescription("ColumnsVisible#DelayDown", "Delay down")]
        DELAY_DOWN = 0x0800,
        [ParameterDescription("ColumnsVisible#Active", "Active")]
        ACTIVE = 0x0080,
        [ParameterDescription("ColumnsVisible#Autoprepare", "Autoprepare")]
        AUTOPREPARE = 0x0100,
        [ParameterDescription("ColumnsVisible#TakeFades", "Take fades")]
        TAKE_FADE = 0x1000,
        
        [ParameterDescription("ColumnsVisible#Comment", "Comment")]
        COMMENT = 0x0200,

        /// <summary>
        /// Equals 0x13FF: every bit from 0x001 through 0x200 plus TAKE_FADE 0x1000, which leaves
        /// FADE_DOWN and DELAY_DOWN (together 0xC00) hidden by default.
        /// </summary>
        DEFAULT = PROGRESS | NUMBER | TRIGGER | NAME | FADE | DELAY | ACTIVE | TRIGGER_VALUE | TAKE_FADE | AUTOPREPARE | COMMENT,
    }
}
