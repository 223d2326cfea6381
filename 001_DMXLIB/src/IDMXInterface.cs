using System;
using System.Collections.Generic;

namespace DMXLIB
{
    public interface IDMXInterface : IDisposable
    {
        event EventHandler<DMXInChangedEventArgs<byte[]>> DMXInChanged;

        event EventHandler<DMXInChangedEventArgs<byte>> DMXInSingleChanged;

        event EventHandler<InterfaceWorkingChangedEventArgs> InterfaceWorkingChanged;

        event EventHandler Disposing;

        bool Enabled
        {
            get;
            set;
        }

        void SetOutputState(int port, bool state);

        bool GetOutputState(int port);

        void SetInputState(int port, bool state);

        bool GetInputState(int port);

        /// <summary>
        /// When false, callers must poll GetInterfaceWorking instead of relying on
        /// InterfaceWorkingChanged.
        /// </summary>
        bool SupportsWorkingChangedEvent 
        {
            get;
        }

        bool GetInterfaceWorking();

        /// <summary>
        /// First step of the handshake; only meaningful when Options includes NEEDS_AUTHENTICATION.
        /// </summary>
        byte[] ExchangeChallenges(byte[] clientChallenge);

        /// <summary>
        /// Second step: takes the interface challenge returned by ExchangeChallenges after the
        /// client has processed it.
        /// </summary>
        byte[] Authenticate(byte[] processedInterfaceChallenge);

        EDMXInterfaceOptions Options
        {
            get;
        }

        ILog Logger
        {
            get;
            set;
        }

        /// <summary>
        /// Longest time between two Heartbeat events while the interface works; only used with
        /// the HEARTBEAT option, 0 means none.
        /// </summary>
        int HeartbeatMsInterval
        {
            get;
        }

        event EventHandler Heartbeat;

        /// <summary>
        /// Called after all changed values of one send cycle have been sent to the port.
        /// </summary>
        void PortComplete(int port);

        /// <summary>
        /// Called after a send cycle has been sent to all ports of the interface.
        /// </summary>
        void InterfaceComplete();

        ESendMode SendMode
        {
            get;
        }

        EReceiveMode ReceiveMode
        {
            get;
        }

        DMXInterfaceMetadata Metadata
        {
            get;
        }

        void SendDMX(int port, int address, byte value);

        void SendDMX(int port, int address, byte[] values);

        byte GetDMX(int port, int address);

        byte[] GetDMX(int port, int address, int count);

        IEnumerable<DMXInterfaceParameter> Parameters
        {
            get;
        }

        Object GetParameter(string parameter);

        bool SetParameter(string parameter, Object value);

        /// <summary>
        /// Checks a value without applying it; SetParameter reports acceptance through its return
        /// value.
        /// </summary>
        bool TestParameter(string parameter, Object value);

        void initialize();
    }
}
