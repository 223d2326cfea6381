namespace org.symefen.lumos.Kernel.Input.v2 {
    /// <summary>
    /// A provider publishes flat lists of the source and sink elements it offers.
    /// IsInputElementFrom lets the owning provider be found from an element ID, since IDs are
    /// combined into a path-like FQN.
    /// </summary>
    public interface IInputClassProvider {

        /// <summary>
        /// Indicates the ID to identify the Provider be specifying only the string itself or an RFC path : "name_of_controller/input" 
        /// </summary>
        string ID { get; }

        /// <summary>
        /// The name of this provider to be shown to the user.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Returns all source inputs possible (without grouping)
        /// </summary>
        IInputElement[] FlatSourceElements { get; }

        /// <summary>
        /// Returns all sink inputs possible (without grouping)
        /// </summary>
        IInputElement[] FlatSinkElements { get; }

        /// <summary>
        /// Returns true if the element with the given id is registered by this provider.
        /// </summary>
        /// <param name="elementId"></param>
        /// <returns></returns>
        bool IsInputElementFrom(string elementId);
    }
}
