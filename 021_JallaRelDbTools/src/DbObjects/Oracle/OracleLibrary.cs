/*
 * Represents an Oracle library with its creation time, modification time and status. It has no
 * reader or DDL logic of its own and exposes its dependencies and dependents as tree children
 * through a lazily created OracleDependency.
 */
namespace JallaRel.DbTools.DbObjects.Oracle
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using JallaRel.DbTools;
    using JallaRel.DbTools.Utils;

    public class OracleLibrary : DbObject, IOracleObject, IContainerObject
    {
        private DateTime created;
        private DateTime modified;
        private string status = "VALID";

        public OracleLibrary(string name, string owner, IDataConnectionSupport connectionSupport)
        : base(name, owner, connectionSupport)
        {
            this.ObjectType = "Library";
        }

        [ReadOnly(true)]
        public DateTime Created
        {
            get
            {
                return this.created;
            }

            set
            {
                this.created = value;
            }
        }

        [Browsable(true)]
        public DateTime Modified
        {
            get
            {
                return this.modified;
            }

            set
            {
                this.modified = value;
            }
        }

        [Browsable(false)]
        public long ObjectId
        {
            get
            {
                // A constant -1, which is also the id passed to OracleDependency.
                return -1;
            }
        }

        [Browsable(true)]
        public string Status
        {
            get
            {
                return this.status;
            }

            set
            {
                this.status = value;
            }
        }

        public override DbDependency DependencyObject
        {
            get
            {
                // Built once on first access from the current name, owner and type, and reused
                // after that.
                if (this.dependencyObject == null)
                {
                    this.dependencyObject = new OracleDependency(Name, Owner, ObjectType, this.ObjectId, this.ConnectionSupport, null);
                }

                return this.dependencyObject;
            }
        }

        /// <summary>
        /// Ignores every argument except the list and adds the dependency and dependent collections
        /// as the two children.
        /// </summary>
        public void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            list.Add(this.DependencyObject.Dependencies);
            list.Add(this.DependencyObject.Dependents);
        }

        /// <summary>
        /// Does nothing; the cached dependency object stays in place.
        /// </summary>
        public void ClearChildren()
        {
            return;
        }
    }
}
