/*
 * Adapts the generic project wizard to Oracle. It passes the Oracle provider's GUID, names its
 * option group and maps each Oracle object type to the project folder its files go into. It lists
 * schemas as the importable databases, and it moves the schema type back to Default when the
 * import targets the connection's own schema.
 */
namespace JallaRel.DbTools.Wizards.ProjectWizard {
    using System;
    using System.Collections;
    using System.Data;
    using JallaRel.DbTools;
    using JallaRel.DbTools.DbObjects;
    using JallaRel.DbTools.DbObjects.Oracle;
    using JallaRel.DbTools.Oracle;
    using JallaRel.DbTools.Projects;
    internal class OracleProjectWizard : ProjectWizard {

        public OracleProjectWizard()
            : base(typeof(OracleProviderModule).GUID)
        {
            optionGroupName = "OracleProjectWizard";
        }

        protected override void InitObjectTypes()
        {
            // ObjectNames builds a fresh Hashtable on every get, so the edits below change only
            // this wizard's map.
            objectDirectories = ObjectNames;
            // Body types share the folder of their specification; Type Body is set after Object
            // Type so it copies the nested user-types path rather than the plain object-types
            // name.
            objectDirectories["Package Body"] = objectDirectories["Package"];
            // User-defined types go one level deeper under the user-types folder, joined with a
            // backslash, so Generate creates the nested directory on disk when folders on disk are
            // requested.
            objectDirectories["Array Type"] = GlossaryRes.UserTypes + "\\" + GlossaryRes.ArrayTypes;
            objectDirectories["Object Type"] = GlossaryRes.UserTypes + "\\" + GlossaryRes.ObjectTypes;
            objectDirectories["Type Body"] = objectDirectories["Object Type"];
            objectDirectories["Table Type"] = GlossaryRes.UserTypes + "\\" + GlossaryRes.TableTypes;
        }

        public static Hashtable ObjectNames
        {
            get {
                Hashtable objectNames = new Hashtable();
                objectNames["Table"] = GlossaryRes.Tables;
                // Object tables and XML tables are filed together with ordinary tables.
                objectNames["Object Table"] = objectNames["Table"];
                objectNames["Xml Table"] = objectNames["Table"];
                objectNames["View"] = GlossaryRes.Views;
                objectNames["Package"] = GlossaryRes.Packages;
                objectNames["Procedure"] = GlossaryRes.Procedures;
                objectNames["Function"] = GlossaryRes.Functions;
                objectNames["Trigger"] = GlossaryRes.Triggers;
                objectNames["Sequence"] = GlossaryRes.Sequences;
                objectNames["Materialized View"] = GlossaryRes.MaterializedViews;
                objectNames["Materialized View Log"] = GlossaryRes.MaterializedViewLogs;
                objectNames["Synonym"] = GlossaryRes.Synonyms;
                objectNames["Database Link"] = GlossaryRes.DbLinks;
                objectNames["Cluster"] = GlossaryRes.Clusters;
                objectNames["Package Body"] = GlossaryRes.PackageBodies;
                objectNames["Array Type"] = GlossaryRes.ArrayTypes;
                objectNames["Object Type"] = GlossaryRes.ObjectTypes;
                objectNames["Type Body"] = GlossaryRes.ObjectTypeBodies;
                objectNames["Table Type"] = GlossaryRes.TableTypes;
                return objectNames;
            }
        }

        /// <summary>
        /// With a connection, its support is cast to OracleDataConnectionSupport and its schema
        /// names are returned; with null, the base yields an empty array.
        /// </summary>
        public override string[] GetDatabases(IDataConnection connection)
        {
            if (connection != null) {
                return ((OracleDataConnectionSupport)connection.ConnectionSupport).
                    GetSchemaNames();
            } else {
                return base.GetDatabases(connection);
            }
        }

        /// <summary>
        /// The base turns MultipleObjectOwners into SingleObjectOwner; this override goes back to
        /// Default when the result is SingleObjectOwner and the import schema equals the
        /// connection's Database. For example Database A with ImportDatabase A gives Default, while
        /// ImportDatabase B keeps SingleObjectOwner.
        /// </summary>
        protected override SchemaType GetSchemaType()
        {
            SchemaType type = base.GetSchemaType();
            if (type == SchemaType.SingleObjectOwner &&
                importConnection.ConnectionSupport.Database == ImportDatabase) {

                type = SchemaType.Default;
            }
            return type;
        }
    }
}
