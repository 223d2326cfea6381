namespace org.symefen.lumos.Kernel.GUISession {
    using org.symefen.lumos.Kernel.Command;
    using org.symefen.lumos.Kernel.Devices;
    using org.symefen.lumos.Kernel.Executor;
    using org.symefen.lumos.Kernel.Messaging;
    using org.symefen.lumos.Kernel.PropertyValue;
    using System;
    using LumosLIB.Kernel.Scene.Fanning;
    using org.symefen.lumos.Kernel.PropertyValue.Attachable;

    /// <summary>
    /// Manager for the GUIDeviceGroup objects.
    /// </summary>
    public interface IGUISession : ICommandManager, IMessageManager {
        /// <summary>
        /// The remote host name if available. This can be used for session transport. If null, no session transport is available.
        /// </summary>
        string RemoteGuiHost { get; }

        /// <summary>
        /// Current Session Name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns the currently selected GUIDeviceGroup or null if none selected.
        /// </summary>
        IGUIDeviceGroup SelectedDeviceGroup { get; }

        /// <summary>
        /// Returns the currently selected Executor Page or null if none selected.
        /// </summary>
        IGUIExecutorPage SelectedExecutorPage { get; }

        /// <summary>
        /// Sets/Gets highlight of the currently selected FQN.
        /// </summary>
        bool Highlight { get; set; }

        /// <summary>
        /// Sets/Gets the currently highlighted FQN.
        /// </summary>
        string HighlightedFQN { get; set; }

        /// <summary>
        /// Does an API secured ping.
        /// </summary>
        /// <param name="s">a random string</param>
        /// <returns>the reverse of the passed in string</returns>
        /// <exception cref="AccessViolationException">when the api access is not allowed.</exception>
        string sendPing(string s);

        /// <summary>
        /// Undoes the last action. If there is no last action, nothing is undone.
        /// </summary>
        void undo();

        /// <summary>
        /// Closes the session for this GUISession. Afterwards the session is not usable anymore. Same as Lumos.deleteGUISession( this.Name )
        /// </summary>
        /// <returns></returns>
        bool closeSession();

        /// <summary>
        /// Suspends this GUI session so it is not using any resources anymore (port connection closed, 500ms polling/digest stopped).
        /// Suspend/Resume can be used to enter 'shared session mode' where multiple GUI Frontend Clients are using one session.
        /// </summary>
        /// <returns></returns>
        bool suspendSession();

        /// <summary>
        /// Indicates if the session programmer is allowed to use the lighthouse source value as the default value (if lighthouse is set to be used and bearing one or multiple values )
        /// </summary>
        bool ProgrammerSourceUpdatePossible { get; }

        /// <summary>
        /// Gets the programmer value for the given deviceGroupID and propID
        /// </summary>
        /// <param name="deviceGroupID"></param>
        /// <param name="propID"></param>
        /// <returns></returns>
        IGUIPropertyValue getProgrammerValue(string deviceGroupID, string propID);

        /// <summary>
        /// Gets the relative programmer value for the given deviceGroupID and propID
        /// </summary>
        /// <param name="deviceGroupID"></param>
        /// <param name="propID"></param>
        /// <returns></returns>
        IGUIPropertyValue getRelativeProgrammerValue(string deviceGroupID, string propID);

        /// <summary>
        /// Sets the programmer value for the given deviceGroupID and propID depending on if it is relative
        /// </summary>
        /// <param name="deviceGroupID"></param>
        /// <param name="propID"></param>
        /// <param name="value"></param>
        /// <param name="relative"></param>
        void setProgrammerValue(string deviceGroupID, string propID, object value, bool relative);

        /// <summary>
        /// Sets the (HardwareAccess) Grouphandling for the given deviceGroupID and propID
        /// </summary>
        /// <param name="deviceGroupID"></param>
        /// <param name="propID"></param>
        /// <param name="handling"></param>
        void setProgrammerGroupHandling(string deviceGroupID, string propID, EPropertyValueGroupHandling handling);

        /// <summary>
        /// Sets the grouphandling size for the given deviceGroupID and propID
        /// </summary>
        /// <param name="deviceGroupID"></param>
        /// <param name="propID"></param>
        /// <param name="groupSize"></param>
        void setProgrammerGroupSize(string deviceGroupID, string propID, int groupSize);

        /// <summary>
        /// Sets the fanning fade
        /// </summary>
        /// <param name="deviceGroupID"></param>
        /// <param name="propID"></param>
        /// <param name="fade"></param>
        void setProgrammerFade(string deviceGroupID, string propID, NumericFannedValue fade);

        /// <summary>
        /// Gets the fanning fade
        /// </summary>
        /// <param name="deviceGroupID"></param>
        /// <param name="propID"></param>
        /// <returns></returns>
        NumericFannedValue getProgrammerFade(string deviceGroupID, string propID);

        /// <summary>
        /// Sets the fanning delay
        /// </summary>
        /// <param name="deviceGroupID"></param>
        /// <param name="propID"></param>
        /// <param name="delay"></param>
        void setProgrammerDelay(string deviceGroupID, string propID, NumericFannedValue delay);

        /// <summary>
        /// Gets the fanning delay
        /// </summary>
        /// <param name="deviceGroupID"></param>
        /// <param name="propID"></param>
        /// <returns></returns>
        NumericFannedValue getProgrammerDelay(string deviceGroupID, string propID);

        /// <summary>
        /// Sets the attachable parameters for the given parameter and value
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        bool setAttachableParameter(AttachableParameter parameter, object value);

        /// <summary>
        /// Gets the attachable parameters for the given parameter
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        object getAttachableParameter(AttachableParameter parameter);

        /// <summary>
        /// Requests the kernel to send the passed data to one or multiple endpoint(s)
        /// </summary>
        /// <param name="data"></param>
        /// <param name="transportType"></param>
        /// <param name="destSessions"></param>
        void transportData(byte[] data, ESessionDataTransportType transportType, params string[] destSessions);

        /// <summary>
        /// Writes a message to the gui console
        /// </summary>
        /// <param name="message"></param>
        void WriteMessageToConsole(string message);
    }
}
