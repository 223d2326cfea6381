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

        EInterfaceOptions Options
        {
            get;
        }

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
