using System;

namespace Lumos.GUI.GuiActions
{
    /// <summary>
    /// Describes one GUI action (menu item, button); handed to the before/after hooks of an
    /// ActionContainerMetadata and to AbstractExplorerItem.MenuItemClicked.
    /// </summary>
    [Serializable]
    public class ActionItemMetadata
    {
    }
}
