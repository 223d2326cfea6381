using System.Collections.ObjectModel;

namespace org.symefen.lumos.Kernel.Command {

    /// <summary>
    /// Central class manage commandfactorys
    /// </summary>
    public interface ICommandManager {

        /// <summary>
        /// return an ID of CommandFactory-Instances
        /// </summary>
        ReadOnlyCollection<string> CommandFactorys { get; }

        /// <summary>
        /// return a list of commands supported by the given registered factory
        /// </summary>
        /// <param name="factoryID"></param>
        /// <returns></returns>
        ReadOnlyCollection<string> getCommandFactorysCommands(string factoryID);

        /// <summary>
        /// returns a new instance of the given comnmand, processed by the given factory
        /// returns null if the given factory or command is not supported
        /// </summary>
        /// <param name="factoryID"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        ICommand getCommandInstance(string factoryID, string command);
    }

}
