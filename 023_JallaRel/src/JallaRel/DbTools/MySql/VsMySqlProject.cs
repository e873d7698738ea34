/*
 * Builds the MySQL flavour of a Visual Studio database project, handing the base project its
 * service provider, factory and file and supplying a MySqlProjectHierarchy as its native project
 * hierarchy.
 */
namespace JallaRel.DbTools.MySql
{
    using JallaRel.DbTools.Projects;
    using JallaRel.DbTools.Projects.MySql;
    using JallaRel.DbTools.Vs;
    using System;

    public class VsMySqlProject : VsDatabaseProject
    {
        public VsMySqlProject(IServiceProvider sp, VsProjectFactory factory, string filename, bool load) : 
            base(sp, factory, filename, load)
        {
        }

        internal override ProjectHierarchy CreateNativeProject(IProjectFactory factory, string projectPath, bool isNew)
        {
            return new MySqlProjectHierarchy(factory, projectPath, false);
        }
    }
}
