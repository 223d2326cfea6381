/*
 * Event arguments that carry an action's metadata and start uncancelled, so a handler must set
 * Cancel to veto the action.
 */
using System;
using System.ComponentModel;

namespace Lumos.GUI.GuiActions
{
    public class ActionCancelEventArgs : CancelEventArgs
    {
        public readonly ActionItemMetadata Action;

        public ActionCancelEventArgs(ActionItemMetadata meta)
        {
            Action = meta;
            Cancel = false;
        }
    }
}
