/*
 * Base implementation of a DMX interface driver. It keeps per-port input and output switches, an
 * overall enabled flag and an optional challenge handshake, and it checks every public call before
 * handing it to an overridable internal hook. SendDMX and GetDMX check the enabled state, the
 * port's direction switch and the address range. They then pick the single-channel or block hook
 * according to SendMode or ReceiveMode. Port switches and the Enabled flag run a fixed sequence of
 * protected hooks on each real change. Parameters hands out wrappers in place of ObjectContainer
 * choices, and _objectProxy maps those wrappers back when values come in through SetParameter or
 * TestParameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DMXLIB
{
    public abstract class AbstractDMXInterface : IDMXInterface
    {
        #region Fields
        private readonly DMXInterfaceMetadata _metadata;
        /// <summary>
        /// Per-port output switches keyed by port number, with entries only for ports marked
        /// IsOutput; the map stays null when the metadata lists no ports, which CheckPortDictionary
        /// turns into an InvalidOperationException.
        /// </summary>
        private readonly Dictionary<int, bool> _outputEnabled;
        /// <summary>
        /// Same as the output map, for ports marked IsInput; a simplex or duplex port has an entry
        /// in both maps.
        /// </summary>
        private readonly Dictionary<int, bool> _inputEnabled;
        /// <summary>
        /// Null until Enabled is first set; the getter reads null as false, but the setter treats
        /// null as different from false, so a first Enabled = false still runs OnEnabledChanged and
        /// OnDisable.
        /// </summary>
        private bool? _enabled = null;
        /// <summary>
        /// Set only by a successful Authenticate and never cleared here; Enabled consults it only
        /// when Options includes NEEDS_AUTHENTICATION.
        /// </summary>
        private bool _authenticated;
        /// <summary>
        /// Holds the caller's challenge from ExchangeChallenges; Authenticate replaces it with its
        /// processed form.
        /// </summary>
        private byte[] _clientChallenge;
        /// <summary>
        /// Holds the challenge this interface issued; Authenticate replaces it with its processed
        /// form before comparing.
        /// </summary>
        private byte[] _interfaceChallenge;
        /// <summary>
        /// Maps each wrapper handed out by Parameters back to the ObjectContainer it stands for;
        /// wrappers compare by ID, so a lookup succeeds only with an ID that was issued.
        /// </summary>
        private readonly Dictionary<ObjectContainerWrapper, ObjectContainer> _objectProxy = new Dictionary<ObjectContainerWrapper,ObjectContainer>();
        #endregion

        /// <summary>
        /// Every listed port starts switched off in each direction it supports; with an empty port
        /// list both maps stay null.
        /// </summary>
        protected AbstractDMXInterface(DMXInterfaceMetadata metadata)
        {
            this._metadata = metadata;
            if (Metadata.PortMetadata.Any())
            {
                _outputEnabled = new Dictionary<int, bool>();
                _inputEnabled = new Dictionary<int, bool>();
                foreach (var port in Metadata.PortMetadata)
                {
                    if (port.IsOutput)
                    {
                        _outputEnabled[port.Port] = false;
                    }

                    if (port.IsInput)
                    {
                        _inputEnabled[port.Port] = false;
                    }
                }
            }
        }

        #region Properties
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// True only when switched on and, if Options demand authentication, after Authenticate has
        /// accepted the caller; such an interface stays disabled after Enabled = true until the
        /// handshake succeeds.
        /// </summary>
        public bool Enabled
        {
            get { 
                return (_enabled ?? false) && ((Options & EDMXInterfaceOptions.NEEDS_AUTHENTICATION) == 0 || _authenticated); 
            }
            set
            {
                // Hooks run only on a real change; the new value is stored first so hooks see it,
                // then OnEnabledChanged runs before OnEnable or OnDisable.
                if (_enabled != value)
                {
                    _enabled = value;

                    OnEnabledChanged(value);
                    if (value)
                    {
                        OnEnable();
                    }
                    else
                    {
                        OnDisable();
                    }
                }
            }
        } 
        #endregion

        #region Methods
        /// <summary>
        /// Throws for a port without an output entry. On a real change it first turns off the input
        /// side of a simplex port, stores the state, and then runs OnOutputStateChanged,
        /// OnOutputEnable or OnOutputDisable, and OnPortStateChanged in that order.
        /// </summary>
        public virtual void SetOutputState(int port, bool state)
        {
            CheckPortDictionary(_outputEnabled, port);

            if (GetOutputState(port) != state)
            {
                // Single finds exactly one entry because DMXInterfaceMetadata rejects repeated
                // port numbers.
                DMXPortMetadata portMeta = Metadata.PortMetadata.Single(c => c.Port == port);

                // A simplex port (input and output, not duplex) carries one direction at a time.
                // Enabling output on port 1 while its input is on first calls SetInputState(1,
                // false), whose hooks and OnPortStateChanged run before this method's.
                if (state && portMeta.IsInput && !portMeta.IsDuplex)
                {
                    if (GetInputState(port))
                    {
                        SetInputState(port, false);
                    }
                }

                _outputEnabled[port] = state;

                OnOutputStateChanged(port, state);

                if (state)
                {
                    OnOutputEnable(port);
                }
                else
                {
                    OnOutputDisable(port);
                }

                OnPortStateChanged(port);
            }
        }

        /// <summary>
        /// False for a port number missing from the map, so SendDMX silently drops data for it.
        /// </summary>
        public virtual bool GetOutputState(int port)
        {
            return _outputEnabled.ContainsKey(port) && _outputEnabled[port];
        }

        /// <summary>
        /// Mirrors SetOutputState: OnInputStateChanged runs before the enable or disable hook.
        /// </summary>
        public virtual void SetInputState(int port, bool state)
        {
            CheckPortDictionary(_inputEnabled, port);

            if (GetInputState(port) != state)
            {
                DMXPortMetadata portMeta = Metadata.PortMetadata.Single(c => c.Port == port);

                // Mirror of the simplex rule in SetOutputState; only enabling touches the other
                // direction, so the two methods call into each other at most once.
                if (state && portMeta.IsOutput && !portMeta.IsDuplex)
                {
                    if (GetOutputState(port))
                    {
                        SetOutputState(port, false);
                    }
                }

                _inputEnabled[port] = state;

                OnInputStateChanged(port, state);

                if (state)
                {
                    OnInputEnable(port);
                }
                else
                {
                    OnInputDisable(port);
                }

                OnPortStateChanged(port);
            }
        }

        public virtual bool GetInputState(int port)
        {
            return _inputEnabled.ContainsKey(port) && _inputEnabled[port];
        }

        /// <summary>
        /// Throws InvalidOperationException when the interface was built without ports, and
        /// ArgumentOutOfRangeException when the port has no entry in the given direction's map.
        /// </summary>
        public void CheckPortDictionary(Dictionary<int, bool> dict, int port)
        {
            if (dict == null)
            {
                throw new InvalidOperationException("Can't access port on an interface that has no ports");
            }

            if (!dict.ContainsKey(port))
            {
                throw new ArgumentOutOfRangeException("port");
            }
        }

        /// <summary>
        /// First handshake step: keeps the caller's challenge and returns a fresh random 16-byte
        /// interface challenge taken from a new GUID, which the caller processes and passes back to
        /// Authenticate.
        /// </summary>
        public byte[] ExchangeChallenges(byte[] clientChallenge)
        {
            _clientChallenge = clientChallenge;

            _interfaceChallenge = Guid.NewGuid().ToByteArray();
            return _interfaceChallenge;
        }

        public event EventHandler<DMXInChangedEventArgs<byte[]>> DMXInChanged;

        public event EventHandler<DMXInChangedEventArgs<byte>> DMXInSingleChanged;

        public event EventHandler<InterfaceWorkingChangedEventArgs> InterfaceWorkingChanged;

        /// <summary>
        /// Second handshake step: runs both stored challenges through the overridable hooks and
        /// marks the interface authenticated only if the caller's processed interface challenge
        /// matches byte for byte. It returns the processed client challenge either way. With the
        /// default hooks this throws NotSupportedException, so interfaces that need authentication
        /// override both hooks.
        /// </summary>
        public byte[] Authenticate(byte[] processedInterfaceChallenge)
        {
            if (_clientChallenge == null)
            {
                throw new InvalidOperationException("No Challenge available. Need to call ExchangeChallenges first.");
            }
            if (processedInterfaceChallenge == null)
            {
                throw new ArgumentNullException("No processed Challenge passed!");
            }

            _clientChallenge = ProcessClientChallenge(_clientChallenge);
            _interfaceChallenge = ProcessInterfaceChallenge(_interfaceChallenge);

            if (processedInterfaceChallenge.SequenceEqual(_interfaceChallenge))
            {
                _authenticated = true;
            }

            return _clientChallenge;
        }

        /// <summary>
        /// NONE by default, so Enabled ignores authentication unless a subclass reports
        /// NEEDS_AUTHENTICATION.
        /// </summary>
        public virtual EDMXInterfaceOptions Options
        {
            get { return EDMXInterfaceOptions.NONE; }
        }

        public ILog Logger { get; set; }

        public virtual int HeartbeatMsInterval
        {
            get { return 0; }
        }

        public event EventHandler Heartbeat;

        public virtual void PortComplete(int port)
        {
            //Ignore
        }

        public virtual void InterfaceComplete()
        {
            //Ignore
        }

        /// <summary>
        /// Selects which SendDMXInternal overload the public SendDMX methods use; any value other
        /// than SINGLE_DMX, including the default, routes to the array overload.
        /// </summary>
        public virtual ESendMode SendMode
        {
            get { return ESendMode.FULL_UNIVERSE; }
        }

        /// <summary>
        /// Selects which GetDMXInternal overload GetDMX uses; any value other than SINGLE_DMX,
        /// including the default, routes to the block overload.
        /// </summary>
        public virtual EReceiveMode ReceiveMode
        {
            get { return EReceiveMode.DELTA_UNIVERSE; }
        }

        public virtual DMXInterfaceMetadata Metadata
        {
            get { return _metadata; }
        }

        public virtual bool SupportsWorkingChangedEvent
        {
            get { return false; }
        }

        public event EventHandler Disposing;

        /// <summary>
        /// The enabled and port checks come before the address check, so an out-of-range address is
        /// reported only while the port is actually sending; in block mode the value goes out as a
        /// one-element array.
        /// </summary>
        public void SendDMX(int port, int address, byte value)
        {
            if (!Enabled || !GetOutputState(port))
            {
                return;
            }
            if (address < 0 || address >= LumosDMXConstants.UNIVERSE_SIZE)
            {
                throw new ArgumentOutOfRangeException("address");
            }

            if (SendMode == ESendMode.SINGLE_DMX)
            {
                SendDMXInternal(port, address, value);
            }
            else
            {
                SendDMXInternal(port, address, new byte[] { value });
            }
        }

        /// <summary>
        /// An address plus length up to the universe size is accepted, so a block ending exactly on
        /// the last channel passes; in SINGLE_DMX mode values[i] is sent to address + i, one call
        /// per channel.
        /// </summary>
        public void SendDMX(int port, int address, byte[] values)
        {
            if (!Enabled || !GetOutputState(port))
            {
                return;
            }
            if (address < 0 || address >= LumosDMXConstants.UNIVERSE_SIZE)
            {
                throw new ArgumentOutOfRangeException("address");
            }

            if (address + values.Length > LumosDMXConstants.UNIVERSE_SIZE)
            {
                throw new ArgumentOutOfRangeException("values","The address + values.length > 512");
            }

            if (SendMode == ESendMode.SINGLE_DMX)
            {
                for (int i = 0; i < values.Length;i++ )
                {
                    SendDMXInternal(port, address + i, values[i]);
                }
            }
            else
            {
                SendDMXInternal(port, address, values);
            }
        }

        /// <summary>
        /// Returns 0 without reaching the hardware hooks when disabled or when the port's input is
        /// off; in block mode it reads a one-element block and takes its first byte.
        /// </summary>
        public byte GetDMX(int port, int address)
        {
            if (!Enabled || !GetInputState(port))
            {
                return 0;
            }
            if (address < 0 || address >= LumosDMXConstants.UNIVERSE_SIZE)
            {
                throw new ArgumentOutOfRangeException("address");
            }

            if (ReceiveMode == EReceiveMode.SINGLE_DMX)
            {
                return GetDMXInternal(port, address);
            }

            return GetDMXInternal(port, address, 1)[0];
        }

        /// <summary>
        /// When disabled or the input is off the result is a zero-filled array of count bytes, so
        /// callers still get count entries; in SINGLE_DMX mode channel address + i is read into
        /// retVal[i].
        /// </summary>
        public byte[] GetDMX(int port,int address, int count)
        {
            if (!Enabled || !GetInputState(port))
            {
                return new byte[count];
            }
            if (address < 0 || address >= LumosDMXConstants.UNIVERSE_SIZE)
            {
                throw new ArgumentOutOfRangeException("address");
            }

            if (address + count > LumosDMXConstants.UNIVERSE_SIZE)
            {
                throw new ArgumentOutOfRangeException("count","The address + count > 512");
            }

            if (ReceiveMode == EReceiveMode.SINGLE_DMX)
            {
                byte[] retVal = new byte[count];
                for (int i = 0; i < count; i++)
                {
                    retVal[i] = GetDMXInternal(port, i+address);
                }
                return retVal;
            }

            return GetDMXInternal(port,address,count);
        }

        /// <summary>
        /// Builds a fresh read-only list on every read. In parameters whose choices include an
        /// ObjectContainer, each container is replaced by a new wrapper with a new GUID ID,
        /// recorded in _objectProxy, while other choices keep their place. Each read therefore
        /// issues new IDs and adds entries to the map.
        /// </summary>
        public IEnumerable<DMXInterfaceParameter> Parameters
        {
            get
            {
                List<DMXInterfaceParameter> parameters = new List<DMXInterfaceParameter>();
                IEnumerable<DMXInterfaceParameter> internalParam = ParametersInternal;
                if (internalParam != null)
                {
                    foreach (DMXInterfaceParameter par in internalParam)
                    {
                        // Null choice lists and lists with no containers pass through unchanged.
                        if (par.EnumValues == null || !par.EnumValues.OfType<ObjectContainer>().Any())
                        {
                            parameters.Add(par);
                        }
                        else
                        {
                            object[] values = new object[par.EnumValues.Count()];
                            int k = 0;
                            foreach(object val in par.EnumValues){
                                ObjectContainer tmp = val as ObjectContainer;
                                if (tmp == null)
                                {
                                    values[k++] = val;
                                }
                                else
                                {
                                    ObjectContainerWrapper w = new ObjectContainerWrapper(Guid.NewGuid().ToString(),tmp);
                                    _objectProxy[w] = tmp;
                                    values[k++] = w;
                                }
                            }
                            parameters.Add(new DMXInterfaceParameter(par.Name,par.ParameterType,par.Options,values));
                        }
                    }
                }
                return parameters.AsReadOnly();
            }
        }

        /// <summary>
        /// When the subclass returns an ObjectContainer, the first issued wrapper whose container
        /// has the same Text is returned instead, so callers get the kind of value Parameters
        /// listed. If Parameters was never read, no wrapper exists and the container itself is
        /// returned.
        /// </summary>
        public object GetParameter(string parameter)
        {
            object val = GetParameterInternal(parameter);

            ObjectContainer oc = val as ObjectContainer;
            if (oc != null)
            {
               KeyValuePair<ObjectContainerWrapper, ObjectContainer> tmp = _objectProxy.FirstOrDefault(c => c.Value.Text.Equals(oc.Text));
               // FirstOrDefault over the dictionary yields a pair with a null Key when nothing
               // matches.
               if (tmp.Key != null)
               {
                   return tmp.Key;
               }
            }
            return val;
        }

        /// <summary>
        /// Unwraps a wrapper before the subclass sees it: an issued ID maps back to the registered
        /// container, and an unknown ID falls back to the wrapper's own Member; other values pass
        /// through as given.
        /// </summary>
        public bool SetParameter(string parameter, object value)
        {
            var tmp = value as ObjectContainerWrapper;
            if (tmp != null)
            {
                if (_objectProxy.ContainsKey(tmp))
                {
                    value = _objectProxy[tmp];
                }
                else
                {
                    value = tmp.Member;
                }
            }

            return SetParameterInternal(parameter, value);
        }

        /// <summary>
        /// Same unwrapping as SetParameter, then asks the subclass whether the value would be
        /// accepted.
        /// </summary>
        public bool TestParameter(string parameter, object value)
        {
            var tmp = value as ObjectContainerWrapper;
            if (tmp != null)
            {
                if (_objectProxy.ContainsKey(tmp))
                {
                    value = _objectProxy[tmp];
                }
                else
                {
                    value = tmp.Member;
                }
            }

            return TestParameterInternal(parameter, value);
        }

        /// <summary>
        /// The defaults describe an interface without parameters: nothing is listed, reads return
        /// null, writes are refused and tests accept any value.
        /// </summary>
        protected virtual IEnumerable<DMXInterfaceParameter> ParametersInternal
        {
            get { return Enumerable.Empty<DMXInterfaceParameter>(); }
        }

        protected virtual object GetParameterInternal(string parameter)
        {
            return null;
        }

        protected virtual bool SetParameterInternal(string parameter, object value)
        {
            return false;
        }

        protected virtual bool TestParameterInternal(string parameter, object value)
        {
            return true;
        }

        /// <summary>
        /// Hardware hooks, reached only after the public methods have checked enabled state, port
        /// direction and address range; the defaults send nothing and read zeros.
        /// </summary>
        protected virtual void SendDMXInternal(int port, int address, byte value)
        {
            //Ignore
        }

        protected virtual void SendDMXInternal(int port, int address, byte[] values)
        {
            //Ignore
        }

        protected virtual byte GetDMXInternal(int port,int address)
        {
            return 0;
        }

        protected virtual byte[] GetDMXInternal(int port,int address, int count)
        {
            return new byte[count];
        }

        public virtual bool GetInterfaceWorking()
        {
            return true;
        }

        public virtual void initialize()
        {
            //Ignore
        }

        /// <summary>
        /// Runs once: IsDisposed is set before Disposing is raised, so handlers see the interface
        /// as disposed, and then the two DMX input events and Disposing lose their subscribers.
        /// </summary>
        public virtual void Dispose()
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
                OnDisposing();
                this.DMXInChanged = null;
                this.DMXInSingleChanged = null;
                this.Disposing = null;
            }
        }

        /// <summary>
        /// Stamps the event with this interface's InterfaceID; the array overloads raise
        /// DMXInChanged and the single-byte overloads raise DMXInSingleChanged.
        /// </summary>
        protected virtual void OnDMXInChanged(int port, int address, byte[] value)
        {
            OnDMXInChanged(new DMXInChangedEventArgs<byte[]>(Metadata.InterfaceID,port, address, value));
        }

        protected virtual void OnDMXInChanged(int port, int address, byte value)
        {
            OnDMXInChanged(new DMXInChangedEventArgs<byte>(Metadata.InterfaceID, port, address, value));
        }

        protected virtual void OnDMXInChanged(DMXInChangedEventArgs<byte[]> args)
        {
            if (DMXInChanged != null)
            {
                DMXInChanged(this, args);
            }
        }

        protected virtual void OnDMXInChanged(DMXInChangedEventArgs<byte> args)
        {
            if (DMXInSingleChanged != null)
            {
                DMXInSingleChanged(this, args);
            }
        }

        protected virtual void OnInterfaceWorkingChanged(bool newState)
        {
            if (InterfaceWorkingChanged != null)
            {
                InterfaceWorkingChanged(this, new InterfaceWorkingChangedEventArgs(newState));
            }
        }

        protected virtual void OnHeartbeat()
        {
            if (Heartbeat != null)
            {
                Heartbeat(this, EventArgs.Empty);
            }
        }

        protected virtual void OnDisposing()
        {
            if (Disposing != null)
            {
                Disposing(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// No-op hooks run by the Enabled setter and the port state setters on each real change, in
        /// the order those setters fix.
        /// </summary>
        protected virtual void OnEnabledChanged(bool enabled)
        {
            //Ignore
        }

        protected virtual void OnEnable()
        {
            //Ignore
        }

        protected virtual void OnDisable()
        {
            //Ignore
        }

        protected virtual void OnOutputStateChanged(int port, bool newState)
        {
            //Ignore
        }

        protected virtual void OnOutputEnable(int port)
        {
            //Ignore
        }

        protected virtual void OnOutputDisable(int port)
        {
            //Ignore
        }

        protected virtual void OnInputStateChanged(int port, bool newState)
        {
            //Ignore
        }

        protected virtual void OnInputEnable(int port)
        {
            //Ignore
        }

        protected virtual void OnInputDisable(int port)
        {
            //Ignore
        }

        protected virtual void OnPortStateChanged(int port)
        {
            //Ignore
        }

        /// <summary>
        /// Processes the interface challenge.
        /// </summary>
        /// <param name="challenge">The challenge.</param>
        protected virtual byte[] ProcessInterfaceChallenge(byte[] challenge)
        {
            throw new NotSupportedException("Interface challenge processing is not supported by this interface.");
        }

        /// <summary>
        /// Processes the client challenge.
        /// </summary>
        /// <param name="challenge">The challenge.</param>
        protected virtual byte[] ProcessClientChallenge(byte[] challenge)
        {
            throw new NotSupportedException("Client challenge processing is not supported by this interface.");
        }
        #endregion
    }
}
