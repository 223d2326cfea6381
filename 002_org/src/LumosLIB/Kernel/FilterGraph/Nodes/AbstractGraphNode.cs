/*
 * Serves as the base for filter-graph nodes: it holds a node's ID, type, name and ports. Its
 * public methods wrap protected virtual hooks, so a subclass only overrides processInternal, the
 * parameter hooks and the port hooks. Values move through ports. setInput stores a value on an
 * input port and marks the node dirty. process runs the hook and then clears the flag, and inside
 * the hook a subclass reads with ReadFromInput and writes with WriteToOutput. getOutput later
 * returns the written value. Parameter changes raise PropertyChanged only when the hook accepts
 * them.
 */
using System;
using System.Collections.Generic;
using org.symefen.lumos.Kernel.Naming;
using LumosLIB.Kernel.FilterGraph.Nodes;
using LumosLIB.Kernel.FilterGraph.Factory;
using System.Linq;
using LumosLIB.Tools;

namespace LumosLIB.Kernel.FilterGraph.Nodes {
    public abstract class AbstractGraphNode : IGraphNode, IDisposable, ILookupable {
        public event PropertyChangedEvent PropertyChanged;
        public event EventHandler Disposed;

        /// <summary>
        /// True if the Node was disposed
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// List of all available ports of this node
        /// </summary>
        private readonly List<IGraphNodePort> ports = new List<IGraphNodePort>();

        protected AbstractGraphNode(GraphNodeID id, String type) {
            ID = id;
            this.type = type;
        }

        /// <summary>
        /// Get / Set the ID of this Node
        /// </summary>
        public GraphNodeID ID { get; set; }

        /// <summary>
        /// For example, graph "g1" and node "n1" give "/Graph/g1/Node/n1".
        /// </summary>
        public string FQN { get { return "/Graph/" + ID.GraphID + "/Node/" + ID.NodeID; } }

        /// <summary>
        /// Get / Set the Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The Type of the Node
        /// </summary>
        private readonly string type;
        public string Type { get { return type; } }

        /// <summary>
        /// Get / Set the Level of this node
        /// </summary>
        public int Level { get; set; }

        public GraphNodeMetadata Metadata {
            get {
                // A new metadata object is built on each read, with the ports' metadata added in
                // port order.
                var meta = new GraphNodeMetadata(ID, Type, Name);
                foreach (var port in Ports) {
                    meta.AddIO(port.Metadata);
                }
                return meta;
            }
        }

        /// <summary>
        /// A read-only wrapper over the live list, so ports added later through AddPort show up to
        /// earlier callers too.
        /// </summary>
        public IEnumerable<IGraphNodePort> Ports { get { return ports.AsReadOnly(); } }

        #region IO Managing

        public void PortConnected(string portId) {
            PortConnectedInternal(portId);
        }

        protected virtual void PortConnectedInternal(string portId) {
        }

        public void PortDisconnected(string portId) {
            PortDisconnectedInternal(portId);
        }

        protected virtual void PortDisconnectedInternal(string portId) {
        }

        protected IGraphNodePort GetPortByID(string portId) {
            // Returns the first port whose PortID matches, or null if none does.
            return Ports.FirstOrDefault(c => c.ID.PortID.Equals(portId));
        }

        public virtual bool setInput(string portId, object value) {
            var port = GetPortByID(portId);
            if (port != null) {
                // A pure OUTPUT port refuses input and gives false. Accepted input sets IsDirty so
                // the node knows it must be processed again.
                if (port.IO == EGraphPort.INPUT || port.IO == EGraphPort.IO) {
                    port.Value = value;
                    IsDirty = true;
                    return true;
                }
            }
            return false;
        }

