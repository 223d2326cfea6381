/*
 * Base for every item in the project explorer tree. It keeps an ordered list of child nodes,
 * guarded by locking on that list, and rewrites each child's Index to match its list position
 * after every change. It subscribes to each child's events and re-raises them as its own, so
 * changes anywhere below reach listeners on any ancestor. Recursive add, remove and find walk
 * SubNodes depth-first, and equality rests only on ID. Sorting and detail columns are extended by
 * subclasses through virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Lumos.GUI.GuiActions;
using LumosLIB.GUI.Facade;
using LumosLIB.Kernel.Log;
using LumosLIB.Tools;
using LumosLIB.Tools.I18n;
using org.symefen.lumos.Kernel.Resource;

namespace LumosLIB.GUI.Windows.ProjectExplorer
{
	public abstract class AbstractExplorerItem : IProjectExplorerItem
	{
		private static readonly ILumosLog log = LumosLogger.getInstance<AbstractExplorerItem>();

		/// <summary>
		/// Unique per instance within the process, starting at 1; equality and hashing ignore it
		/// and use ID instead.
		/// </summary>
		public readonly long InstanceID;

		/// <summary>
		/// List order is the display order; every read or change locks on this list, and positions
		/// are copied into each node's Index.
		/// </summary>
		private readonly List<IProjectExplorerNode> nodes = new List<IProjectExplorerNode>();
		/// <summary>
		/// Separate from the list lock so events can be raised after the list lock has been
		/// released.
		/// </summary>
		private readonly object eventLock = new object();
		private static long idCounter;

		public event ExplorerNodeEvent NodeAdded;
		public event ExplorerNodeEvent NodeRemoved;
		public event ExplorerNodeEvent NodeMoved;
		public event ExplorerItemEvent NodesCleared;
		public event ExplorerNodePropertyChangedEvent NodePropertyChanged;

		protected AbstractExplorerItem()
		{
			InstanceID = Interlocked.Increment(ref idCounter);
			SortModeOnNodeAdd = ENodeSorting.NONE;
		}

		public abstract String ID { get; }
		public abstract String FullID { get; }

		public IEnumerable<string> DetailHeadlines
		{
			get
			{
				// The first column is always the localized "Name" header; subclass headers follow,
				// a null sequence counts as none and null entries become empty strings.
				yield return T._("Name");
				foreach (var s in DetailHeadlinesInternal.NullToEmpty())
				{
					yield return s ?? String.Empty;
				}
			}
		}

		protected virtual IEnumerable<string> DetailHeadlinesInternal
		{
			get { return null; }
		}

		public IEnumerable<string> GetDetailInfo(IProjectExplorerNode node)
		{
			// Directory rows never get detail values, and a null result from the hook becomes an
			// empty sequence.
			if (!(node is DirectoryNode))
			{
				var requested = GetDetailInfoInternal(node);
				if (requested != null) return requested;
			}
			return Enumerable.Empty<string>();
		}

		protected virtual IEnumerable<string> GetDetailInfoInternal(IProjectExplorerNode node)
		{
			return null;
		}

		public virtual IList<IProjectExplorerNode> SubNodes
		{
			// Each call builds a new SynchronizedReadOnlyCollection over the live list; children
			// are changed only through the Add, Remove and Move methods.
			get { return new SynchronizedReadOnlyCollection<IProjectExplorerNode>(nodes, DisplayName + ".SubNodes"); }
		}

		public virtual EDisplayMode ShowSubNodesMode
		{
			get { return EDisplayMode.DIRECTORYS; }
		}

		public virtual bool ShowSubNode(IProjectExplorerNode node)
		{
			return true;
		}

		public bool AddRecursive(String parentID, IProjectExplorerNode node)
		{
			// This item's own ID is checked before its children's, and the walk stops at the first
			// item that accepts; false means no item in this subtree has parentID.
			if (ID.Equals(parentID)) return AddSubNode(node);
			foreach (var child in SubNodes)
			{
				if (child.AddRecursive(parentID, node)) return true;
			}
			return false;
		}

		public bool RemoveRecursive(String nodeID)
		{
			// Direct children are checked before any descendant, only the first match is removed,
			// and RemoveSubNode disposes it by default.
			var toRemove = FindNode(nodeID);
			if (toRemove != null)
				return RemoveSubNode(toRemove);
			foreach (var child in SubNodes)
			{
				if (child.RemoveRecursive(nodeID)) return true;
			}
			return false;
		}

		protected IProjectExplorerNode FindNode(String id)
		{
			// The lock is re-entrant for the same thread, so the nested lock taken through
			// SubNodes does not block; only direct children are searched.
			lock (nodes)
			{
				foreach (var c in SubNodes)
				{
					if (c.ID.Equals(id))
					{
						return c;
					}
				}
				return null;
			}
		}

		public IProjectExplorerNode FindRecursive(String id)
		{
			// All direct children are checked before descending into the first child's subtree.
			var found = FindNode(id);
			if (found != null) return found;
			foreach (var c in SubNodes)
			{
				found = c.FindRecursive(id);
				if (found != null) return found;
			}
			return null;
		}

		protected virtual void ClearSubNodes()
		{
			lock (nodes)
			{
				// Handlers are detached first so this item stops relaying events from removed
				// children; children are neither disposed nor re-indexed.
				nodes.ForEach(c => AssignNodeEvents(c, false));
				nodes.Clear();
			}
			OnNodesCleared(this);
		}

		protected bool AddSubNode(IProjectExplorerNode node)
		{
			// -1 is never a valid position, so the node is appended and auto-sort may run.
			return AddSubNode(-1, node);
		}

		/// <summary>
		/// NONE by default; any other value makes each appended node trigger an ascending natural
		/// sort of the whole list.
		/// </summary>
		protected ENodeSorting SortModeOnNodeAdd
		{
			get; set;
		}

		/// <summary>
		/// Setting the list to null tells SortNodes the mode is not handled, so the order is left
		/// unchanged; overrides reorder the list or assign a new one.
		/// </summary>
		public virtual void SortNodesInternal(ref List<IProjectExplorerNode> nodes, ENodeSorting sortMode, ESortOrder sortOrder)
		{
			nodes = null;
		}

		public virtual void SortNodes(ENodeSorting sortMode, ESortOrder sortOrder)
		{
			var sorted = false;
			lock (nodes)
			{
				// Shuffle and display-name sorting work here; other modes hand the non-directory
				// nodes to the parent branch and keep directories as a naturally sorted block.
				if (sortMode == ENodeSorting.SHUFFLE)
				{
					nodes.Shuffle();
					sorted = true;
				}
				else if (sortMode == ENodeSorting.BY_DISPLAYNAME)
				{
					nodes.Sort(new NaturalSortComparer<IProjectExplorerNode>(sortOrder));
					sorted = true;
				}
				else if (ParentBranch != null)
				{
					var parentBranch = ParentBranch;
					// Example: [FileB, DirX, FileA, DirA] ascending, where the branch returns
					// [FileA, FileB], ends as [DirA, DirX, FileA, FileB]; descending puts the
					// directories after the other nodes.
					var dirNodes = nodes.OfType<DirectoryNode>().Cast<IProjectExplorerNode>().ToList();
					dirNodes.Sort(new NaturalSortComparer<IProjectExplorerNode>(sortOrder));
					var otherNodes = nodes.Except(dirNodes).ToList();

					((AbstractExplorerItem) parentBranch).SortNodesInternal(ref otherNodes, sortMode, sortOrder);

					// A null result from the branch leaves the list as it was and raises no sort
					// notification.
					if (otherNodes != null)
					{
						nodes.Clear();
						if (sortOrder == ESortOrder.Ascending)
						{
							nodes.AddRange(dirNodes);
							nodes.AddRange(otherNodes);
							sorted = true;
						}
						else if (sortOrder == ESortOrder.Descending)
						{
							nodes.AddRange(otherNodes);
							nodes.AddRange(dirNodes);
							sorted = true;
						}
					}
				}

				// Indexes are rewritten even when the order did not change.
				assignNodeIndexes();
			}
			// The hook runs outside the list lock and only when the order was actually changed.
			if (sorted) OnSubNodesSorted();
		}

		protected virtual void OnSubNodesSorted()
		{ }

		protected virtual bool AddSubNode(int index, IProjectExplorerNode node)
		{
			if (node == null) throw new ArgumentNullException("node");
			// Adding an item under itself is refused without an error.
			if (LumosTools.EqualsReferential(node, this)) return false;
			// An empty ID is refused because lookup, equality and hashing all depend on ID.
			if (String.IsNullOrEmpty(node.ID))
			{
				log.Warn("Not adding Node of Type {0} with empty ID!", node.GetType());
				return false;
			}
			var changed = false;
			lock (nodes)
			{
				// Contains uses Equals, which compares IDs, so a different object with an existing
				// ID is refused and false is returned.
				if (!nodes.Contains(node))
				{
					// A valid index inserts the node there; any other index appends it. Auto-sort
					// runs only when no valid position was given.
					var validIndex = index >= 0 && index <= nodes.Count;
					// With 3 children, index 3 inserts at the end; 5 or -1 appends and may trigger
					// auto-sort.
					if (validIndex) nodes.Insert(index, node);
					else nodes.Add(node);
					if (SortModeOnNodeAdd != ENodeSorting.NONE && !validIndex) nodes.Sort(new NaturalSortComparer<IProjectExplorerNode>(ESortOrder.Ascending, true));
					// Subscribing makes this item relay every event from the new child's subtree.
					AssignNodeEvents(node, true);
					assignNodeIndexes();
					changed = true;
					log.Debug("Added Node {0} to Parent {1}", node.DisplayName, DisplayName);
				}
			}
			// The event is raised outside the list lock, after the Index values are final.
			if (changed) OnNodeAdded(this, node);
			return changed;
		}

		protected virtual bool RemoveSubNode(IProjectExplorerNode node, bool dispose = true)
		{
			var changed = false;
			lock (nodes)
			{
				if (nodes.Remove(node))
				{
					AssignNodeEvents(node, false);
					assignNodeIndexes();
					changed = true;
					var disposable = node as IDisposable;
					// Handlers are detached before disposal; the NodeRemoved event then carries a
					// node that may already be disposed.
					if (dispose && disposable != null) disposable.Dispose();
					log.Debug("Removed Node {0} from Parent {1}", node.DisplayName, DisplayName);
				}
			}
			if (changed) OnNodeRemoved(this, node);
			return changed;
		}

		private void AssignNodeEvents(IProjectExplorerNode node, bool add)
		{
			// Detaching first means a node is never subscribed twice, since removing a handler
			// that was never attached does nothing.
			node.NodeAdded -= OnNodeAdded;
			node.NodeRemoved -= OnNodeRemoved;
			node.NodeMoved -= OnNodeMoved;
			node.NodePropertyChanged -= OnNodePropertyChanged;
			node.NodesCleared -= OnNodesCleared;
			if (add)
			{
				node.NodeAdded += OnNodeAdded;
				node.NodeRemoved += OnNodeRemoved;
				node.NodeMoved += OnNodeMoved;
				node.NodePropertyChanged += OnNodePropertyChanged;
				node.NodesCleared += OnNodesCleared;
			}
		}

		public virtual bool MoveSubNode(int index, IProjectExplorerNode node)
		{
			// Index always matches list position, so equality means there is nothing to do.
			if (node.Index == index) return false;
			var changed = false;
			lock (nodes)
			{
				if (nodes.Contains(node))
				{
					// An out-of-range index moves the node to the end. Otherwise the insert
					// position counts after removal: moving A to 2 in [A,B,C] gives [B,C,A].
					if (index < 0 || index >= nodes.Count)
					{
						nodes.Remove(node);
						nodes.Add(node);
						index = -1;
					}
					else
					{
						nodes.Remove(node);
						nodes.Insert(index, node);
					}
					assignNodeIndexes();
					changed = true;
					log.Debug("Moved Node {0} in Parent {1} to Index {2}", node.DisplayName, DisplayName, index);
				}
			}
			if (changed) OnNodeMoved(this, node);
			return changed;
		}

		private void assignNodeIndexes()
		{
			lock (nodes)
			{
				// Keeps every child's Index equal to its position in the list.
				for (var n = 0; n < nodes.Count; n++)
				{
					nodes[n].Index = n;
				}
			}
		}

		protected virtual void OnNodeAdded(IProjectExplorerItem parent, IProjectExplorerNode node)
		{
			// Handlers run while eventLock is held, so events on this item are raised one at a
			// time.
			lock (eventLock)
			{
				if (NodeAdded != null) NodeAdded(parent, node);
			}
		}

		protected virtual void OnNodeRemoved(IProjectExplorerItem parent, IProjectExplorerNode node)
		{
			lock (eventLock)
			{
				if (NodeRemoved != null) NodeRemoved(parent, node);
			}
		}

		protected virtual void OnNodesCleared(IProjectExplorerItem parent)
		{
			lock (eventLock)
			{
				if (NodesCleared != null) NodesCleared(parent);
			}
		}

		protected virtual void OnNodeMoved(IProjectExplorerItem parent, IProjectExplorerNode node)
		{
			lock (eventLock)
			{
				if (NodeMoved != null) NodeMoved(parent, node);
			}
		}

		protected virtual void OnNodePropertyChanged(IProjectExplorerNode node, ENodeChangedProperty changedProperty, object value)
		{
			lock (eventLock)
			{
				if (NodePropertyChanged != null) NodePropertyChanged(node, changedProperty, value);
			}
		}

		public virtual EPropertiesMode PropertiesMode
		{
			get { return EPropertiesMode.NONE; }
		}

		public virtual IConfigurable PropertiesElement
		{
			// PropertiesElement and showProperties throw by default; nodeDoubleClick calls
			// showProperties only for OWN_PROPERTIES, so subclasses returning that mode must
			// override them.
			get { throw new NotSupportedException(); }
		}

		public virtual void showProperties()
		{
			throw new NotSupportedException();
		}

		public abstract String ImageKey { get; }

		public virtual String LargeImageKey
		{
			get { return ImageKey; }
		}

		public virtual String ExpandedImageKey
		{
			get { return ImageKey; }
		}

		public virtual IEnumerable<string> ImageKeys
		{
			get { return ImageKey.ToEnumerable(); }
		}

		public virtual IEnumerable<string> LargeImageKeys
		{
			get { return LargeImageKey.ToEnumerable(); }
		}

		public virtual bool UsesMultipleImages
		{
			get { return false; }
		}

		public virtual String Path
		{
			get { return ""; }
		}

		public abstract bool SetNameAllowed { get; }

		public abstract string DisplayName { get; set; }

		/// <summary>
		/// The new directory gets a fresh GUID as its ID and a name chosen by NextName from the
		/// names of directories already at this level; the ID is returned so callers can find it
		/// again.
		/// </summary>
		public String AddDirectory()
		{
			var id = Guid.NewGuid().ToString();
			var node = new DirectoryNode(id);
			lock (nodes)
			{
				var existentNames = nodes.OfType<DirectoryNode>().Select(n => n.DisplayName);
				node.DisplayName = existentNames.NextName(DirectoryNode.DEFAULT_DISPLAYNAME);
			}
			AddSubNode(node);
			return id;
		}

		public virtual void addItem()
		{ }

		public virtual void nodeDoubleClick()
		{
			if (PropertiesMode == EPropertiesMode.OWN_PROPERTIES) showProperties();
		}

		public virtual bool CanDrop(params IProjectExplorerNode[] nodes)
		{
			return false;
		}

		public virtual void DropNode(params IProjectExplorerNode[] nodes)
		{ }

		public abstract void saveToManagedTree(ManagedTreeItem item);

		public abstract void loadFromManagedTree(ManagedTreeItem item, Dictionary<string, int> sorting);

		/// <summary>
		/// ID-only equality is what makes Contains, Remove and Except match nodes by ID rather than
		/// by reference.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is IProjectExplorerItem)
			{
				return ID.Equals(((IProjectExplorerItem) obj).ID);
			}
			return false;
		}

		public override int GetHashCode()
		{
			return ID.GetHashCode();
		}

		public abstract IProjectExplorerItem Parent { get; }
		public abstract IProjectExplorerBranch ParentBranch { get; }

		public virtual ReadOnlyCollection<ActionItemMetadata> MenuItems
		{
			get { return new List<ActionItemMetadata>().AsReadOnly(); }
		}

		public virtual void MenuItemClicked(object sender, ActionItemMetadata meta, EMouseButtons buttons, Boolean down)
		{
		}

		protected bool CanDrop<T>(IProjectExplorerNode[] nodes) where T : IProjectExplorerNode
		{
			// An empty array is always droppable; directories are also allowed when the branch
			// permits them, but T itself must not be DirectoryNode.
			if (nodes.Empty()) return true;
			var type = typeof(T);
			if (ReflectionTools.isClassOrSubclass<DirectoryNode>(type)) throw new ArgumentException("DirectoryNode as Type Parameter not allowed.", "T");
			var types = ParentBranch.CanAddDir ? new[] {typeof (DirectoryNode), type} : new[] {type};
			return CanDrop(types, nodes);
		}

		protected bool CanDrop(IEnumerable<Type> allowedTypes, IProjectExplorerNode[] nodes)
		{
			if (nodes.Empty()) return true;
			if (allowedTypes == null) throw new ArgumentNullException("allowedTypes");
			var canDrop = true;
			for (var i = 0; i < nodes.Length && canDrop; i++)
			{
				var node = nodes[i];
				// A node is accepted only when its whole subtree is of allowed types and it is not
				// this item; the loop stops at the first rejection.
				if (node.SubNodes.Count > 0) canDrop &= CanDrop(allowedTypes, node.SubNodes.ToArray());
				var nt = node.GetType();
				canDrop &= allowedTypes.Any(t => nt.inherritsType(t));
				canDrop &= !ReferenceEquals(node, this);
			}
			return canDrop;
		}
	}
}
