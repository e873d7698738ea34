/*
 * Models the schema objects a database browser shows: views with their columns, columns with type
 * and key details, jobs and routine parameters, plus a manager that caches object instances under
 * string ids. A DbView builds its DbColumnCollection on first use and hands it the abstract
 * CreateColumns as the delegate for filling it. Every column added to that collection is pointed
 * back at the collection's owner. Columns produce their own path, DDL, ALTER and DROP text from
 * type, length, precision and nullability. DbObjectManager guards all cache access with a lock on
 * itself and raises DbObjectRenamed after the lock is released.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Runtime.CompilerServices;
using JallaRel.DbTools.CommonRes;
using JallaRel.DbTools.Interfaces;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects
{
    /// <summary>
    /// Base for database views, and a container whose only children are its columns. The flags
    /// below record which parts of the description are loaded. ResetDescribe clears them, and the
    /// CopyTo methods carry them over to a clone.
    /// </summary>
    public abstract class DbView : DbObject, IDbView, IContainerObject
    {
        private string sql = "";
        private DbColumnCollection columns;
        protected bool readOnly;
        protected bool checkOption;
        /// <summary>
        /// Starts as "VALID" and changes only through the Status setter; DbView's own CopyToGeneral
        /// does not copy it.
        /// </summary>
        protected string status = "VALID";
        /// <summary>
        /// Cleared by ResetDescribe and copied by CopyToGeneral, so a copy reports the same loaded
        /// state as its source.
        /// </summary>
        protected bool generalFilled = false;
        protected int describing = 0;
        private string comment = null;
        protected bool columnCommentsFilled = false;

        public DbView(string viewName, string owner, IDataConnectionSupport connectionSupport)
            : base(viewName, owner, connectionSupport)
        {
            ObjectType = "View";
        }

        [Browsable(false)]
        public bool CheckOption
        {
            get { return checkOption; }
            set { checkOption = value; }
        }

        [Browsable(false)]
        public DbColumnCollection Columns
        {
            get
            {
                // The collection is created lazily, so any access to Columns, including from
                // IsNotCreated, CopyToColumns or ResetDescribe, creates it with this view as
                // owner.
                if (columns == null)
                {
                    columns = new DbColumnCollection(this, CreateColumns);
                }

                return columns;
            }
        }

        #region DbView Members
        [Browsable(false)]
        [ReadOnly(true)]
        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }
        #endregion

        [Browsable(false)]
        public override bool IsNotCreated
        {
            // Only the setter is overridden; the getter stays the base one. The flag is pushed
            // down to every column only when the value actually changes.
            set
            {
                if (IsNotCreated != value)
                {
                    base.IsNotCreated = value;
                    // Going through the Columns property, not the field, means the collection is
                    // created here if it did not exist yet.
                    foreach (DbColumn col in Columns)
                    {
                        col.IsNotCreated = value;
                    }
                    base.IsNotCreated = value;
                }
            }
        }

        #region IDbView Members
        [Browsable(false)]
        [ReadOnly(true)]
        public virtual string Sql
        {
            get { return sql; }
            set { sql = value; }
        }

        [ReadOnly(true)]
        public string Status
        {
            get { return status; }
            set { status = value; }
        }

        #endregion

        #region IDbTable Members

        IDbColumnCollection IDbTable.Columns
        {
            get { return Columns; }
        }
        #endregion

        [Browsable(false)]
        public virtual string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        #region General overrides
        public override string GetPath(SchemaType schemaType)
        {
            string name;
            if (schemaType == SchemaType.CurrentDB)
            {
                // For the current database the displayed name comes from the factory's name
                // converter, built from owner and name. Other schema types use the bare name.
                SchemaObjectNameConverter snConverter = ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter") as SchemaObjectNameConverter;
                name = snConverter.Build(this.Owner, this.Name);
            }
            else
            {
                name = this.Name;
            }
            return string.Format("{1}{0}{2}{0}{3}", '\u0001', this.Owner,
               GlossaryRes.Views, name);
        }
        #endregion

        public override void CopyTo(DbObject o)
        {
            // The base copy runs first. The general fields and then the columns are copied
            // afterwards, and subclasses can extend CopyToGeneral.
            base.CopyTo(o);

            CopyToGeneral(o);
            CopyToColumns(o);
        }

        protected virtual void CopyToGeneral(DbObject o)
        {
            DbView view = (DbView)o;

            view.readOnly = readOnly;
            view.checkOption = checkOption;
            view.sql = sql;
            view.ConnectionSupport = this.ConnectionSupport;
            view.generalFilled = generalFilled;
            view.comment = comment;
        }

        protected void CopyToColumns(DbObject o)
        {
            DbView view = (DbView)o;

            // The target list is cleared first, so copying onto a view that already has columns
            // replaces them rather than appending.
            view.Columns.Clear();
            DbColumn column;
            foreach (DbColumn col in Columns)
            {
                // Each column is cloned rather than shared. Adding the clone to the target's
                // collection triggers OnInsertComplete, which sets its OwnerObject to the target
                // view.
                column = (DbColumn)col.Clone();
                view.Columns.Add(column);
            }
            // The loaded flags are copied after the adds, so the target ends with the same Filled
            // and comment state as the source.
            view.Columns.Filled = Columns.Filled;
            view.columnCommentsFilled = columnCommentsFilled;
        }

        public virtual bool IsEqual(DbView view)
        {
            bool result = false;

            // Compares name, read-only flag, check option, SQL text and column count. Status,
            // comment and the columns' own properties are not compared.
            result = view.Name == Name &&
               view.ReadOnly == ReadOnly &&
               view.CheckOption == CheckOption &&
               view.Sql == Sql &&
               view.Columns.Count == Columns.Count;

            if (result)
            {
                // Columns are compared position by position, by name, case-sensitively: the same
                // columns in a different order make the views unequal.
                for (int i = 0; i < Columns.Count; i++)
                {
                    if (Columns[i].Name != view.Columns[i].Name)
                    {
                        return false;
                    }
                }
            }

            return result;
        }

        public void ClearColumns()
        {
            // Unlike the Columns property, this does not create the collection when none exists
            // yet. The comment flag is reset in either case.
            if (columns != null)
            {
                columns.Clear();
            }
            columnCommentsFilled = false;
        }

        /// <summary>
        /// Supplied to DbColumnCollection as its create delegate; subclasses fill list with the
        /// columns for the given command and schema type.
        /// </summary>
        protected abstract void CreateColumns(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation);

        #region IDbTable Members

        /// <summary>
        /// Marks general data, columns and comments as not loaded. Reaching Columns.Filled here
        /// creates the collection if it was never touched.
        /// </summary>
        public virtual void ResetDescribe()
		{
			generalFilled = false;
			Columns.Filled = false;
            comment = null;
            columnCommentsFilled = false;
		}
        #endregion

        protected override void CreateSchemaObjects(string groupName, IDataReader reader,
            IList list, IAsyncOperation asyncOperation, bool isReaderComplex, bool refreshObjectCollection)
        {
            // The "Comment" result group is handled by the subclass's InternalCreateComments;
            // every other group goes to the base handling.
            switch (groupName)
            {
                case "Comment":
                    InternalCreateComments(reader, list, asyncOperation);
                    break;
                default:
                    base.CreateSchemaObjects(groupName, reader, list, asyncOperation, isReaderComplex, refreshObjectCollection);
                    break;
            }
        }

        protected abstract void InternalCreateComments(IDataReader reader, IList list, IAsyncOperation asyncOperation);

        #region IDbObject Members

        /// <summary>
        /// Children of a view are its columns only; the call is passed straight to the column
        /// collection with the same force and schema type.
        /// </summary>
        public virtual void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            Columns.CreateChildren(list, command, force, schemaType, asyncOperation);
        }

        /// <summary>
        /// Left empty, so clearing children of a view has no effect; ClearColumns is the method
        /// that empties the column list.
        /// </summary>
        public virtual void ClearChildren()
        {
        }
        #endregion
    }

    /// <summary>
    /// Column list for a table-like object. It records its owner so that every inserted column can
    /// be attached to it.
    /// </summary>
    public class DbColumnCollection : DbObjectCollection, IDbColumnCollection
    {
        private DbObject owner;

        /// <summary>
        /// DbObjectTypeName is set to "Column", and the glossary "Columns" text is passed as the
        /// collection's display name.
        /// </summary>
        public DbColumnCollection(DbObject owner, CreateObjectsDelegate createObjects) : base(GlossaryRes.Columns, createObjects)
        {
            this.owner = owner;
            DbObjectTypeName = "Column";
        }

        #region IDbColumnCollection Members

        public DbColumn this[int index]
        {
            get { return (DbColumn)List[index]; }
            set { List[index] = value; }
        }

        public DbColumn this[string columnName]
        {
            get
            {
                // The lookup is case-insensitive through ToLower on both sides and returns the
                // first match, or null when no name matches. columnName must not be null.
                string lowerName = columnName.ToLower();
                for (int i = 0; i < List.Count; i++)
                {
                    if (this[i].Name.ToLower() == lowerName)
                    {
                        return (DbColumn)List[i];
                    }
                }

                return null;
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            // After the base insert handling, the new item's OwnerObject is set to this
            // collection's owner. This is how cloned columns in DbView.CopyToColumns end up
            // attached to the target view. The value must be a DbColumn or the cast throws.
            base.OnInsertComplete(index, value);
            ((DbColumn)value).OwnerObject = owner;
        }
        #endregion

        #region IDbColumnCollection Members

        IDbColumn IDbColumnCollection.this[int index]
        {
            get
            {
                return this[index];
            }
        }

        IDbColumn IDbColumnCollection.this[string columnName]
        {
            get
            {
                return this[columnName];
            }
        }
        #endregion

        public DbObject Owner
        {
            get
            {
                return owner;
            }
        }
    }

    /// <summary>
    /// Base for columns. It holds type, default, nullability, key flags, size and comment, and
    /// generates DDL fragments from them. Subclasses supply the concrete DbColumnType class through
    /// GetDbColumnType.
    /// </summary>
    public abstract class DbColumn : DbObject, IDbColumn
    {
        private DbColumnType dataType;
        private string defaultValue = string.Empty;
        private bool nullable = true;
        private bool isUnique;
        private bool isPrimary;
        private int precision;
        private int scale;
        private int length;
        private string comment;
        /// <summary>
        /// Holds the name from before the first rename, or empty when the name is unchanged; see
        /// the Name setter.
        /// </summary>
        private string oldName = string.Empty;
        protected bool isVirtual;

        /// <summary>
        /// Called from the DbColumn constructor, before a subclass constructor body runs, so an
        /// override must not rely on fields set in that body.
        /// </summary>
        protected abstract Type GetDbColumnType();

        /// <summary>
        /// The DbColumn constructor
        /// </summary>
        public DbColumn(string columnName, DbObject ownerObject)
            : base(columnName, ownerObject.Name, ownerObject.ConnectionSupport)
        {
            OwnerObject = ownerObject;
            // Each column owns its own DbColumnType instance, created from the subclass's type and
            // linked back to this column.
            dataType = (DbColumnType)Activator.CreateInstance(GetDbColumnType());
            dataType.Column = this;
            ObjectType = "Column";
        }

        #region MySql specific
        [Browsable(false)]
        public bool IsVirtual
        {
            get { return isVirtual; }
            set { isVirtual = value; }
        }
        #endregion

        #region DbColumn Members

        /// <summary>
        /// The DataType propery determines the column data type
        /// </summary>
        [ReadOnly(true)]
        public DbColumnType DataType
        {
            get { return dataType; }
            set
            {
                // A null value or a type class other than GetDbColumnType's is rejected with
                // ArgumentException.
                if (value == null)
                {
                    throw new ArgumentException(ErrorsRes.DbColumn_CannotAssignNull);
                }

                if (GetDbColumnType() != value.GetType())
                {
                    throw new ArgumentException(ErrorsRes.DbColumn_InvalidDataType);
                }

                // Only the name is copied into this column's existing type instance. The instance
                // stays the one linked to this column, and the assigned object is not kept.
                dataType.Name = value.Name;
            }
        }
        /// <summary>
        /// The DefaultValue contais the default value for this column.
        /// </summary>
        [ReadOnly(true)]
        public string DefaultValue
        {
            get { return defaultValue; }
            set
            {
                // Null is stored as an empty string, so the getter never returns null.
                if (value == null)
                {
                    defaultValue = string.Empty;
                }
                else
                {
                    defaultValue = value;
                }
            }
        }
        /// <summary>
        /// The Nullable property specifies if the column may store null values.
        /// </summary>
        [ReadOnly(true)]
        public bool Nullable
        {
            get { return nullable; }
            set { nullable = value; }
        }
        /// <summary>
        /// The IsPrimary property specifies if a column participates in primary key of a table.
        /// </summary>
        [ReadOnly(true)]
        public virtual bool IsPrimary
        {
            get { return isPrimary; }
            set { isPrimary = value; }
        }

        /// <summary>
        /// The IsUnique property specifies if a column participates in any unique key of a table.
        /// </summary>
        [ReadOnly(true)]
        public virtual bool IsUnique
        {
            get { return isUnique; }
            set { isUnique = value; }
        }
        #endregion

        #region DbObject Members

        /// <summary>
        /// The owner reported for a column is the name of its owning object, not the schema value
        /// passed to the base constructor.
        /// </summary>
        public override string Owner
        {
            get
            {
                return OwnerObject.Name;
            }
        }

        /// <summary>
        /// The Precision property returns the column precision.
        /// </summary>
        [ReadOnly(true)]
        public int Precision
        {
            get { return precision; }
            set { precision = value; }
        }

        /// <summary>
        /// The Scale property returns the column scale.
        /// </summary>
        [ReadOnly(true)]
        public int Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        [ReadOnly(true)]
        public virtual int Length
        {
            get { return length; }
            set { length = value; }
        }

        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // Tracks the pre-rename name. With name "A" and oldName empty, setting "B" stores
                // "A" in oldName; then setting "C" leaves oldName "A"; setting "A" again clears
                // oldName because the name is back where it started.
                if (oldName == string.Empty)
                {
                    oldName = this.Name;
                }
                else if (oldName == value)
                {
                    oldName = string.Empty;
                }
                base.Name = value;
            }
        }

        # region IDbColumn Members

        [Browsable(false)]
        public string OldName
        {
            get { return oldName; }
            set { oldName = value; }
        }

        #endregion

        /// <summary>
        /// The Comment property stores the comment added by using the COMMENT COLUMN command.
        /// </summary>
        [Browsable(false)]
        public string Comment
        {
            // A null comment reads as an empty string.
            get
            {
                if (comment == null)
                    return string.Empty;
                return comment;
            }
            set { comment = value; }
        }

        public override string GetPath(SchemaType schemaType)
        {
            string name;
            // The ShowColumnDetails option, when options exist and it is true, replaces the name
            // with GetDetailedColumnInfo. In this class that is the type string alone.
            if (ServiceManager.Options != null && (bool)ServiceManager.Options.GetValue("ShowColumnDetails"))
            {
                name = GetDetailedColumnInfo(false);
            }
            else
            {
                name = Name;
            }
            return string.Format("{1}{0}{2}{0}{3}", '\u0001', OwnerObject.GetPath(schemaType),
               GlossaryRes.Columns, name);
        }
        #endregion

        #region ICloneable Members

        public override void CopyTo(DbObject o)
        {
            base.CopyTo(o);

            DbColumn column = (DbColumn)o;
            // Goes through the DataType setter, so the target must use the same column type class
            // or an ArgumentException is thrown. Only the type name is transferred.
            column.DataType = DataType;
            column.defaultValue = defaultValue;
            column.oldName = oldName;
            column.nullable = nullable;
            column.isUnique = isUnique;
            column.isPrimary = isPrimary;
            column.precision = precision;
            column.scale = scale;
            column.length = length;
            column.comment = comment;
        }
        #endregion
        #region IDbColumn Members
        string IDbColumn.DataType
        {
            get
            {
                // Relies on DbColumnType's explicit conversion to string for the interface's
                // string form of the type.
                return (string)dataType;
            }
        }
        #endregion

        public override bool Equals(object obj)
        {
            // Equal only when the base comparison holds and all column fields match in IsEquals.
            // The hash stays the base one.
            return base.Equals(obj) && IsEquals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// In this class dataTypeOnly is ignored and only the type with its size is returned.
        /// </summary>
        public virtual string GetDetailedColumnInfo(bool dataTypeOnly)
        {
            return GetTypeString(DataType, Length, Precision, Scale);
        }

        public override string GetDdlText(IOptionGroup options)
        {
            // Full DDL is the ALTER form with no original, so NOT NULL is written for a
            // non-nullable column and nothing for a nullable one.
            return GetAlterText(null, options);
        }

        public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
        {
            // Builds "name type[(size)] [DEFAULT x] [NULL|NOT NULL]". The name is passed through
            // the converter's Validate with scheme-name and string-value options.
            System.Text.StringBuilder ddlText = new System.Text.StringBuilder(256);
            SchemaObjectNameConverter snConverter = (SchemaObjectNameConverter)ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");

            ddlText.Append(snConverter.Validate(Name, ValidateOptions.SchemeName | ValidateOptions.StringValue));
            ddlText.Append(" ");
            ddlText.Append(GetTypeString(DataType, Length, Precision, Scale));
            // The default text is appended as is, so it must already be a valid SQL expression or
            // literal.
            if (DefaultValue != null && DefaultValue != "")
            {
                ddlText.Append(" DEFAULT " + DefaultValue);
            }
            // Without an original, only NOT NULL is written. With an original, NULL or NOT NULL is
            // written only when nullability differs from it; e.g. original nullable and this not
            // nullable adds " NOT NULL", and equal nullability adds nothing.
            if (originalObject == null)
            {
                if (!Nullable)
                {
                    ddlText.Append(" NOT NULL");
                }
            }
            else
            {
                if (Nullable != ((DbColumn)originalObject).Nullable)
                {
                    if (Nullable)
                    {
                        ddlText.Append(" NULL");
                    }
                    else
                    {
                        ddlText.Append(" NOT NULL");
                    }
                }
            }
            return ddlText.ToString();
        }

        public virtual void CreateLinkedObjects()
        {
            // The owner must be a DbTable, or the cast throws; view columns cannot use this. It
            // loads the table's constraints, then the column lists of each unique key and of the
            // primary key, without forcing a reload.
            DbTable table = (DbTable)this.OwnerObject;
            table.Constraints.CreateChildren(null, null, false, this.SchemaType, null);
            foreach (DbObject dbObject in table.Constraints)
            {
                DbUniqueKey uk = dbObject as DbUniqueKey;
                if (uk != null)
                {
                    uk.Columns.CreateChildren(null, null, false, this.SchemaType, null);
                }
            }
            if (table.PrimaryKey != null)
            {
                table.PrimaryKey.Columns.CreateChildren(null, null, false, this.SchemaType, null);
            }
        }

        /// <summary>
        /// True when a unique constraint or a unique index of the owning table contains this
        /// column's name. A non-table owner gives false. It does not load constraints itself;
        /// CreateLinkedObjects loads the lists it reads.
        /// </summary>
        public bool IsInUniqueKey(bool primaryKey)
        {
            bool result = false;
            // check unique key and unique index
            DbTable table = this.OwnerObject as DbTable;
            if (table != null)
            {
                foreach (DbObject dbObject in table.Constraints)
                {
                    if (dbObject is DbUniqueKey)
                    {
                        // With primaryKey false, keys whose IsPrimary is set are skipped, so only
                        // non-primary unique keys count; with true, every unique key counts.
                        if (primaryKey || !((DbUniqueKey)dbObject).IsPrimary)
                        {
                            if (((DbUniqueKey)dbObject).ContainsColumn(this.Name))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
                // Indexes are checked only when no constraint matched. A unique index counts
                // regardless of primaryKey.
                if (!result)
                {
                    foreach (DbIndex dbIndex in table.Indexes)
                    {
                        if (dbIndex.Unique && dbIndex.ContainsColumn(this.Name))
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        public override string GetDropText(IOptionGroup options)
        {
            SchemaObjectNameConverter snConverter = (SchemaObjectNameConverter)ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");

            string name;
            // Null options, or UseSchemaNamePrefix set, use the owner's full name. Otherwise the
            // validated bare owner name is used. E.g. "ALTER TABLE " + owner + " DROP COLUMN " +
            // column + ";".
            if (options == null || (bool)options.GetValue("UseSchemaNamePrefix"))
            {
                name = OwnerObject.FullName;
            }
            else
            {
                name = snConverter.Validate(OwnerObject.Name, ValidateOptions.SchemeName | ValidateOptions.StringValue);
            }
            return "ALTER TABLE " + name + " DROP COLUMN " + snConverter.Validate(Name, ValidateOptions.SchemeName | ValidateOptions.StringValue) + ";";
        }

        /// <summary>
        /// Compares every stored column field except oldName, so a renamed column and its unrenamed
        /// copy can still compare equal.
        /// </summary>
        protected virtual bool IsEquals(object obj)
        {
            DbColumn column = obj as DbColumn;
            return column.DataType == DataType &&
                column.defaultValue == defaultValue &&
                column.nullable == nullable &&
                column.isUnique == isUnique &&
                column.isPrimary == isPrimary &&
                column.precision == precision &&
                column.scale == scale &&
                column.length == length &&
            column.comment == comment;
        }

        /// <summary>
        /// Length wins over precision: Name(length) when length is above 0, else Name(precision) or
        /// Name(precision,scale) when scale is above 0. E.g. length 20 gives "VARCHAR(20)"; length
        /// 0, precision 10, scale 2 gives "NUMBER(10,2)"; with both 0 no size is written.
        /// </summary>
        protected virtual string GetTypeString(DbColumnType columnType, int length, int precision, int scale)
        {
            string result = columnType.Name;

            if (length > 0)
            {
                result += "(";
                result += length.ToString();
                result += ")";
            }
            else if (precision > 0)
            {
                result += "(";
                result += string.Format(precision.ToString());
                if (scale > 0)
                {
                    result += ",";
                    result += string.Format(scale.ToString());
                }
                result += ")";
            }
            return result;
        }
    }

    /// <summary>
    /// Scheduled job object whose only data beyond the base is its body text, which CopyTo carries
    /// over.
    /// </summary>
    public abstract class DbJob : DbObject
    {
        private string body = string.Empty;

        public DbJob(string name, string schema, IDataConnectionSupport connectionSupport)
            : base(name, schema, connectionSupport)
        {
            ObjectType = "Job";
        }

        #region Data members
        [Browsable(false)]
        public virtual string Body
        {
            get { return body; }
            set { body = value; }
        }
        #endregion

        public override void CopyTo(DbObject o)
        {
            base.CopyTo(o);

            DbJob job = (DbJob)o;
            job.body = body;
        }
    }

    /// <summary>
    /// Routine parameter with a data type name and a direction. Its Owner property is hidden from
    /// property grids.
    /// </summary>
    public class DbParameter : DbObject
    {
        private string dataType;
        private ParameterDirection direction = ParameterDirection.Input;

        #region Constructors and destructor
        public DbParameter(string name, IDataConnectionSupport connectionSupport)
            : base(name, "", connectionSupport)
        {
            ObjectType = "Parameter";
        }

        /// <summary>
        /// Builds the parameter from the current reader row. The reader must already be positioned
        /// on a row.
        /// </summary>
        public DbParameter(IDataReader reader, IDataConnectionSupport connectionSupport)
            : this("", connectionSupport)
        {
            InitializeFromReader(reader);
        }
        #endregion

        #region Data members
        [ReadOnly(true)]
        public string DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        [ReadOnly(true)]
        public ParameterDirection Direction
        {
            get { return direction; }
            set { direction = value; }
        }
        #endregion

        [Browsable(false)]
        public override string Owner
        {
            get
            {
                return base.Owner;
            }
        }

        public override bool Equals(object obj)
        {
            bool result = base.Equals(obj);

            if (result)
            {
                DbParameter param = obj as DbParameter;
                // Parameters equal in the base sense must also agree on type name and direction.
                result = DataType == param.DataType && Direction == param.Direction;
            }

            return result;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void InitializeFromReader(IDataReader reader)
        {
            base.InitializeFromReader(reader);
            // Reader columns are read by position: 0 is the name, 1 the type name, 2 the direction
            // text.
            Name = reader.GetString(0);
            dataType = reader.GetString(1);
            // Matching is exact and case-sensitive: "IN" gives Input, "OUT" gives Output, and any
            // other text, e.g. "INOUT" or "in", gives InputOutput.
            switch (reader.GetString(2))
            {
                case "IN":
                    Direction = ParameterDirection.Input;
                    break;
                case "OUT":
                    Direction = ParameterDirection.Output;
                    break;
                default:
                    Direction = ParameterDirection.InputOutput;
                    break;
            }
        }
    }

    /// <summary>
    /// Keeps one instance per object id in a cache and raises DbObjectRenamed when an object's id
    /// changes. All cache access is guarded by a lock on this manager. The lock is re-entrant, so
    /// the nested GetObjectId calls do not block.
    /// </summary>
    public class DbObjectManager : IDbObjectManager
    {
        private JallaRel.Common.Cache cache = new JallaRel.Common.Cache();
        private IDataConnectionSupport connectionSupport;

        #region Constructors and destructor
        public DbObjectManager(IDataConnectionSupport connectionSupport)
        {
            this.connectionSupport = connectionSupport;
        }
        #endregion

        #region IDbObjectManager Members

        /// <summary>
        /// Returns the cached instance only while its item reports IsAlive; an unknown id or a dead
        /// item gives null.
        /// </summary>
        public IDbObject GetObject(object objectId)
        {
            lock (this)
            {
                JallaRel.Common.CacheItem item = cache[objectId];
                if (item != null && item.IsAlive)
                {
                    return (IDbObject)item.Target;
                }

                return null;
            }
        }

        public IDbObject GetObject(string fullName, Type dbObjectType, params object[] args)
        {
            lock (this)
            {
                // This lookup builds the id with no parent type, so it matches only objects
                // registered without an owner. An object added through AddObject with an
                // OwnerObject gets a different id.
                string objectId = GetObjectId(dbObjectType, fullName, null);
                JallaRel.Common.CacheItem item = cache[objectId];
                IDbObject dbObject = null;
                if (item != null && item.IsAlive)
                {
                    return (IDbObject)item.Target;
                }
                else
                {
                    // On a miss a new instance is created from args, which must match a
                    // constructor of dbObjectType. A dead item is overwritten in place, and an
                    // unknown id gets a new cache entry.
                    dbObject = (IDbObject)Activator.CreateInstance(dbObjectType, args);
                    if (item == null)
                    {
                        cache.SettleObject(dbObject, objectId);
                    }
                    else
                    {
                        cache.OverwriteObject(dbObject, item);
                    }

                    return dbObject;
                }
            }
        }

        /// <summary>
        /// Moves the cached entry to the id built from the new name and gets the previous id back
        /// from the cache.
        /// </summary>
        public void RenameObject(IDbObject dbObject, string newFullName)
        {
            object oldId, newId;
            lock (this)
            {
                Type parentType = null;
                if (dbObject.OwnerObject != null)
                {
                    parentType = dbObject.OwnerObject.GetType();
                }
                newId = GetObjectId(dbObject.GetType(), newFullName, parentType);
                oldId = cache.SetObjectId(dbObject, newId);
            }
            // The event is raised after the lock is released, so handlers run without holding the
            // manager's lock.
            OnDbObjectRenamed(dbObject, oldId, newId);
        }

        /// <summary>
        /// Does not change the cache; it only computes both ids from the given names and raises the
        /// event.
        /// </summary>
        public void RenameObject(IDbObject dbObject, string newFullName, string oldFullName)
        {
            object oldId, newId;
            lock (this)
            {
                Type type = dbObject.GetType();
                Type parentType = null;
                if (dbObject.OwnerObject != null)
                {
                    parentType = dbObject.OwnerObject.GetType();
                }
                newId = GetObjectId(type, newFullName, parentType);
                oldId = GetObjectId(type, oldFullName, parentType);
            }
            OnDbObjectRenamed(dbObject, oldId, newId);
        }

        private void OnDbObjectRenamed(IDbObject dbObject, object oldId, object newId)
        {
            if (DbObjectRenamed != null)
            {
                DbObjectRenamed(this, new DbObjectRenamedEventArgs(dbObject, oldId, newId));
            }
        }

        public void RemoveObject(IDbObject dbObject)
        {
            lock (this)
            {
                cache.EvictObject(dbObject);
            }
        }

        /// <summary>
        /// The id is rebuilt from the object's type, current FullName and owner type, so it must
        /// match the id the object was cached under.
        /// </summary>
        public CacheItemState GetObjectCacheState(IDbObject dbObject)
        {
            lock (this)
            {
                Type parentType = null;
                if (dbObject.OwnerObject != null)
                {
                    parentType = dbObject.OwnerObject.GetType();
                }
                return cache.GetItemState(GetObjectId(dbObject.GetType(), dbObject.FullName, parentType));
            }
        }

        public void SetObjectCacheState(IDbObject dbObject, CacheItemState state)
        {
            lock (this)
            {
                Type parentType = null;
                if (dbObject.OwnerObject != null)
                {
                    parentType = dbObject.OwnerObject.GetType();
                }
                cache.SetItemState(GetObjectId(dbObject.GetType(), dbObject.FullName, parentType), state);
            }
        }

        /// <summary>
        /// Registers an object under its type, full name and owner type, replacing a dead or live
        /// entry with the same id in place.
        /// </summary>
        public void AddObject(IDbObject dbObject)
        {
            lock (this)
            {
                Type parentType = null;
                if (dbObject.OwnerObject != null)
                {
                    parentType = dbObject.OwnerObject.GetType();
                }
                string objectId = GetObjectId(dbObject.GetType(), dbObject.FullName, parentType);
                JallaRel.Common.CacheItem item = cache[objectId];
                if (item == null)
                {
                    cache.SettleObject(dbObject, objectId);
                }
                else
                {
                    cache.OverwriteObject(dbObject, item);
                }
            }
        }

        /// <summary>
        /// Id format is the type's ToString, " : ", the full name and, when a parent type is given,
        /// a space and the parent type's ToString; e.g. type "N.T" and full name "S.V" with no
        /// parent give "N.T : S.V".
        /// </summary>
        public string GetObjectId(Type dbObjectType, string fullName, Type parentType)
        {
            lock (this)
            {
                string result = dbObjectType.ToString() + " : " + fullName;
                if (parentType != null)
                {
                    result += " " + parentType.ToString();
                }
                return result;
            }
        }

        #endregion

        #region IDbObjectManager Members

        public IList CreateChildren(IDbCommandWrapper command, IContainerObject parentObject, bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
            lock (this)
            {
                ArrayList list = new ArrayList();
                // With no parent, the connection support itself acts as the root container and
                // must implement IContainerObject, or the cast throws.
                if (parentObject == null)
                {
                    ((IContainerObject)connectionSupport).CreateChildren(list, command, force, schemaType, asyncOperation);
                }
                else
                {
                    // A fresh list is filled on every call and returned to the caller.
                    parentObject.CreateChildren(list, command, force, schemaType, asyncOperation);
                }

                return list;
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the cache, and with it the cached object references; the manager should not be
        /// used afterwards.
        /// </summary>
        public void Dispose()
        {
            if (cache != null)
            {
                cache.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Raised by both RenameObject overloads with the object and its old and new ids.
        /// </summary>
        public event DbObjectRenamedEventHandler DbObjectRenamed;
    }

    /// <summary>
    /// Carries the renamed object and the ids it moved from and to, exactly as the manager computed
    /// them.
    /// </summary>
    public class DbObjectRenamedEventArgs
    {
        private IDbObject dbObject;
        private object oldId;
        private object newId;

        public DbObjectRenamedEventArgs(IDbObject dbObject, object oldId, object newId)
        {
            this.dbObject = dbObject;
            this.oldId = oldId;
            this.newId = newId;
        }

        public IDbObject DbObject
        {
            get
            {
                return dbObject;
            }
        }

        public object OldId
        {
            get
            {
                return oldId;
            }
        }

        public object NewId
        {
            get
            {
                return newId;
            }
        }
    }
}
