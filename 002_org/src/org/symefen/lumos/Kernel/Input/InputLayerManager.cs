using System;
using System.Collections.ObjectModel;
using org.symefen.lumos.Kernel.Input.Graph;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.Run;

namespace org.symefen.lumos.Kernel.Input
{
    /// <summary>
    /// The kernel's input layer manager, found and started by the run manager. It passes the
    /// values of every registered layer's channels on to the linked listeners.
    /// </summary>
    public class InputLayerManager : AbstractInputLayerManager, IManager
    {
        /// <summary>
        /// Session name of the layers and listeners that live in the kernel itself.
        /// </summary>
        public const string KERNEL_SESSION_NAME = "Kernel";

        /// <summary>
        /// The links and special layers, kept between kernel runs.
        /// </summary>
        private static readonly LumosResourceMetadata LINKS_FILE =
            new LumosResourceMetadata("InputLinks.xml", ELumosResourceType.MANAGED_TREE);

        private const int LINKS_FILE_VERSION = 1;

        private static readonly InputLayerManager instance = new InputLayerManager();

        public static InputLayerManager getInstance()
        {
            return instance;
        }

        private InputLayerManager()
        {
        }

        public override string SessionName => KERNEL_SESSION_NAME;

        protected override IGraphManager GraphManager => Graph.GraphManager.getInstance();

        public ReadOnlyCollection<Type> ManagerDependencies => new ReadOnlyCollection<Type>(new[] { typeof(GraphManager), typeof(ResourceManager) });

        public void initialize() => initializeManager();
        public void shutdown() => shutdownManager();

        /// <summary>
        /// Restores the special layers and the links; a link whose layer or listener is not there
        /// yet waits until it registers.
        /// </summary>
        protected override void initializeManager()
        {
            base.initializeManager();
            IResourceManager resourceManager = ResourceManager.getInstance();
            // The resource manager is made anew for each kernel run.
            if (!resourceManager.hasSerializer(typeof(InputID)))
                resourceManager.registerResourceSerializer(new InputIDSerializer());
            if (!resourceManager.existsResource(EResourceType.APPLICATION, LINKS_FILE))
                return;
            LumosResource res = resourceManager.loadResource(EResourceAccess.READ, EResourceType.APPLICATION, LINKS_FILE);
            if (res == null || res.ManagedData == null)
                return;
            loadSpecialLayersFromManagedTree(res.ManagedData);
            loadFromManagedTree(res.ManagedData, LINKS_FILE_VERSION);
        }

        /// <summary>
        /// The links are saved, then dropped with the pending ones (the next start loads them
        /// again), and learn mode ends; layers and listeners stay with their owners.
        /// </summary>
        protected override void shutdownManager()
        {
            LumosResource res = new LumosResource(LINKS_FILE.Name, new ManagedTreeItem("InputLinks"));
            saveSpecialLayersToManagedTree(res.ManagedData);
            saveToManagedTree(res.ManagedData);
            ResourceManager.getInstance().saveResource(EResourceType.APPLICATION, res);

            removeAllInputsFromAllListeners();
            lock (preloadedLinks)
                preloadedLinks.Clear();
            releaseLearnCallback();
            base.shutdownManager();
        }

        public override bool registerInputLayer(IInputLayer layer)
        {
            bool registered = base.registerInputLayer(layer);
            if (registered)
                layer.Changed += Layer_Changed;
            return registered;
        }

        public override bool deregisterInputLayer(IInputLayer layer)
        {
            bool deregistered = base.deregisterInputLayer(layer);
            if (deregistered)
                layer.Changed -= Layer_Changed;
            return deregistered;
        }

        private void Layer_Changed(IInputChannel sender, object newValue)
        {
            sendInfoToCallback(sender.ID, newValue);
        }

        /// <summary>
        /// Listener metadata carries no extra id in the kernel.
        /// </summary>
        protected override void saveFakeID(InputListenerMetadata meta, ManagedTreeItem item)
        {
        }

        protected override void loadFakeID(InputListenerMetadata meta, ManagedTreeItem item, int fileVersion)
        {
        }

        public override void registerListenerFeedback(InputListenerMetadata meta, InputChannelMetadata c)
        {
            registerListenerFeedbackInternal(meta, c);
        }

        public override void deregisterListenerFeedback(InputListenerMetadata meta, InputChannelMetadata c)
        {
            deregisterListenerFeedbackInternal(meta, c);
        }

        public override void sendFeedback(InputListenerMetadata meta, object newValue)
        {
            sendFeedbackInternal(meta, newValue);
        }
    }
}
