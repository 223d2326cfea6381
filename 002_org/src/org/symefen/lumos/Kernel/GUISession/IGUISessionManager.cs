namespace org.symefen.lumos.Kernel.GUISession {
    using org.symefen.lumos.Kernel.Run;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Entry point for GUI front ends; create sessions only once KernelStartupFinished is true, and
    /// use IsSessionUsed to avoid registering a name twice. The hosts and connection type passed to
    /// registerSession decide whether access is allowed, so a rejected host surfaces as an
    /// exception rather than a null return.
    /// </summary>
    public interface IGUISessionManager {
        /// <summary>
        /// Returns true if the kernel has finished all GUI session relevant startup procedures and root exec has been activated.
        /// Thus, a GUI Session can be created.
        /// </summary>
        bool KernelStartupFinished { get; }

        /// <summary>
        /// Returns the last kernel log that has been started.
        /// </summary>
        string LastKernelLog { get; }

        /// <summary>
        /// Returns information about the running (or suspended) lumos system.
        /// </summary>
        LumosSystemInfo SystemInfo { get; }

        /// <summary>
        /// Does a remote shutdown (only if allowed).
        /// </summary>
        /// <exception cref="AccessViolationException">when bypass remote shutdown is not allowed.</exception>
        void RemoteShutdown();

        /// <summary>
        /// Registers a session with the given name and returns an interface to it.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        /// <exception cref="AccessViolationException">when non-exclusive connection type is chosen but host is not allowed.</exception>
        IGUISession registerSession( string name, string[] hosts, EConnectionType type );

        /// <summary>
        /// Deregisters a given session.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        bool deregisterSession( string name );

        /// <summary>
        /// Returns a list of all currently registered sessions.
        /// </summary>
        ReadOnlyCollection<IGUISession> RegisteredSessions { get; }

        /// <summary>
        /// Indicates if the given session name is already registered and in use.
        /// </summary>
        /// <param name="sessionName"></param>
        /// <returns></returns>
        bool IsSessionUsed( string sessionName );

        /// <summary>
        /// Shows a dialog with lumos system informations
        /// </summary>
        void RemoteShow();
    }
}
