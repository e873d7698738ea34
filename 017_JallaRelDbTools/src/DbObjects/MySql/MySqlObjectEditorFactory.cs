/*
 * Maps object-type strings to the MySQL editors and editor forms. One lazily created instance is
 * reached through Instance, and the private constructor prevents any other. Unknown types are
 * handled differently per method: CreateEditor and CreateSecurityEditor return null,
 * CreateCollectionViewer returns null for every type, and CreateEditorForm throws
 * NotSupportedException.
 */
using System;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.DbTypes.MySql;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.DbObjects.MySql
{
    public class MySqlObjectEditorFactory : IDbObjectEditorFactory
    {
        private static MySqlObjectEditorFactory instance_; 
            
        public static MySqlObjectEditorFactory Instance
        {
            get
            {
                // The instance is created on the first read of Instance and reused afterwards.
                if (instance_ == null)
                    instance_ = new MySqlObjectEditorFactory();
                return instance_;
            }
        }

        private MySqlObjectEditorFactory()
        {
        }

        public IDbObjectEditor CreateEditor(string objectType)
        {
            // Matching is exact and case-sensitive; for example, "table" falls through to the null
            // return.
            switch (objectType)
            {
                case "Table":
                    return new MySqlTableEditor();
                case "View":
                    return new MySqlViewEditor();
                case "Trigger":
                    return new MySqlTriggerEditor();
                case "Udf":
                    return new MySqlUdfEditor();
                case "Procedure":
                // Procedures and functions share one editor, which reads IsFunction from the
                // loaded object to choose its messages.
                case "Function":
                    return new MySqlStoredProcedureEditor();
                case "Event":
                    return new MySqlEventEditor();
            }
            return null;
        }

        public IDbSecurityEditor CreateSecurityEditor(string objectType, ISecurityManager securityManager)
        {
 			// Only the "User" type gets a security editor, and it receives the caller's security
 			// manager.
 			if (objectType == "User")
                return new JallaRel.DbTools.Security.MySql.MySqlUserSecurityEditor(securityManager);
            return null;
        }

        public IDbObjectCollectionViewer CreateCollectionViewer(string objectType)
        {
            return null;
        }

        public IDbObjectEditorForm CreateEditorForm(string objectType, string ownerType)
        {
            switch (objectType)
            {
                case "Column":
                    return new MySqlColumnEditorForm();
                case "ForeignKey":
                    return new MySqlForeignKeyEditorForm();
                case "Index":
                    return new MySqlIndexEditorForm();
                case "UniqueKey":
                    return new MySqlUniqueKeyEditorForm();
                case "Database":
                    return new MySqlDatabaseEditorForm();
            }
            // Unlike CreateEditor, an unknown form type is an error, and the type name is
            // formatted into the message.
            throw new NotSupportedException(string.Format(ErrorsRes.ObjectEditorFactory_NotSupported, objectType));
        }
    }
}
