using org.symefen.lumos.Kernel.Naming;
using LumosLIB.Kernel;

namespace org.symefen.lumos.Kernel.Executor {
	/// <summary>
	/// Button1Active to Button4Active pair by number with the inherited ButtonNKey and
	/// ButtonNIsToggle members.
	/// </summary>
	public interface IGUIExecutor : IExecutorDefaultableParameter, ILookupable, IParameterable<ExecutorParameter>  {
		
		// unique ID, never changes during livetime of a changepatch
		string ID { get; }
        uint ExecutorNumber { get; }
        //indirectly defines the content, new list reference is a change in content
		string SceneListID { get; }

        int SceneCount { get; }

        /// <summary>
        /// gets or sets the fader value
        /// </summary>
		double FaderValue { get; set; }
        /// <summary>
        /// gets the actualvalue, the general output value at the moment
        /// </summary>
        double ActualValue { get; set; }

		// returns if something is active
		bool FlashActive { get; }
		/// <summary>
		/// FlashActive, SwopActive and StompActive are read-only. Only FaderValue and ActualValue
		/// have setters here.
		/// </summary>
		bool SwopActive { get; }
		bool StompActive { get; }

        /// <summary>
        /// returns if button 1 is currently pressed (for highlighting in gui)
        /// </summary>
        bool Button1Active { get; }
        /// <summary>
        /// returns if button 2 is currently pressed (for highlighting in gui)
        /// </summary>
        bool Button2Active { get; }
        /// <summary>
        /// returns if button 3 is currently pressed (for highlighting in gui)
        /// </summary>
        bool Button3Active { get; }
        /// <summary>
        /// returns if button 4 is currently pressed (for highlighting in gui)
        /// </summary>
        bool Button4Active { get; }

	}
}
