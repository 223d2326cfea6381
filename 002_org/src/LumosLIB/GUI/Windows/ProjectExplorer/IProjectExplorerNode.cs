using System;

namespace LumosLIB.GUI.Windows.ProjectExplorer
{
	/// <summary>
	/// A node of the explorer tree; its parent is either another node or a branch.
	/// </summary>
	public interface IProjectExplorerNode : IProjectExplorerItem
	{
		int Index { get; set; }
		bool InTree { get; }
		IProjectExplorerNode ParentNode { get; set; }
		new IProjectExplorerBranch ParentBranch { get; set; }
		String ContentFQN { get; }
	}
}
