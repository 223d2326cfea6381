/*
 * Base for nodes that sit below a branch or another node in the project explorer tree. It adds a
 * link to a parent node or a branch, with the branch reached through the parent chain, and builds
 * FullID from that chain. Image keys come from selectors or from native keys that get "_16" and
 * "_32" suffixes. The add, remove and clear overrides set or clear parent links around the base
 * list bookkeeping. Saving writes IDs and indexes recursively, and loading rebuilds directories,
 * moves known nodes here and collects the saved indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lumos.GUI.GuiActions;
using LumosLIB.GUI.Windows.ProjectExplorer;
using LumosLIB.Kernel.Log;
using LumosLIB.Tools;
using LumosLIB.Tools.I18n;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.Resource;

namespace LumosLIB.GUI.Windows.ProjectExplorer
{
	public abstract class AbstractExplorerNode : AbstractExplorerItem, IProjectExplorerNode
	{
		private static readonly ILumosLog log = LumosLogger.getInstance<AbstractExplorerNode>();

		private IProjectExplorerNode parentNode;
		private IProjectExplorerBranch parentBranch;
		
		private readonly string _imageKeyNative;
		private readonly string[] _imageKeysNative;
		private readonly Func<string> _imageKeySelector;
		private readonly Func<string> _largeImageKeySelector;

		public abstract String ContentFQN { get; }

		private AbstractExplorerNode()
		{
			// A node holds int.MaxValue until a parent writes its real position.
			Index = int.MaxValue;
		}

		protected AbstractExplorerNode(Func<string> imageKeySelector, Func<string> largeImageKeySelector)
			: this()
		{
			_imageKeySelector = imageKeySelector;
			// Without a large-image selector, the small one is used for both sizes.
			_largeImageKeySelector = largeImageKeySelector ?? imageKeySelector;
		}

		protected AbstractExplorerNode(string imageKeyNative, params string[] imageKeysNative)
			: this()
		{
			// The main key goes before the extra keys and null or empty keys are dropped.
			// ("folder") gives single-key mode; ("folder","a") gives multiple-image mode and
			// leaves _imageKeyNative null.
			var k = LumosTools.NotNullOrEmpty(imageKeysNative.NullToEmpty().Prepend(imageKeyNative)).ToArray();
			if (k.Length > 1) _imageKeysNative = k;
			else if (k.Length == 1) _imageKeyNative = k[0];
			else
			{
				log.Info("Only null or empty Image Keys Provided: {0}", GetType().Name);
			}
		}

		public sealed override string ImageKey
		{
			get
			{
				// Resolution order: multiple-image key, then selector, then native key plus
				// suffix; for example "folder" becomes "folder_16", and the result is null when
				// none applies.
				if (UsesMultipleImages)
				{
					var ik = UsedImageKeyNative;
					return ik != null ? ik + "_16" : ImageKeys.First();
				}
				if (_imageKeySelector != null)
				{
					var im = _imageKeySelector();
					if (im != null) return im;
				}
				return _imageKeyNative != null ? _imageKeyNative + "_16" : null;
			}
		}

		public sealed override string LargeImageKey
		{
			get
			{
				if (UsesMultipleImages)
				{
					var ik = UsedImageKeyNative;
					return ik != null ? ik + "_32" : LargeImageKeys.First();
				}
				if (_largeImageKeySelector != null)
				{
					var im = _largeImageKeySelector();
					if (im != null) return im;
				}
				return _imageKeyNative != null ? _imageKeyNative + "_32" : null;
			}
		}

		protected virtual string UsedImageKeyNative
		{
			get { return null; }
		}

		public override bool UsesMultipleImages
		{
			get { return _imageKeysNative.NotEmpty(); }
		}

		public sealed override IEnumerable<string> ImageKeys
		{
			get { return _imageKeysNative.NullToEmpty().Select(c => c + "_16"); }
		}

		public sealed override IEnumerable<string> LargeImageKeys
		{
			get { return _imageKeysNative.NullToEmpty().Select(c => c + "_32"); }
		}

		protected override IEnumerable<string> DetailHeadlinesInternal
		{
			// Skips the branch's "Name" header, because DetailHeadlines adds it again.
			get { return ParentBranch.DetailHeadlines.Skip(1); }
		}

		protected override IEnumerable<string> GetDetailInfoInternal(IProjectExplorerNode node)
		{
			return ParentBranch.GetDetailInfo(node);
		}

		public sealed override String FullID
		{
			get
			{
				// Built from the parent chain, for example a parent FullID "p" and ID "c" give
				// "p#c"; a detached node returns just its ID.
				if (InTree) return Parent.FullID + "#" + ID;
				return ID;
			}
		}

		public int Index { get; set; }

		public virtual EDeleteMode DeleteMode
		{
			get { return EDeleteMode.ASK; }
		}

		public virtual ENodeOptions NodeOptions
		{
			get { return ENodeOptions.MOVE; }
		}

		public virtual bool move(int pos)
		{
			return true;
		}

		public virtual void copy()
		{
			throw new InvalidOperationException("Copy not allowed in AbstractExplorerNode!");
		}

		public bool InTree
		{
			get { return parentBranch != null || parentNode != null; }
		}

		public sealed override IProjectExplorerItem Parent
		{
			get { if (ParentNode != null) return ParentNode; return ParentBranch; }
		}

		public sealed override IProjectExplorerBranch ParentBranch
		{
			get { return ((IProjectExplorerNode)this).ParentBranch; }
		}

		IProjectExplorerBranch IProjectExplorerNode.ParentBranch
		{
			get
			{
				// Walks up through parent nodes to the branch and throws when the node is
				// detached, so callers must check InTree first.
				if (ParentNode != null) return ParentNode.ParentBranch;
				if (parentBranch != null) return parentBranch;
				throw new ArgumentNullException("I don't know how you got this ExplorerNode, but it is not located in a IProjectExplorerBranch or IProjectExplorerNode!");
			}
			set
			{
				// OnInTreeChanged runs only when attachment actually flips.
				var oldInTree = InTree;
				parentBranch = value;
				if (oldInTree != InTree) OnInTreeChanged();
			}
		}

		public IProjectExplorerNode ParentNode
		{
			get
			{
				return parentNode;
			}
			set
			{
				var oldInTree = InTree;
				parentNode = value;
				if (oldInTree != InTree) OnInTreeChanged();
			}
		}

		public virtual bool deleteItem()
		{
			throw new NotSupportedException();
		}

		public override void DropNode(params IProjectExplorerNode[] nodes)
		{
			// Each node is removed from its branch's tree and then added under this node's ID
			// through this node's branch.
			if (!CanDrop(nodes)) return;
			foreach (var node in nodes)
			{
				node.ParentBranch.RemoveRecursive(node.ID);
				ParentBranch.AddRecursive(ID, node);
			}
		}

		protected sealed override bool AddSubNode(int index, IProjectExplorerNode node)
		{
			// Only detached nodes may be added. ParentNode is set and the branch link cleared so
			// the branch resolves through this node; both links are reset if the base refuses, for
			// example on a duplicate or empty ID.
			if (node.InTree) throw new ArgumentException("This Node already exists in the Tree.", "node");
			node.ParentNode = this;
			node.ParentBranch = null;
			if (base.AddSubNode(index, node)) return true;
			node.ParentNode = null;
			node.ParentBranch = null;
			return false;
		}

		protected sealed override bool RemoveSubNode(IProjectExplorerNode node, bool dispose = true)
		{
			// Links are cleared only after a successful removal; the node may already be disposed
			// at that point.
			if (base.RemoveSubNode(node, dispose))
			{
				node.ParentNode = null;
				node.ParentBranch = null;
				return true;
			}
			return false;
		}

		protected override void ClearSubNodes()
		{
			// Children are detached before the base clears the list; they are not disposed.
			foreach (var child in SubNodes)
			{
				child.ParentBranch = null;
				child.ParentNode = null;
			}
			base.ClearSubNodes();
		}

		public override string ToString()
		{
			return "Node: " + DisplayName;
		}

		protected virtual void OnInTreeChanged()
		{ }

		public override void saveToManagedTree(ManagedTreeItem item)
		{
			// The ID and position come first, then each child is written recursively as a "Node"
			// child item.
			item.setValue("ID", ID);
			item.setValue("Index", Index);
			foreach (var node in SubNodes)
			{
				var child = new ManagedTreeItem("Node");
				node.saveToManagedTree(child);
				item.AddChild(child);
			}
		}

		public override void loadFromManagedTree(ManagedTreeItem item, Dictionary<string, int> sorting)
		{
			// The saved index is collected into sorting by ID instead of being applied here.
			if (item.hasValue<int>("Index")) sorting[ID] = item.getValue<int>("Index");
			foreach (var child in item.Children)
			{
				if (!child.hasValue<string>("ID")) throw ItemLoadException.UnableToLoad("ID", "Node");
				// Directories are recreated from their saved IDs. Any other ID is searched across
				// the whole branch; unknown IDs are skipped silently, and a child without an ID
				// throws.
				if (child.hasValue<string>("NodeType") && Equals(child.getValue<string>("NodeType"), "DirectoryNode"))
				{
					var node = new DirectoryNode(child.getValue<string>("ID"));
					AddSubNode(node);
					node.loadFromManagedTree(child, sorting);
				}
				else
				{
					var sn = ParentBranch.FindRecursive(child.getValue<string>("ID"));
					if (sn != null)
					{
						// A node parented elsewhere is moved here only when CanDrop allows it;
						// otherwise a warning is logged and it stays where it was.
						if (sn.Parent != null && !ReferenceEquals(sn.Parent, this))
						{
							if (!CanDrop(sn)) log.Warn("Strange try to move Node {0} from Parent {1} to Parent {2} that can't drop.", sn.DisplayName, sn.Parent.DisplayName, DisplayName);
							else
							{
								log.Debug("Moving Node {0} from Parent {1} to Parent {2}", sn.DisplayName, sn.Parent.DisplayName, DisplayName);
								sn.Parent.RemoveRecursive(sn.ID);
								AddRecursive(ID, sn);
							}
						}
						// The saved child record holds the found node's own Index and subtree.
						sn.loadFromManagedTree(child, sorting);
					}
				}
			}
		}
	}
}
