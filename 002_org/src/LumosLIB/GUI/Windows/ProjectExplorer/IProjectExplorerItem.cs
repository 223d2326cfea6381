/*
 * Contract shared by explorer branches and nodes, so both can hold ordered child nodes and be
 * walked as one tree. The recursive methods work by ID on everything below an item, events report
 * changes to the children, and each item saves and loads its state through a ManagedTreeItem.
 */
using System;
using System.Collections.Generic;
using org.symefen.lumos.Kernel.Resource;

namespace LumosLIB.GUI.Windows.ProjectExplorer
{
	/// <summary>
	/// An item of the project explorer tree (a branch or a node) with its ordered child nodes.
	/// </summary>
	public interface IProjectExplorerItem
	{
		String ID { get; }
		String FullID { get; }
		string DisplayName { get; set; }

		IEnumerable<string> DetailHeadlines { get; }
		IEnumerable<string> GetDetailInfo(IProjectExplorerNode node);

		IList<IProjectExplorerNode> SubNodes { get; }
		bool AddRecursive(String parentID, IProjectExplorerNode node);
		bool RemoveRecursive(String nodeID);
		IProjectExplorerNode FindRecursive(String id);
		/// <summary>
		/// DirectoryNode passes this check on to its Parent, so the answer for a directory comes
		/// from the nearest item above it that is not a directory.
		/// </summary>
		bool CanDrop(params IProjectExplorerNode[] nodes);

		event ExplorerNodeEvent NodeAdded;
		event ExplorerNodeEvent NodeRemoved;
		event ExplorerNodeEvent NodeMoved;
		event ExplorerItemEvent NodesCleared;
		event ExplorerNodePropertyChangedEvent NodePropertyChanged;

		IProjectExplorerItem Parent { get; }
		IProjectExplorerBranch ParentBranch { get; }

		void saveToManagedTree(ManagedTreeItem item);
		void loadFromManagedTree(ManagedTreeItem item, Dictionary<string, int> sorting);
	}
}
