/*
 * Builds project to-dos in the migration category from a name and text.
 */
namespace org.symefen.lumos.Kernel.Project
{
	public static class ProjectTodoFactory
	{
		public static ProjectToDo CreateMigrationTodo(string name, string text)
		{
			return new ProjectToDo
			{
				Category = ProjectToDo.MIGRATION_CATEGORY,
				Name = name,
				Text = text
			};
		}
	}
}
