/*
 * Represents an Oracle tablespace, which has no owner schema and holds only a name and a status
 * string. It is read from a two-column row and compared with an original copy to produce an ALTER
 * TABLESPACE status statement.
 */
namespace JallaRel.DbTools.DbObjects.Oracle
{
    using System.Data;

    public class OracleTablespace : DbObject
    {
        /// <summary>
        /// The status values that the ALTER text is built from; only OFFLINE gets extra wording.
        /// </summary>
        public const string StatusOffline = "OFFLINE";
        public const string StatusOnline = "ONLINE";
        public const string StatusReadonly = "READ ONLY";
        public const string StatusReadwrite = "READ WRITE";
        private string _status;

        /// <summary>
        /// The schema passed to the base is always empty, because tablespaces are not owned by a
        /// user.
        /// </summary>
        public OracleTablespace(string name, IDataConnectionSupport connectionSupport)
        : base(name, "", connectionSupport)
        {
            this.ObjectType = "Tablespace";
        }

        public OracleTablespace(IDataReader reader, IDataConnectionSupport connectionSupport)
        : this("", connectionSupport)
        {
            this.InitializeFromReader(reader);
        }

        /// <summary>
        /// With no original, the current status is always emitted. With an original, text is
        /// produced only when the status changed, otherwise the result is an empty string. For
        /// example, a change from ONLINE to OFFLINE on USERS gives "ALTER TABLESPACE USERS OFFLINE
        /// NORMAL;".
        /// </summary>
        public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
        {
            OracleTablespace origObj = (OracleTablespace)originalObject;
            string statusText = string.Empty;

            if (origObj == null)
            {
                statusText = this._status;
            }
            else if (origObj.Status != this._status)
            {
                statusText = this._status;
            }

            if (statusText != string.Empty)
            {
                if (statusText == StatusOffline)
                {
                    statusText += " NORMAL";
                }
                // The name is inserted as stored, without validation or quoting.
                statusText = "ALTER TABLESPACE " + Name + " " + statusText + ";";
            }

            return statusText;
        }

        public string Status
        {
            get
            {
                return this._status;
            }

            set
            {
                this._status = value;
            }
        }

        /// <summary>
        /// Recreates the tablespace by name and connection, then copies the status through CopyTo.
        /// </summary>
        public override object Clone()
        {
            OracleTablespace vTablespace = new OracleTablespace(Name, this.ConnectionSupport);
            CopyTo(vTablespace);
            return vTablespace;
        }

        public override void CopyTo(DbObject o)
        {
            base.CopyTo(o);
            OracleTablespace vTablespace = (OracleTablespace)o;
            vTablespace._status = this._status;
        }

        /// <summary>
        /// Expects the name in column 0 and the status in column 1.
        /// </summary>
        public override void InitializeFromReader(IDataReader reader)
        {
            base.InitializeFromReader(reader);
            this.Name = reader.GetString(0);
            this.Status = reader.GetString(1);
        }
    }
}
