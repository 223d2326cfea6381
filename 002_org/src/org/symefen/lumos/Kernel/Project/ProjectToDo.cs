using System;

namespace org.symefen.lumos.Kernel.Project
{
	/// <summary>
	/// An open task stored with the project, e.g. a step left to the user after a migration.
	/// </summary>
	[Serializable]
	public class ProjectToDo
	{
		public const string MIGRATION_CATEGORY = "Migration";

		public string Category { get; set; }

		public string Name { get; set; }

		public string Text { get; set; }

		public int Priority { get; set; }

		public bool Done { get; set; }
	}
}
