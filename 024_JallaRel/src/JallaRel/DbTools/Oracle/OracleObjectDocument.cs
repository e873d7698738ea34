/*
 * Document for an Oracle database object that adjusts its views and navigation bar to the object
 * kind, names body objects distinctly, decides reloads from the object's modification time, and
 * compiles source objects. Initialize runs the base setup between its own type checks. OnReload
 * records the timestamp that IsNeedReload later compares. Compile saves pending edits before
 * compiling and finally tells the connection hierarchy that the object changed.
 */
namespace JallaRel.DbTools.Oracle {
    using JallaRel.DbTools;
    using JallaRel.DbTools.DbObjects;
    using JallaRel.DbTools.DbObjects.Oracle;
    using System;
    using JallaRel.DbTools.Utils;
    using System.Windows.Forms;

    internal class OracleObjectDocument : DbObjectDocument {
        private DateTime modified;

        public OracleObjectDocument(IHierarchy hierarchy, INode item, string initialView) : 
                base(OracleProviderModule.Instance, hierarchy, item, initialView) {
            sqlFormatter = new SqlFormatter(new OracleSyntaxParser());
        }

        public override void Initialize(IHierarchy dbObjectHierarchy, IDbObject dbObject) {
            // Clusters get no data view; the flag is set before base.Initialize so it is already
            // in place when the base runs.
            if (dbObject is OracleCluster) {
                allowDataViewForTable = false;
            }
            base.Initialize(dbObjectHierarchy, dbObject);
            // Source objects give their text view the command bar context registered as the code
            // context.
            if (dbObject is DbSourceObject) {
                (views[ConfigRes.Text] as DocumentView).CommandBarContext = ServiceManager.Commands.Contexts[ConfigRes.CodeContext];
            }
            // Packages, package bodies, object types and type bodies show the text editor's
            // navigation bar.
            if (DbObject is OraclePackage || DbObject is OraclePackageBody || 
                DbObject is OracleObjectType || (DbObject is OracleTypeBody && textEditor != null)) {
                textEditor.ShowNavigationBar = true;
            }
        }
        
        public override bool Debuggable {
            get {
                IDbObject o = DbObject;
                if (o == null)
                    return false;

                // Debugging is offered for any source object and for triggers, and never when
                // there is no object.
                return o is DbSourceObject || o is OracleTrigger;
            }
        }

        public override bool CanLaunchDebug {
            get {
                IDbObject o = DbObject;
                // Launching a debug session needs a procedure whose status is exactly "VALID",
                // plus whatever the base requires.
                return o is OracleProcedure &&
                    ((o as OracleProcedure).Status.Equals("VALID") && base.CanLaunchDebug);
            }
        }

        protected override void UpdateDocumentProperties(DbObject dbObject) {
            base.UpdateDocumentProperties(dbObject);
            // Type bodies and package bodies are named with the BodyText format wrapped around the
            // object's full name.
            if (dbObject.ObjectType == "Type Body" || dbObject.ObjectType == "Package Body") {
                this.Name = string.Format(OracleSR.BodyText, dbObject.FullName);
            }
        }

        protected override void OnReload() {
            // Remembers the object's modification time so IsNeedReload can compare against it.
            modified = (DbObject as IOracleObject).Modified;
        }

        protected override bool IsNeedReload() {
            if (DbObject is OracleDbLink) {
                return base.IsNeedReload();
            }
            // A reload needs both a changed modification time and the base's agreement, so an
            // unchanged time blocks the reload even when the base would reload. Database links
            // skip the timestamp check.
            return (DbObject as IOracleObject).Modified != modified && base.IsNeedReload();
        }

        public override void Compile(bool debug, bool showMessage) {
            DbObject dbObject = (DbObject)DbObject;
            bool showCompleted = true;
            string typeName = null;
            
            DbSourceObject sourceObj = dbObject as DbSourceObject;
            if (sourceObj != null) {
                typeName = sourceObj.TypeName;
            } else if (dbObject is OracleTrigger) {
                typeName = "Trigger";
            }

            if (typeName == null) {
                // Only source objects and triggers get a type name, so any other object cannot be
                // compiled.
                throw new ArgumentException();
            }

            // Unsaved edits are saved first, and any error-list entry for this document's moniker
            // after the save suppresses the final compile.
            if (Modified) {
                ServiceManager.Documents.SaveDocument(this, false, null);
                int i;
                for (i = 0; i < ServiceManager.ErrorList.Count; ++i) {
                    if (ServiceManager.ErrorList[i].Moniker == Moniker) {
                        showCompleted = false;
                    }
                }
                
                DbSourceObject body = null;
                if (dbObject is OraclePackage) {
                    body = ((OraclePackage)dbObject).Body;
                } else if (dbObject is OracleObjectType) {
                    body = ((OracleObjectType)dbObject).Body;
                }

                // For a package or object type, the body is recompiled without debug information.
                // Other objects get a compile message box instead when not debugging, and they
                // then skip the final compile.
                if (body != null) {
                    OracleSourceObjectNode.Compile((IOracleObject)body, body.TypeName, false);
                } else if (!debug) {
                    showCompleted = false; 
                    ServiceManager.Messages.ShowMessage(null, 
                        DbSourceObjectNode.GetCompileMessageBoxText(dbObject, debug, false, false));
                }
            }

            // Objects not yet created in the database are not compiled.
            if (showCompleted && !dbObject.IsNotCreated) {
                OracleSourceObjectNode.Compile((IOracleObject)dbObject, typeName, debug);
            }            

            ((DataConnectionHierarchy)DbObject.ConnectionSupport.Hierarchy).ModifyObject(DbObject);
        }
    }
}
