namespace org.symefen.lumos.Kernel.Command {

    /// <summary>
    /// exposed by NamingLevels and or LookupProviders
    /// </summary>
    public interface ILookupProvider {

        /// <summary>
        /// Returns an ICommand for path rather than the looked-up object itself.
        /// </summary>
        ICommand getLookupCommand(string path);

    }
}
