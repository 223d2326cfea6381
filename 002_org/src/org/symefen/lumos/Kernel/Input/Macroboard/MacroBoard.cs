/*
 * Wraps a macro board behind an interface that gives its ID, its key grid size and the underlying
 * board object. A real board takes its size from the SDK device's key layout. A dummy board is
 * given a fixed width and height and holds no SDK device.
 */
using System;
using System.Linq;
using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.Exceptions;
using OpenMacroBoard.SDK;

namespace org.symefen.lumos.Kernel.Input.Macroboard
{
    public interface IGUIMacroBoard
    {        
        string ID { get; }
        uint Width { get; }
        uint Height { get; }
        object MacroBoard { get; }
    }

    public class MacroBoard : LumosRemoteObject, IGUIMacroBoard
    {
        public string ID { get; }
        public uint Width { get; protected set; }
        public uint Height { get; protected set; }
        object IGUIMacroBoard.MacroBoard => sdkMacroboard;
        private readonly IMacroBoard sdkMacroboard;

        public IMacroBoard SDKMacroBoard => sdkMacroboard;

        /// <summary>
        /// Checks only the ID; DummyMacroBoard calls this constructor directly, so its SDK board
        /// stays null.
        /// </summary>
        protected MacroBoard(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
                throw new NotAllowedException("The ID have to be a valide ID (GUID)");
            ID = id;
        }

        public MacroBoard(IMacroBoard sdkMacroboard, string id) : this(id)
        {
            if (sdkMacroboard == null)
                throw new NullReferenceException();
            this.sdkMacroboard = sdkMacroboard;
            // Counts distinct X and Y key positions rather than taking the largest. For example,
            // keys at X 0, 1 and 2 in two rows at Y 0 and 1 give Width 3 and Height 2.
            Width = (uint)sdkMacroboard.Keys.GroupBy(k => k.X).Count();
            Height = (uint)sdkMacroboard.Keys.GroupBy(k => k.Y).Count();
        }
    }

    public class DummyMacroBoard : MacroBoard
    {
        public DummyMacroBoard(string id, uint width, uint height) : base(id)
        {
            // Both dimensions must be nonzero.
            if (width <= 0 || height == 0)
                throw new ArgumentOutOfRangeException();
            Width = width;
            Height = height;
        }
    }
}
