using System;

namespace org.symefen.lumos.Kernel.Command {

    /// <summary>
    /// parameterable are settable placeholders of Commands
    /// </summary>
    public interface ICommandParameter : IDisposable {

        // the name of this settable
        string Name { get; }

        /// <summary>
        /// get the current value of this parameterable
        /// </summary>
        /// <returns></returns>
        object Value { get; }



        /// <summary>
        /// Set the parameters value
        /// </summary>
        void setValue(object value);


    }
}
