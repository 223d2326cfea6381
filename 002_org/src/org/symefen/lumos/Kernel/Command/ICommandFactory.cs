using System.Collections.ObjectModel;

namespace org.symefen.lumos.Kernel.Command {
    /// <summary>
    ///     ICommands can be top level node elements, that create Command instances.
    ///     Every ICommand need a unique ID, such as the classname
    ///     every impl of iCommands must be thread safe!
    /// </summary>
    public interface ICommandFactory {
        /// <summary>
        /// This is the ID that ICommandManager takes as factoryID. Two factories with the same ID
        /// could not be told apart.
        /// </summary>
        string FactoryID { get; }

        //  readonly collection over commands arrayy
        ReadOnlyCollection<string> AvailableCommands { get; }

        /// <summary>
        ///     This method will clone the correspoding prototypes and will initiated by the factory.
        /// </summary>
        /// <param name="commandName"></param>
        /// <returns></returns>
        ICommand getCommandInstance(string commandName);
    }
}
