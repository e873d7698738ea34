/*
 * Models an Oracle collection type, either a nested table or a varying array, as a DbObject. It is
 * filled from a metadata row, either at construction or lazily in DoDescribe, and turns its stored
 * element-type fields into CREATE and DROP TYPE text and a tree path. ObjectType and UpperBound
 * are kept in step: a zero bound means "Table Type", a nonzero bound means "Array Type", and
 * switching to "Array Type" with a zero bound raises the bound to 1. isDescribed stops DoDescribe
 * from querying again, and GetObjectState clears it when the server's last DDL time no longer
 * matches Modified. Dependencies and dependents are exposed as children through a cached
 * OracleDependency.
 */
namespace JallaRel.DbTools.DbObjects.Oracle
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using SchemaType = JallaRel.DbTools.SchemaType;
    using System.Text;
    using JallaRel.DbTools;
    using JallaRel.DbTools.Oracle;
    using JallaRel.DbTools.Utils;

    public class OracleCollectionType : DbObject, IOracleObject, IContainerObject
    {
        private long objectId = 0L;
        private string status = "VALID";
        private DateTime created;
        private DateTime modified;
        /// <summary>
        /// Zero stands for a nested table; a nonzero value is the varying array limit that
        /// GetDdlText writes in parentheses.
        /// </summary>
        private int upperBound = 0;
        /// <summary>
        /// Element type modifier, owner and name as read from columns 7 to 9 of the metadata row;
        /// GetDdlText combines them into the OF clause.
        /// </summary>
        private string elemTypeMod = null;
        private string elemTypeOwner = null;
        private string elemTypeName = null;
        private int length = 0;
        private int precision = 0;
        private int scale = 0;
        /// <summary>
        /// Set only after a successful DoDescribe; CopyTo carries it over and GetObjectState clears
        /// it.
        /// </summary>
        private bool isDescribed = false;

        /// <summary>
        /// A new instance starts as a nested table of CHAR, owned by the given schema, until a
        /// reader or the setters change it.
        /// </summary>
        public OracleCollectionType(string name, string schema, IDataConnectionSupport connectionSupport)
        : base(name, schema, connectionSupport)
        {
            this.Owner = schema;
            this.elemTypeName = "CHAR";
            this.ObjectType = "Table Type";
        }

        /// <summary>
        /// Passes empty name and schema, which InitializeFromReader then overwrites, so the row
        /// must follow that method's column layout.
        /// </summary>
        public OracleCollectionType(IDataReader reader, IDataConnectionSupport connectionSupport)
        : this("", "", connectionSupport)
        {
            this.InitializeFromReader(reader);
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

        [ReadOnly(true)]
        public string ElemTypeMod
        {
            get
            {
                return this.elemTypeMod;
            }

            set
            {
                this.elemTypeMod = value;
            }
        }

        [ReadOnly(true)]
        public string ElemTypeName
        {
            get
            {
                return this.elemTypeName;
            }

            set
            {
                this.elemTypeName = value;
            }
        }

        [ReadOnly(true)]
        public string ElemTypeOwner
        {
            get
            {
                return this.elemTypeOwner;
            }

            set
            {
                this.elemTypeOwner = value;
            }
        }

        [ReadOnly(true)]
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

        [ReadOnly(true)]
        public int Length
        {
            get
            {
                return this.length;
            }

            set
            {
                this.length = value;
            }
        }

        [Browsable(false)]
        public long ObjectId
        {
            get
            {
                return this.objectId;
            }
        }

        [ReadOnly(true)]
        public int Precision
        {
            get
            {
                return this.precision;
            }

            set
            {
                this.precision = value;
            }
        }

        [ReadOnly(true)]
        public int Scale
        {
            get
            {
                return this.scale;
            }

            set
            {
                this.scale = value;
            }
        }

        [ReadOnly(true)]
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

        [ReadOnly(true)]
        public int UpperBound
        {
            get
            {
                return this.upperBound;
            }

            // Setting the field first and then ObjectType keeps both consistent: 10 gives "Array
            // Type", and 0 gives "Table Type".
            set
            {
                this.upperBound = value;
                // The ObjectType setter below only changes upperBound when the bound is zero and
                // the type is an array, which cannot happen on this path.
                if (this.upperBound == 0)
                {
                    this.ObjectType = "Table Type";
                }
                else
                {
                    this.ObjectType = "Array Type";
                }
            }
        }

        [Browsable(false)]
        public override string ObjectType
        {
            get
            {
                return base.ObjectType;
            }
            // Marking the object as an array while the bound is still zero raises it to 1, so
            // generated DDL reads VARYING ARRAY(1) rather than (0).
            set
            {
                base.ObjectType = value;
                if (this.ObjectType.Equals("Array Type") && this.upperBound == 0)
                {
                    this.upperBound = 1;
                }
            }
        }

        public override DbDependency DependencyObject
        {
            get
            {
                // Built on first access and then reused; it is keyed by name, owner, type and
                // ObjectId as they stand at that moment.
                if (this.dependencyObject == null)
                {
                    this.dependencyObject = new OracleDependency(Name, Owner, ObjectType, this.ObjectId, this.ConnectionSupport, null);
                }

                return this.dependencyObject;
            }
        }

        public override string GetPath(SchemaType schemaType)
        {
            string name;
            if (schemaType == SchemaType.CustomUser)
            {
                name = this.Owner + "." + this.Name;
            }
            else
            {
                name = this.Name;
            }

            string info = this.ObjectType.Equals("Table Type") ? GlossaryRes.TableTypes : GlossaryRes.ArrayTypes;

            return string.Format("{1}{0}{2}{0}{3}{0}{4}", '\u0001', this.Owner, GlossaryRes.UserTypes, info, name);
        }

        /// <summary>
        /// Creates a fresh instance with the same name, owner and connection, then copies the
        /// remaining state through CopyTo.
        /// </summary>
        public override object Clone()
        {
            OracleCollectionType vType = new OracleCollectionType(Name, Owner, this.ConnectionSupport);
            CopyTo(vType);
            return vType;
        }

        /// <summary>
        /// objectId, upperBound and isDescribed are assigned to the fields directly, so the
        /// UpperBound setter does not re-derive ObjectType during the copy.
        /// </summary>
        public override void CopyTo(DbObject o)
        {
            base.CopyTo(o);
            OracleCollectionType vType = (OracleCollectionType)o;
            vType.objectId = this.objectId;
            vType.Status = this.status;
            vType.upperBound = this.upperBound;
            vType.ElemTypeMod = this.elemTypeMod;
            vType.ElemTypeOwner = this.elemTypeOwner;
            vType.ElemTypeName = this.elemTypeName;
            vType.Length = this.length;
            vType.Precision = this.precision;
            vType.Scale = this.scale;
            vType.isDescribed = this.isDescribed;
            vType.Modified = this.Modified;
        }

        /// <summary>
        /// Equality is base equality plus the same last-modified time and status, so a changed DDL
        /// time makes two otherwise equal objects differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj)
               && this.modified.Equals(((OracleCollectionType)obj).modified)
               && ((OracleCollectionType)obj).Status == this.Status;
        }

        /// <summary>
        /// Hashes only on the base fields; this stays consistent because Equals is never looser
        /// than the base comparison.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string GetDropText(IOptionGroup options)
        {
            string name;
            // With null options the name is always schema-qualified; otherwise the
            // "UseSchemaNamePrefix" option decides between FullName and the validated bare name.
            if (options == null || (bool)options.GetValue("UseSchemaNamePrefix"))
            {
                name = this.FullName;
            }
            else
            {
                name = OracleNameConverter.Instance.Validate(Name, ValidateOptions.None);
            }

            return "DROP TYPE " + name + ";";
        }

        /// <summary>
        /// Queries the collection type by owner, name and kind, unless it is already described and
        /// force is false. The kind string is derived from ObjectType so the query matches either
        /// TABLE or VARYING ARRAY.
        /// </summary>
        protected override void DoDescribe(bool force)
        {
            if (!force && this.isDescribed)
            {
                return;
            }
            ServiceManager.Wait.Start();
            IDataReader reader = null;
            try
            {
                string typeType;
                if (this.ObjectType == "Array Type")
                {
                    typeType = "VARYING ARRAY";
                }
                else
                {
                    typeType = "TABLE";
                }
                // Owner and name go through DoubleStringQuote before being formatted into the SQL
                // text.
                reader = QueryHelper.ExecuteReader(this.ConnectionSupport, string.Format(OracleMetaDataSql.CollectionTypeByName,
                    OracleNameConverter.Instance.DoubleStringQuote(this.Owner),
                    OracleNameConverter.Instance.DoubleStringQuote(this.Name), typeType));
                if (reader != null && reader.Read())
                {
                    this.InitializeFromReader(reader);
                }
                else
                {
                    // No row means the type no longer exists under this owner and kind, and the
                    // caller gets NotExistedException instead of stale data.
                    throw new NotExistedException(Name);
                }

                // The cache state is updated before isDescribed is set; neither happens if the
                // lookup throws.
                this.ConnectionSupport.DbObjectManager.SetObjectCacheState(this, CacheItemState.Lazyload);
                this.isDescribed = true;
            }
            finally
            {
                // The finally block closes the reader and stops the wait indicator both on success
                // and when NotExistedException is thrown.
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }

                ServiceManager.Wait.Stop();
            }
        }

        /// <summary>
        /// Compares the server's last_ddl_time with Modified. The result stays Invalid when no row
        /// is found; for each row returned, the last comparison decides between Fresh and Expired.
        /// </summary>
        public override DbObjectState GetObjectState()
        {
            IDataReader reader = null;
            DbObjectState objectState = DbObjectState.Invalid;
            try
            {
                reader = QueryHelper.ExecuteReader(this.ConnectionSupport, string.Format(
                    "SELECT o.object_name, o.last_ddl_time, o.status FROM sys.all_objects o \r\n" +
                    "WHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'",
                OracleNameConverter.Instance.DoubleStringQuote(this.Owner), "TYPE",
                OracleNameConverter.Instance.DoubleStringQuote(this.Name.ToLower())));

                while (reader.Read())
                {
                    objectState = ((DateTime)reader.GetValue(1)).Equals(this.Modified) ?
                        DbObjectState.Fresh : DbObjectState.Expired;
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                // Any result other than Fresh clears isDescribed, so the next DoDescribe call
                // queries again even without force.
                if (objectState != DbObjectState.Fresh)
                {
                    this.isDescribed = false;
                }
            }

            return objectState;
        }

        /// <summary>
        /// Expects columns 0 name, 1 object id, 2 status, 3 created, 4 modified, 5 collection kind,
        /// 6 upper bound, 7 to 9 element modifier, owner and name, 10 length, 11 precision, 12
        /// owner and 13 scale. The dates are cast straight to DateTime.
        /// </summary>
        public override void InitializeFromReader(IDataReader reader)
        {
            base.InitializeFromReader(reader);
            this.Name = reader.GetString(0);
            this.Owner = reader.GetString(12);
            this.objectId = reader.GetInt64(1); // OBJECT_ID
            this.Status = reader.GetString(2);

            object dateValue = reader.GetValue(3);
            this.Created = (DateTime)dateValue;

            dateValue = reader.GetValue(4);
            this.Modified = (DateTime)dateValue;

            string typeType = reader.GetString(5);
            // ObjectType is set before the bound. For a VARYING ARRAY, the setter may briefly
            // raise upperBound from 0 to 1, and the next line then replaces it with the value
            // read.
            this.ObjectType = typeType.Equals("VARYING ARRAY") ? "Array Type" : "Table Type";
            this.upperBound = reader.GetInt32(6);
            this.elemTypeMod = reader.GetString(7);
            this.elemTypeOwner = reader.GetString(8);
            this.elemTypeName = reader.GetString(9);
            // The dictionary's short TZ spellings are expanded to the full type names used in DDL.
            if (this.elemTypeName == "TIMESTAMP WITH TZ")
            {
                this.elemTypeName = "TIMESTAMP WITH TIME ZONE";
            }
            else if (this.elemTypeName == "TIMESTAMP WITH LOCAL TZ")
            {
                this.elemTypeName = "TIMESTAMP WITH LOCAL TIME ZONE"; //为了显示时与oracle完全一样
            }
            this.length = reader.GetInt32(10);
            this.precision = reader.GetInt32(11);
            this.scale = reader.GetInt32(13);
        }

        public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
        {
            return this.GetDdlText(options); // 类型对象不支持ALTER命令
        }

        /// <summary>
        /// Produces "CREATE [OR REPLACE] TYPE name AS", then a new line, an indent, and TABLE or
        /// VARYING ARRAY(n), followed by " OF " plus the element type and ";". With null options,
        /// OR REPLACE is added when the object already exists; otherwise a global DDL option
        /// decides.
        /// </summary>
        public override string GetDdlText(IOptionGroup options)
        {
            StringBuilder text = new StringBuilder(256);
            bool useCreateOrReplace = (options == null && !this.IsNotCreated) || (options != null && (bool)ServiceManager.Options.GetValue(
               ConfigRes.OptionGroupDdlGlobal, "UseCreateOrReplace"));
            text.Append("CREATE ");

            if (useCreateOrReplace)
            {
                text.Append("OR REPLACE ");
            }

            bool isSchemaQualified = (options == null || (bool)options.GetValue("UseSchemaNamePrefix"));
            string fullTypeName = isSchemaQualified ?
                this.FullName : OracleNameConverter.Instance.Validate(Name, ValidateOptions.None);

            text.AppendFormat("TYPE {0} AS{1}    {2}", fullTypeName, Environment.NewLine,
                this.ObjectType.Equals("Array Type") ? "VARYING ARRAY" : "TABLE");

            // Only arrays carry a bound. For example, a bound of 10 gives "VARYING ARRAY(10) OF
            // ...".
            if (!this.ObjectType.Equals("Table Type"))
            {
                text.Append("(" + this.UpperBound.ToString() + ")");
            }

            text.Append(" OF ");

            string elemTypeName = "";
            // For a schema-owned element type, the modifier is written first. The owner prefix is
            // added only when the element's owner differs from this type's owner, so a same-schema
            // element stays unqualified.
            if (this.ElemTypeOwner != null && this.ElemTypeOwner.Length > 0)
            {
                if(this.ElemTypeMod != "")
                {
                    elemTypeName += this.ElemTypeMod + " ";
                }
                if(this.Owner != ElemTypeOwner)
                {
                    elemTypeName += OracleNameConverter.Instance.Validate(ElemTypeOwner, ValidateOptions.None) + ".";
                }
            }
            else if (this.ElemTypeName == "XMLTYPE")
            {
                elemTypeName += ElemTypeMod + " ";
            }
            OracleColumnType typeInfo = new OracleColumnType();
            // Built-in names, or any element without an owner, are formatted like a column type
            // using Length, Precision and Scale. Other names are emitted as a validated user type
            // name.
            if (MiscUtils.IsEmpty(this.ElemTypeOwner) ||
                Array.IndexOf(typeInfo.GetNames(), this.ElemTypeName) != -1)
            {
                typeInfo.Name = ElemTypeName;
                elemTypeName += OracleColumn.GetColumnTypeString(typeInfo, Length, Precision, Scale);
            }
            else
            {
                elemTypeName += OracleNameConverter.Instance.Validate(ElemTypeName, ValidateOptions.None);
            }


            text.Append(elemTypeName);
            return text.Append(";").ToString();
        }

        #region IContainerObject Members

        /// <summary>
        /// Ignores the command, force, schema and async arguments, and adds the dependency and
        /// dependent collections as this node's two children.
        /// </summary>
        public void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            list.Add(this.DependencyObject.Dependencies);
            list.Add(this.DependencyObject.Dependents);
        }

        /// <summary>
        /// Does nothing, so the cached dependency object and its lists remain in place.
        /// </summary>
        public void ClearChildren()
        {
            return;
        }

        #endregion
    }
}
