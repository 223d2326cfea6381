using System.Collections.ObjectModel;
using LumosLIB;
using Microsoft.Xna.Framework.Input;
using org.symefen.lumos;

namespace org.symefen.lumos.Kernel.Input.HID {
    /// <summary>
    /// Keyboard Hook using <see cref="EKeys"/> key meta data instead of <see cref="Keys"/> enum.
    /// </summary>
    public interface IKeyboardHook : IHook {

        /// <summary>
        /// Raised when a keyboard event occured.
        /// </summary>
        event Keyboard Keyboard;

        /// <summary>
        /// Gets or sets the modifier keys.
        /// </summary>
        ReadOnlyCollection<EKeys> ModifierKeys { get; set; }
    }
}