        public virtual object getOutput(string portId) {
            var port = GetPortByID(portId);
            if (port != null) {
                // Reading from a pure INPUT port gives null, the same as for an unknown port ID.
                if (port.IO == EGraphPort.OUTPUT || port.IO == EGraphPort.IO) {
                    return port.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads input the same way getOutput reads output, without changing IsDirty.
        /// </summary>
        protected object ReadFromInput(string portId) {
            var port = GetPortByID(portId);
            if (port != null) {
                if (port.IO == EGraphPort.INPUT || port.IO == EGraphPort.IO) {
                    return port.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Writing an output does not touch IsDirty; only setInput and process change it.
        /// </summary>
        protected bool WriteToOutput(string output, object value) {
            var port = GetPortByID(output);
            if (port != null) {
                if (port.IO == EGraphPort.OUTPUT || port.IO == EGraphPort.IO) {
                    port.Value = value;
                    return true;
                }
            }
            return false;
        }

        #endregion

        public void Dispose() {
            _disposed = true;
            OnDisposed();
        }

        protected virtual void OnDisposed() {
            if (Disposed != null) {
                Disposed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The state of the Node if it needs to be processed
        /// </summary>
        public bool IsDirty { get; private set; }

        public void process(NodeProcessContext context) {
            processInternal(context);
            // The flag is cleared after the hook even if the hook wrote nothing. If the hook
            // throws, this line is never reached and the node stays dirty.
            IsDirty = false;
        }

        public List<GraphNodeParameter> Parameters {
            get {
                // Always a new, never-null list; with the default hook it is empty, and changes
                // made by the caller do not reach the node.
                var ret = new List<GraphNodeParameter>();
                var param = ParametersInternal;
                if (param != null) {
                    ret.AddRange(param);
                }
                return ret;
            }
        }

        public abstract bool IsReversable { get; }

        public object getParameter(GraphNodeParameter parameter) {
            return getParameterInternal(parameter);
        }

        public bool setParameter(GraphNodeParameter parameter, object value) {
            var ret = setParameterInternal(parameter, value);
            // Listeners are told only about values the hook accepted; a rejected value raises no
            // event.
            if (ret) {
                OnPropertyChanged(new ParameterChangedEventArgs("Parameter", parameter, value));
            }
            return ret;
        }

        public bool testParameter(GraphNodeParameter parameter, object value) {
            return testParameterInternal(parameter, value);
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args) {
            if (PropertyChanged != null) {
                PropertyChanged(this, args);
            }
        }

        protected virtual void processInternal(NodeProcessContext context) {}

        protected virtual IEnumerable<GraphNodeParameter> ParametersInternal { get { return null; } }

        protected virtual Object getParameterInternal(GraphNodeParameter parameter) { return null; }

        protected virtual bool setParameterInternal(GraphNodeParameter parameter, Object value) { return false; }

        /// <summary>
        /// By default every value passes the test, while the default setter rejects every value. So
        /// copyParameters counts nothing for a node that overrides neither hook.
        /// </summary>
        protected virtual bool testParameterInternal(GraphNodeParameter parameter, Object value) { return true; }

        /// <summary>
        /// AddPort is virtual so subclasses can intercept port creation; RemovePort cannot be
        /// overridden.
        /// </summary>
        protected virtual void AddPort(IGraphNodePort port) { ports.Add(port); }
        protected void RemovePort(IGraphNodePort port) { ports.Remove(port); }

        public object lookupGraphNode(String[] parts, int pointer) {
            // Looks up a path from the segment at pointer. For example, {"Port","p1"} at 0 gives
            // port p1, {"Port"} gives all ports, and pointer == Length gives the node itself; any
            // other path gives null.
            if (parts.Length == pointer) return this;
            if (parts[pointer].EqualsIgnoreCase("Port")) {
                if (parts.Length == pointer + 1) {
                    return Ports.ToList().AsReadOnly();
                } else {
                    var port = GetPortByID(parts[pointer + 1]);
                    if (port != null) {
                        return port;
                    }
                }
            }
            return null;
        }

        #region Disposeable

        public bool IsDisposed {
            get { return _disposed; }
        }

        #endregion
    }
}
