/*
 * Describes an action container by its ID and type, and holds two optional callbacks: one before
 * an action runs, given cancellable arguments, and one after it.
 */
using System;
using LumosLIB.Kernel;

namespace Lumos.GUI.GuiActions
{
    public class ActionContainerMetadata
    {
        public readonly string ContainerID;
        public readonly EActionContainerType ContainerType;

        public ActionContainerMetadata(string containerId, EActionContainerType type)
        {
            ContainerID = containerId;
            ContainerType = type;
        }

        public Action<string, ActionCancelEventArgs> BeforeActionPerformed { get; set; }

        public Action<string, ActionItemMetadata> AfterActionPerformed { get; set; }
    }
}
