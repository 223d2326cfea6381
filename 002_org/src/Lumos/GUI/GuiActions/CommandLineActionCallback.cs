namespace Lumos.GUI.GuiActions
{
    /// <summary>
    /// Handles a command-line command; command is the text after the action's prefix. Returns
    /// whether the command was accepted.
    /// </summary>
    public delegate bool CommandLineActionCallback(CommandLineActionMetadata meta, string command);
}
