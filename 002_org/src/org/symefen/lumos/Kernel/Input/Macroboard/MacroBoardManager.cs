using System;
using System.Collections.ObjectModel;
using LumosLIB.Kernel.Input.Macroboard;
using org.symefen.lumos.Kernel.Input.v2;
using org.symefen.lumos.Kernel.Net;
using org.symefen.lumos.Kernel.Run;

namespace org.symefen.lumos.Kernel.Input.Macroboard
{
    /// <summary>
    /// The kernel's macro-board manager, found and started by the run manager. The keys of its
    /// boards go to the kernel's input manager. Boards connected before the start are loaded once
    /// the start has finished; later ones when a device arrives.
    /// </summary>
    public class MacroBoardManager : AbstractMacroBoardManager, IManager
    {
        private static readonly MacroBoardManager instance = new MacroBoardManager();

        public static MacroBoardManager getInstance()
        {
            return instance;
        }

        private MacroBoardManager()
        {
        }

        protected override AbstractInputManager inputManager => InputManager.getInstance();
        protected override AbstractNetManager netManager => NetManager.getInstance();

        public ReadOnlyCollection<Type> ManagerDependencies => new ReadOnlyCollection<Type>(new[] { typeof(InputManager), typeof(NetManager) });

        public void initialize() => initializeManager();
        public void shutdown() => shutdownManager();

        public override void StartupFinished()
        {
            base.StartupFinished();
            LoadConnectedBoards();
        }
    }
}
