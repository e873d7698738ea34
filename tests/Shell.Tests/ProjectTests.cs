using System;
using System.IO;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Projects.MySql;
using Xunit;

namespace Shell.Tests
{
    public class ProjectTests
    {
        /// <summary>
        /// A MySQL project made by the shell's project service (053) with the factory the MySQL module registers
        /// (behind its trial check), given a script, saved to its project file, closed and opened again from it.
        /// </summary>
        [Fact]
        public void MySqlProjectIsCreatedSavedAndReopened()
        {
            Shell.Start();
            IProjectService projects = ServiceManager.Projects;
            Guid provider = MySqlProviderModule.Instance.Guid;
            projects.RegisterProjectFactory(new MySqlProjectFactory(provider));
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string path = Path.Combine(folder, "Sales.mydev");
            string script = Path.Combine(folder, "tables.sql");
            Directory.CreateDirectory(folder);
            File.WriteAllText(script, "create table t (id int)");
            try
            {
                IProject project = projects.CreateProject(provider);
                projects.OpenProject(project);
                Assert.True(project.IsNew);
                project.AddFileItem(project.GetChild(null, 0), script, false, false);

                SaveOptions options = SaveOptions.ForceProjectSave;
                Assert.True(projects.SaveProject(project, ref options, ref path));
                Assert.False(project.IsNew);
                Assert.True(projects.RemoveProject(project));

                projects.OpenProject(path);
                IProject reopened = projects.CurrentProject;
                Assert.NotSame(project, reopened);
                Assert.Equal("Sales", reopened.Name);
                Assert.False(reopened.IsNew);
                Assert.NotNull(reopened.GetItemByMoniker(script, false));
                Assert.True(projects.RemoveProject(reopened));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
