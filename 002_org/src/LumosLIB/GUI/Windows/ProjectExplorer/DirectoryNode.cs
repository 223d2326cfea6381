using System;
using System.Collections.Generic;
using org.symefen.lumos.Kernel.Resource;

namespace LumosLIB.GUI.Windows.ProjectExplorer
{
	/// <summary>
	/// A user-made folder in the explorer tree. It is saved with NodeType "DirectoryNode" and its
	/// name, which AbstractExplorerNode.loadFromManagedTree uses to create it again.
	/// </summary>
	public class DirectoryNode : AbstractExplorerNode
	{
		public const string DEFAULT_DISPLAYNAME = "New Folder";

		private readonly string id;

		public DirectoryNode(string id) : base("folder")
		{
			this.id = id;
			DisplayName = DEFAULT_DISPLAYNAME;
		}

		public override String ID
		{
			get { return id; }
		}

		public override String ContentFQN
		{
			get { return GetType().FullName; }
		}

		public override bool SetNameAllowed
		{
			get { return true; }
		}

		public override string DisplayName { get; set; }

		/// <summary>
		/// A directory takes what the item it sits in would take.
		/// </summary>
		public override bool CanDrop(params IProjectExplorerNode[] nodes)
		{
			return InTree && Parent.CanDrop(nodes);
		}

		public override void saveToManagedTree(ManagedTreeItem item)
		{
			item.setValue("NodeType", "DirectoryNode");
			item.setValue("DisplayName", DisplayName);
			base.saveToManagedTree(item);
		}

		public override void loadFromManagedTree(ManagedTreeItem item, Dictionary<string, int> sorting)
		{
			if (item.hasValue<string>("DisplayName")) DisplayName = item.getValue<string>("DisplayName");
			base.loadFromManagedTree(item, sorting);
		}
	}
}
