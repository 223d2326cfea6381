/*
 * Stores a command-line action's identifiers and prefix, and hands commands to its callback with
 * that prefix cut off.
 */
namespace Lumos.GUI.GuiActions
{
    public class CommandLineActionMetadata
    {
        public readonly string ActionID;
        public readonly string ProviderID;
        public readonly string Prefix;

        private readonly CommandLineActionCallback callback;

        public CommandLineActionMetadata(string actionId, string providerId, string prefix, CommandLineActionCallback callback)
        {
            ActionID = actionId;
            ProviderID = providerId;
            Prefix = prefix;
            this.callback = callback;
        }

        /// <summary>
        /// Assumes the command starts with Prefix, since it removes Prefix.Length characters; for
        /// example, prefix "go " and command "go 5" pass "5". Returns false when no callback is
        /// set.
        /// </summary>
        public bool Invoke(string command)
        {
            //Strip off the prefix
            command = command.Substring(Prefix.Length);

            if (callback != null)
                return callback(this, command);
            return false;
        }
    }
}
