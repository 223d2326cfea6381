/*
 * Keeps the registry of input sinks, sources and input class providers, plus the value and
 * identity types that describe graph nodes, ports and input values. Sinks and sources sit in
 * separate lists, each locked on itself, but a source whose RecievesFeedback is not None also
 * counts as a sink when it implements IInputSink, and a sink with ProvidesFeedback also counts as
 * a source, so the lookups and Registered views search both lists. Registration checks ID
 * uniqueness across both lists while holding both locks and calls an overridable hook before
 * adding, and unregistering calls a removal hook and can dispose the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LumosLIB.Kernel;
using LumosLIB.Tools;
using LumosLIB.Tools.I18n;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.Input.v2.Bank;
using org.symefen.lumos.Kernel.Run;

namespace org.symefen.lumos.Kernel.Input.v2
{
    /// <summary>
    /// Subclasses supply the banks and node list and may override the registering and removing
    /// hooks, which run while the list locks are held.
    /// </summary>
    public abstract class AbstractInputManager : AbstractManagerAndService, IGUIInputManager
    {
        private readonly List<IInputSink> _sinks = new List<IInputSink>();
        private readonly List<IInputSource> _sources = new List<IInputSource>();

        /// <summary>
        /// Providers have their own lock and their own ID space, separate from sinks and sources.
        /// </summary>
        private readonly List<IInputClassProvider> _inputClassProviders = new List<IInputClassProvider>();

        public virtual IEnumerable<IInputClassProvider> RegisteredInputClassProviders
        {
            get
            {
                lock (_inputClassProviders)
                {
                    // A copy is taken under the lock so callers can enumerate it while
                    // registrations continue.
                    return _inputClassProviders.ToList().AsReadOnly();
                }
            }
        }

        public virtual IEnumerable<IInputSink> RegisteredSinks
        {
            get
            {
                List<IInputSink> retval;
                // Each list is copied under its own lock in turn rather than under both at once.
                lock (_sinks)
                {
                    retval = _sinks.ToList();
                }
                lock (_sources)
                {
                    // OfType keeps only feedback-receiving sources that also implement IInputSink
                    // and drops the rest.
                    retval.AddRange(_sources.Where(c => c.RecievesFeedback != EFeedbackType.None).OfType<IInputSink>());
                }
                return retval.AsReadOnly();
            }
        }

        public abstract IEnumerable<IGUIBank> RegisteredBanks
        {
            get; 
        }

        public abstract IEnumerable<NodeMetadata> AvailableNodes
        {
            get;
        }


        /// <summary>
        /// Rebuilds the combined sink view on every call.
        /// </summary>
        public virtual string[] RegisteredSinkIDs => RegisteredSinks.Select(c => c.ID).ToArray();

        public virtual IEnumerable<IInputSource> RegisteredSources
        {
            get
            {
                List<IInputSource> retval;
                lock (_sources)
                {
                    retval = _sources.ToList();
                }
                lock (_sinks)
                {
                    retval.AddRange(_sinks.Where(c => c.ProvidesFeedback != EFeedbackType.None).OfType<IInputSource>());
                }
                return retval.AsReadOnly();
            }
        }

        public virtual string[] RegisteredSourceIDs => RegisteredSources.Select(c => c.ID).ToArray();

        /// <summary>
        /// Looks in plain sinks first, then in feedback-receiving sources that implement
        /// IInputSink; the first ID match wins, and null comes back when nothing matches.
        /// </summary>
        public IInputSink GetSink(string sinkId)
        {
            if (sinkId == null) throw new ArgumentNullException(nameof(sinkId));
            IInputSink retval;
            lock (_sinks)
            {
                // object.Equals on two strings compares them ordinally and case-sensitively.
                retval = _sinks.FirstOrDefault(s => Equals(s.ID, sinkId));
            }
            if (retval == null)
            {
                lock (_sources)
                {
                    retval = _sources.Where(c => c.RecievesFeedback != EFeedbackType.None).OfType<IInputSink>().FirstOrDefault(c => Equals(c.ID, sinkId));
                }
            }
            return retval;
        }

        /// <summary>
        /// Registers the Sink and returns TRUE.
        /// If the parameter is NULL it returns FALSE
        /// </summary>
        /// <param name="sink">The Sink to register</param>
        /// <exception cref="AlreadyRegisteredException">if a Sink or Source with that ID is already registered</exception>
        public virtual bool RegisterSink(IInputSink sink)
        {
            if (sink == null) return false;
            // Both registration methods lock sinks and then sources in that same order, so the
            // uniqueness checks and the add happen with no other registration in between; the
            // nested GetSink and GetSource calls re-enter locks this thread already holds, which
            // Monitor permits.
            lock (_sinks)
            {
                lock (_sources)
                {
                    // A new sink is rejected if its ID matches any sink, feedback source, source
                    // or feedback sink, since these two lookups cover all four.
                    if (GetSink(sink.ID) != null)
                        throw new AlreadyRegisteredException("Sink with that ID is already existing!");
                    if (GetSource(sink.ID) != null)
                        throw new AlreadyRegisteredException(
                            "Source with ID already existing! IDs must be unique withing Sinks and Sources!");
                    // The hook runs before the add, so a hook that throws leaves the sink
                    // unregistered.
                    OnSinkRegistering(sink);
                    _sinks.Add(sink);
                    return true;
                }
            }
        }

        /// <summary>
        /// Tries to register every sink in the given array and returns the count off registered sinks
        /// </summary>
        public int RegisterSinks(IEnumerable<IInputSink> sinks)
        {
            // A null sequence gives 0 and null entries are skipped uncounted; a duplicate ID
            // throws out of the loop, leaving the sinks before it registered.
            if (sinks == null) return 0;
            int retval = 0;
            foreach (var s in sinks)
                if (RegisterSink(s))
                    retval++;
            return retval;
        }

        /// <summary>
        /// Mirror of GetSink: plain sources first, then sinks with feedback that implement
        /// IInputSource, null when none match.
        /// </summary>
        public IInputSource GetSource(string sourceId)
        {
            if (sourceId == null) throw new ArgumentNullException(nameof(sourceId));
            IInputSource retval;
            lock (_sources)
            {
                retval = _sources.FirstOrDefault(s => Equals(s.ID, sourceId));
            }
            if (retval == null)
            {
                lock (_sinks)
                {
                    retval = _sinks.Where(c => c.ProvidesFeedback != EFeedbackType.None).OfType<IInputSource>()
                        .FirstOrDefault(c => Equals(c.ID, sourceId));
                }
            }
            return retval;
        }

        public virtual bool RegisterSource(IInputSource source)
        {
            if (source == null) return false;
            // Same lock order as RegisterSink, sinks then sources, with the checks mirrored so IDs
            // stay unique across both lists.
            lock (_sinks)
            {
                lock (_sources)
                {
                    if (GetSource(source.ID) != null)
                        throw new AlreadyRegisteredException("Source with that ID is already existing!");
                    if (GetSink(source.ID) != null)
                        throw new AlreadyRegisteredException(
                            "Sink with ID already existing! IDs must be unique withing Sinks and Sources!");
                    // The hook runs before the add, so if it throws the source is not added.
                    OnSourceRegistering(source);
                    _sources.Add(source);
                    return true;
                }
            }
        }

        public int RegisterSources(IEnumerable<IInputSource> sources)
        {
            // Counts only sources actually added; null entries are skipped and a duplicate throws,
            // keeping the earlier ones.
            if (sources == null) return 0;
            int retval = 0;
            foreach (var s in sources)
                if (RegisterSource(s))
                    retval++;
            return retval;
        }

        protected virtual void OnSourceRegistering(IInputSource src)
        {

        }

        protected virtual void OnSinkRegistering(IInputSink sink)
        {
            
        }

        protected virtual void OnSourceRemoving(IInputSource src)
        {

        }

        protected virtual void OnSinkRemoving(IInputSink sink)
        {

        }

        public virtual bool UnregisterSink(IInputSink sink, bool dispose = true)
        {
            if (sink == null) return false;
            // Only the sinks lock is held, because removal touches only this list.
            lock (_sinks)
            {
                var retval = false;
                // The Contains check makes the removing hook run only for sinks that are really
                // registered.
                if (_sinks.Contains(sink))
                {
                    OnSinkRemoving(sink);
                    retval = _sinks.Remove(sink);
                }
                // Disposal happens whenever dispose is true, even if the sink was not in the list,
                // so the return value reports removal only.
                if (dispose) (sink as IDisposable)?.Dispose();
                return retval;
            }
        }

        public int UnregisterSinks(IEnumerable<IInputSink> sinks, bool dispose = true)
        {
            if (sinks == null) return 0;
            int retval = 0;
            // Counts sinks actually removed; each one is disposed or kept according to the dispose
            // flag.
            foreach (var sink in sinks.ToListIfRequired(LumosTools.EToCollectionBehaviour.THROW))
                if (UnregisterSink(sink, dispose))
                    retval++;
            return retval;
        }

        public virtual bool UnregisterSource(IInputSource source, bool dispose = true)
        {
            if (source == null) return false;
            // Only the sources lock is held, because removal touches only this list.
            lock (_sources)
            {
                var retval = false;
                // The removing hook runs only for sources that are really registered.
                if (_sources.Contains(source))
                {
                    OnSourceRemoving(source);
                    retval = _sources.Remove(source);
                }
                // Disposes whenever dispose is true, whether or not the source was found, so the
                // result reports only removal.
                if (dispose) (source as IDisposable)?.Dispose();
                return retval;
            }
        }

        public int UnregisterSources(IEnumerable<IInputSource> sources, bool dispose = true)
        {
            if (sources == null) return 0;
            int retval = 0;
            // Counts sources actually removed, with disposal following the dispose flag for each.
            foreach (var source in sources.ToListIfRequired(LumosTools.EToCollectionBehaviour.THROW))
                if (UnregisterSource(source, dispose))
                    retval++;
            return retval;
        }

        /// <summary>
        /// Protected, so only subclasses add providers; a duplicate ID throws, and the hook runs
        /// before the add, as with sinks.
        /// </summary>
        protected bool RegisterInputClassProvider(IInputClassProvider provider)
        {
            if (provider == null) return false;
            lock (_inputClassProviders)
            {
                if (_inputClassProviders.Any(c => c.ID == provider.ID))
                    throw new AlreadyRegisteredException("Provider with that ID is already existing!");
                OnProviderRegistering(provider);
                _inputClassProviders.Add(provider);
                return true;
            }
        }

        protected virtual void OnProviderRegistering(IInputClassProvider p)
        {
            
        }
    }


    /// <summary>
    /// Describes one graph node: its identity, texts, type, category and its ports.
    /// </summary>
    [Serializable]
    public class NodeMetadata
    {
        public readonly GraphNodeID ID;
        public readonly string Name;
        public readonly string MemberInputValue;
        public readonly ENodeType Type;
        public readonly string TypeID;
        public readonly string Description;
        public readonly ParameterCategory Category;
        private readonly List<PortMetadata> _ports = new List<PortMetadata>();

        public NodeMetadata(GraphNodeID id, string name, ENodeType type,string typeId, string description, ParameterCategory cat, params PortMetadata[] ports)
        {
            ID = id;
            Name = name;
            Type = type;
            TypeID = typeId;
            Category = cat;
            Description = description;
            // Ports are copied into a private list that is handed out only as a read-only view, so
            // later changes to the caller's array don't reach it.
            if (LumosTools.NotEmpty(ports)) _ports.AddRange(ports);
        }

        /// <summary>
        /// Only this constructor sets MemberInputValue; the other leaves it null.
        /// </summary>
        public NodeMetadata(GraphNodeID id, string name,string memberInputvalue, ENodeType type,string typeId, string description, ParameterCategory cat, params PortMetadata[] ports)
            : this(id, name,type,typeId, description, cat, ports)
        {
            MemberInputValue = memberInputvalue;
        }

        /// <summary>
        /// Each access wraps the same list in a new read-only view.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<PortMetadata> Ports => _ports.AsReadOnly();
    }

    /// <summary>
    /// Generic parameter for graph nodes whose category can be set after construction and which
    /// carries a flag for showing it in the node title.
    /// </summary>
    [Serializable]
    public class GraphNodeParameter : GenericParameter
    {
        public static readonly string PARA_INPUT_COUNT = DummyT._("Input Count");
        public GraphNodeParameter(string name, Type paraType)
            : this(name, paraType, EGenericParameterOptions.DEFAULT)
        {
        }

        /// <summary>
        /// The shorter constructors fill in DEFAULT options and null enum values.
        /// </summary>
        public GraphNodeParameter(string name, Type paraType, EGenericParameterOptions options)
            : this(name, paraType, options,null)
        {
        }

        public GraphNodeParameter(string name, Type paraType, EGenericParameterOptions options, object[] enumValues)
            : base(name, paraType, options, enumValues)
        {
        }

        public void SetCategory(ParameterCategory cat)
        {
            Category = cat;
        }

        [T("Operator")]
        public const string PARA_OPERATOR = "Operator";

        public bool ShowInTitle { get; set; }
    }

    /// <summary>
    /// Describes one node port; identity, texts and direction are fixed at construction, while
    /// LastValue and Category stay settable.
    /// </summary>
    [Serializable]
    public class PortMetadata
    {
        public readonly GraphNodePortID ID;
        public readonly string DisplayName;
        public readonly string ShortName;
        public readonly string Description;
        public readonly string ShortDescription;
        public readonly bool IsInput;
        public readonly bool IsDefaultHidden;
        private readonly List<GraphNodePortID> _connectedPorts = new List<GraphNodePortID>();

        public PortMetadata(GraphNodePortID id, string displayname, string shortName, string description, string shortDescription,
             bool input, bool defaultHidden,
            params GraphNodePortID[] connected)
        {
            ID = id;
            DisplayName = displayname;
            ShortName = shortName;
            Description = description;
            ShortDescription = shortDescription;
            IsInput = input;
            IsDefaultHidden = defaultHidden;
            // Connected port IDs are copied into a private list exposed only read-only.
            if (LumosTools.NotEmpty(connected)) _connectedPorts.AddRange(connected);
        }

        public string LastValue { get; set; }
        public ParameterCategory Category { get; set; }

        public System.Collections.ObjectModel.ReadOnlyCollection<GraphNodePortID> ConnectedPorts => _connectedPorts.AsReadOnly();
    }

    /// <summary>
    /// Plain input element whose composite IDs are built from parts with BuildID and split again
    /// with ParseIDs.
    /// </summary>
    [Serializable]
    public class GenericInputClassInputElement : IInputElement
    {
        public GenericInputClassInputElement(string id, string displayName, ParameterCategory category)
        {
            ID = id;
            DisplayName = displayName;
            Category = category;
        }

        public string ID { get; }
        public string DisplayName { get; }
        public ParameterCategory Category { get; }

        public static String BuildID(params string[] ids)
        {
            return LumosTools.Implode(ids, "~", false);
        }

        /// <summary>
        /// Splits on every '~', so "a~b~c" gives three parts; a part that itself contains '~' comes
        /// back as more parts than went in, and a null id throws.
        /// </summary>
        public static String[] ParseIDs(String id)
        {
            return id.Split('~');
        }
    }

    /// <summary>
    /// Wraps a name, number or ID. The explicit conversions box the value unchanged, so the wrapped
    /// runtime type is kept, e.g. (NameNumberIDValue)5u holds a uint.
    /// </summary>
    [Serializable]
    public class NameNumberIDValue
    {
        public readonly object Value;

        public NameNumberIDValue(object value)
        {
            Value = value;
        }

        public override string ToString()
        {
            // A null value prints as the text "null" instead of throwing.
            return Value?.ToString() ?? "null";
        }

        public static explicit operator NameNumberIDValue(int value)
        {
            return new NameNumberIDValue(value);
        }
        public static explicit operator NameNumberIDValue(uint value)
        {
            return new NameNumberIDValue(value);
        }
        public static explicit operator NameNumberIDValue(short value)
        {
            return new NameNumberIDValue(value);
        }
        public static explicit operator NameNumberIDValue(ushort value)
        {
            return new NameNumberIDValue(value);
        }
        public static explicit operator NameNumberIDValue(long value)
        {
            return new NameNumberIDValue(value);
        }
        public static explicit operator NameNumberIDValue(ulong value)
        {
            return new NameNumberIDValue(value);
        }
        public static explicit operator NameNumberIDValue(double value)
        {
            return new NameNumberIDValue(value);
        }
        public static explicit operator NameNumberIDValue(string value)
        {
            return new NameNumberIDValue(value);
        }

        /// <summary>
        /// Returns an existing wrapper unchanged, so values are never wrapped twice.
        /// </summary>
        public static NameNumberIDValue Create(object value)
        {
            if (value is NameNumberIDValue) return (NameNumberIDValue)value;
            return new NameNumberIDValue(value);
        }
    }

    /// <summary>
    /// Wraps a value of any type; colors print through FormatColor, and anything else prints with
    /// its own ToString.
    /// </summary>
    [Serializable]
    public class MultiTypeValue
    {
        public readonly object Value;
        public MultiTypeValue(object value)
        {
            Value = value;
        }
        public override string ToString()
        {
            if (Value is System.Drawing.Color) return ((System.Drawing.Color)Value).FormatColor();
            return Value?.ToString() ?? "null";
        }

        /// <summary>
        /// Unwraps one level only; values that are not wrappers, including null, pass through
        /// unchanged.
        /// </summary>
        public static object Unbox(object value)
        {
            MultiTypeValue mtv = value as MultiTypeValue;
            return mtv != null ? mtv.Value : value;
        }
    }

    /// <summary>
    /// Boolean input source whose range runs from false to true; SetPressed stores the state as the
    /// current value.
    /// </summary>
    public class ButtonInputSource : AbstractInputSource
    {
        public ButtonInputSource(string id, string displayName, ParameterCategory category)
            :base(id, displayName, category)
        {
        }

        public void SetPressed(bool pressed)
        {
            CurrentValue = pressed;
        }

        public override EWellKnownInputType AutoGraphIOType => EWellKnownInputType.BOOL;
        public override object Min => false;
        public override object Max => true;
    }

    /// <summary>
    /// Value identity of a node within a graph, equal when both graph and node strings match
    /// ordinally; the constructor rejects null or whitespace parts.
    /// </summary>
    [Serializable]
    public struct GraphNodeID :IEquatable<GraphNodeID>
    {
        public static readonly GraphNodeID Empty = new GraphNodeID("0", "0");
        public readonly string GraphID;
        public readonly string NodeID;

        [NonSerialized]
        private int? hash;


        public GraphNodeID(string graph, string node)
        {
            if (string.IsNullOrWhiteSpace(graph) || string.IsNullOrWhiteSpace(node))
                throw new ArgumentException("Parameter is null or whitespace");
            GraphID = graph;
            NodeID = node;
            hash = null;
        }

        public override string ToString()
        {
            return GraphID + '#' + NodeID;
        }

        public override int GetHashCode()
        {
            // E.g. a graph hash of 3 and a node hash of 5 give 3*17+5 = 56; overflow wraps in the
            // default unchecked context.
            return hash ?? (this.hash=GraphID.GetHashCode()*17 + NodeID.GetHashCode()).Value;
        }

        public static bool operator ==(GraphNodeID a, GraphNodeID b)
        {
            return a.Equals(b);
        }
        public static bool operator !=(GraphNodeID a, GraphNodeID b)
        {
            return !a.Equals(b);
        }

        public override bool Equals(object obj)
        {
            return obj is GraphNodeID && Equals((GraphNodeID)obj);
        }

        public bool Equals(GraphNodeID other)
        {
            return Equals(other.NodeID, NodeID) && Equals(other.GraphID, GraphID);
        }
    }

    /// <summary>
    /// Identity of a port on a node, equal when both the port string and the node ID match.
    /// </summary>
    [Serializable]
    public struct GraphNodePortID :IEquatable<GraphNodePortID>
    {
        public readonly string PortID;
        public readonly GraphNodeID NodeID;

        [NonSerialized]
        private int? hash;
        public GraphNodePortID(GraphNodeID node, string port)
        {
            // Only the port string is checked here; the node ID is taken as given.
            if (string.IsNullOrWhiteSpace(port)) throw new ArgumentException("Port is null or whitespace");
            NodeID = node;
            PortID = port;
            hash = null;
        }

        public override string ToString()
        {
            // Prints graph, node and port joined by '#', e.g. node ("g1","n2") with port "out"
            // gives "g1#n2#out".
            return NodeID + "#" + PortID;
        }

        public override int GetHashCode()
        {
            // Built the same way as the node hash: the node's hash times 17 plus the port string's
            // hash, cached on first call.
            return hash ?? (this.hash=NodeID.GetHashCode()*17 + PortID.GetHashCode()).Value;
        }

        public static bool operator ==(GraphNodePortID a, GraphNodePortID b)
        {
            return a.Equals(b);
        }
        public static bool operator !=(GraphNodePortID a, GraphNodePortID b)
        {
            return !a.Equals(b);
        }

        public override bool Equals(object obj)
        {
            return obj is GraphNodePortID && Equals((GraphNodePortID)obj);
        }

        public bool Equals(GraphNodePortID other)
        {
            return Equals(other.PortID, PortID) && Equals(other.NodeID, NodeID);
        }
    }
}
