/*
 * Serializable record of a project's name, author, comment, last save time and a version and build
 * counter.
 */
using System;

namespace LumosLIB.Kernel.Project
{
    [Serializable]
    public sealed class ProjectMetadata
    {
        public string ProjectName;
        public string Author;
        public string Comment;
        public DateTime LastSaveDate = DateTime.Now;
        public int ProjectVersion = 1;
        public int ProjectBuild;

        private ProjectMetadata()
        {
        }


        public ProjectMetadata(string projectName, string author, string comment)
        {
            ProjectName = projectName;
            Author = author;
            Comment = comment;
        }

        /// <summary>
        /// Version 2 with build 7 gives "2.07"; builds of 100 or more keep all their digits.
        /// </summary>
        public string ProjectVersionString => ProjectVersion + "." + ProjectBuild.ToString().PadLeft(2, '0');

        public void updateToSave()
        {
            LastSaveDate = DateTime.Now;
            // Every save raises the build number, and incrementVersion does not reset it.
            ProjectBuild++;
        }


        public void incrementVersion()
        {
            ProjectVersion++;
        }
    }
}
