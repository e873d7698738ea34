/*
 * Builds project tree items for MySQL projects: object type "User" becomes a MySqlUserItem, and
 * every other type goes to the base ProjectHierarchy's CreateObjectItem, so only user objects
 * differ here.
 */
using JallaRel.DbTools.Utils;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;


namespace JallaRel.DbTools.Projects.MySql
{
    class MySqlProjectHierarchy : ProjectHierarchy
    {
        public MySqlProjectHierarchy(IProjectFactory factory, string projectPath, bool isNew) :
            base(factory, projectPath, isNew)
        {
        }

        protected override ObjectItem CreateObjectItem(string objectType, string owner, string name)
        {
            if (objectType == "User")
                return new MySqlUserItem(objectType, owner, name);

            return base.CreateObjectItem(objectType, owner, name);
        }
    }

}
