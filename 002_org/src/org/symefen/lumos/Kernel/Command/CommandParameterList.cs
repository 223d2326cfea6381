using System.Collections.Generic;

namespace org.symefen.lumos.Kernel.Command {
    /// <summary>
    /// The parameters that can be set on a command (ICommand.Parameters).
    /// </summary>
    public class CommandParameterList : List<ICommandParameter> {
    }
}
