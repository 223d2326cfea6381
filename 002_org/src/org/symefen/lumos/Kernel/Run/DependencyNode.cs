using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace org.symefen.lumos.Kernel.Run
{
	/// <summary>
	/// The run manager's dependency tree: an item is placed below the nodes of all the types it
	/// depends on (as a child of the deepest of them), so a walk from the root reaches every item
	/// after what it depends on. Enumerates the items once each, parents first.
	/// </summary>
	public class DependencyNode<T> : IEnumerable<T>
	{
		private readonly List<DependencyNode<T>> children = new List<DependencyNode<T>>();

		public T Item { get; private set; }
		public DependencyNode<T> Parent { get; private set; }

		public DependencyNode(T root)
		{
			Item = root;
		}

		private IEnumerable<DependencyNode<T>> Nodes()
		{
			yield return this;
			foreach (DependencyNode<T> child in children)
				foreach (DependencyNode<T> node in child.Nodes())
					yield return node;
		}

		/// <summary>
		/// Adds the item once every type in dependencies stands in the tree; false while one is
		/// missing. The item goes below the dependency that the top-down walk reaches last (below
		/// the root when it has none), so every walk keeps it after, or bottom-up before, all of
		/// its dependencies.
		/// </summary>
		public bool insertAsChild(T item, HashSet<Type> dependencies)
		{
			List<DependencyNode<T>> all = Nodes().ToList();
			int last = 0;
			foreach (Type dependency in dependencies ?? new HashSet<Type>())
			{
				int index = all.FindIndex(n => dependency.IsInstanceOfType(n.Item));
				if (index < 0) return false;
				last = Math.Max(last, index);
			}
			DependencyNode<T> parent = all[last];
			parent.children.Add(new DependencyNode<T>(item) { Parent = parent });
			return true;
		}

		/// <summary>
		/// Runs the action on each item, parents before children; stops at the first false.
		/// </summary>
		public bool DoTopDownAction(Func<T, bool> action)
		{
			if (!action(Item)) return false;
			foreach (DependencyNode<T> child in children.ToList())
				if (!child.DoTopDownAction(action)) return false;
			return true;
		}

		/// <summary>
		/// Runs the action on each item, children before parents (the reverse of the top-down
		/// walk); stops at the first false.
		/// </summary>
		public bool DoButtomUpAction(Func<T, bool> action)
		{
			for (int i = children.Count - 1; i >= 0; i--)
				if (!children[i].DoButtomUpAction(action)) return false;
			return action(Item);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return Nodes().Select(n => n.Item).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
