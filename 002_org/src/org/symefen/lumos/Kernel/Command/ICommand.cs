using LumosLIB.Kernel;

namespace org.symefen.lumos.Kernel.Command {
    /// <summary>
    ///     A command represents a portion of work that has to be done, e.g. a modification to system state.
    ///     Commands can have a context, that can be referenced as paramters
    /// </summary>
    public interface ICommand : System.IDisposable {
        /// <summary>
        /// ICommand extends IDisposable, so whoever owns an instance should dispose it after use.
        /// </summary>
        string Name { get; }

        //  list of parameters that can be set
        CommandParameterList Parameters { get; }

        int SecurityLevel { get; }

        /// <summary>
        ///     defines a timeout in MS unless the command will be aborted. a value less or equals zero indicates infinite running
        ///     time
        /// </summary>
        int TimeoutInMs { get; }

        /// <summary>
        /// When CanUndo is false, callers should not rely on undo restoring state. Even when it is
        /// true, undo holds only until the next execute.
        /// </summary>
        bool CanUndo { get; }

        /// <summary>
        ///     indicates if this command does not have a useful return value or null is valid
        /// </summary>
        bool IsVoid { get; }


        /// <summary>
        ///     indicates if this command has been executed yet
        /// </summary>
        bool Executed { get; }

        /// <summary>
        ///     Executes a shallow copy of this Command with the given Parameters.
        ///     When the execution is succesful, the Command will return a Result object, otherwise it will return an Exception
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        object execute(params object[] parameters);

        /// <summary>
        ///     undo must always return to the same state of this object before execute was called as long as there was no new
        ///     execute call!
        /// </summary>
        /// <returns></returns>
        object undo();
    }
}
