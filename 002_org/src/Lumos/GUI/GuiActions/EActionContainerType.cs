namespace Lumos.GUI.GuiActions
{
    /// <summary>
    /// Kind of GUI container that holds actions (see ActionContainerMetadata).
    /// </summary>
    public enum EActionContainerType
    {
    }
}
