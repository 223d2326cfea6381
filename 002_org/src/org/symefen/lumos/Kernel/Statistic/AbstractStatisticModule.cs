/*
 * Base for statistic modules: it checks the name and provides empty initialize, load and save
 * steps for subclasses to override.
 */
using System;
using org.symefen.lumos.Kernel.Resource;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Statistic
{
	public abstract class AbstractStatisticModule : IStatisticModule
	{
		protected AbstractStatisticModule(string name)
		{
			// Names made only of whitespace are rejected, along with null and empty names.
			if (string.IsNullOrWhiteSpace(name))
				throw new ArgumentException("Name can't be null or empty");
			Name = name;
		}


		public virtual void initialize()
		{
		}

		public virtual void loadValues(ManagedTreeItem item)
		{
		}

		public virtual void saveValues(ManagedTreeItem item)
		{
		}

		public string Name { get; }

		public abstract string ToDisplayString();
	}
}
