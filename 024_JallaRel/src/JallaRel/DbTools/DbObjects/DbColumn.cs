/*
 * Represents one column of a table or other owner object in the database explorer, holding its
 * type, default, nullability, key flags and size values for the property grid. GetAlterText turns
 * these values into a column definition whose nullability clause depends on whether an original
 * column is given, and FormatColumnType builds the sized type text it uses. The alter action, run
 * from the menu or a double-click, loads the owner table's constraint and key columns before
 * handing the column to ConstraintInserter. Deleting issues ALTER TABLE ... DROP COLUMN before the
 * node is removed.
 */
using System;

using System.ComponentModel;

using System.IO;
using System.Text;
using System.Windows.Forms;

namespace JallaRel.DbTools.DbObjects
{
	internal abstract partial class DbColumn : DbObject, IMetaDataColumn
	{
		#region Design-Time
		[ReadOnly(true)]
		public ColumnDataType DataType
		{
			get
			{
				return fDataType;
			}
			set
			{
				// Rejects a value for which ColumnDataType.b(value, null) holds, and one whose
				// runtime type differs from a(), throwing ArgumentException in both cases.
				if (ColumnDataType.b(value, null)) throw new ArgumentException(ResourceStrings.nm());
				if (a() != value.GetType())
					throw new ArgumentException (ResourceStrings.nk());
				// The existing fDataType instance is kept and updated from value.i() instead of
				// being replaced by value.
				fDataType.b(value.i());
			}
		}
		[ReadOnly(true)]
		public string DefaultValue
		{
			get
			{
				return fDefaultValue;
			}
			set
			{
				// A null assignment is stored as string.Empty.
				if (value == null)
					fDefaultValue = string.Empty;
				else
					fDefaultValue = value;
			}
		}
		[Browsable(false)]
		public int Id
		{
			get
			{
				return fId;
			}
			set
			{
				fId = value;
			}
		}
		[ReadOnly(true)]
		public bool Nullable
		{
			get { return fNullable; }
			set { fNullable = value; }
		}
		[ReadOnly(true)]
		public virtual bool IsPrimary
		{
			get
			{
				return fIsPrimary;
			}
			set
			{
				fIsPrimary = value;
			}
		}
		[ReadOnly(true)]
		public virtual bool IsUnique
		{
			get
			{
				return fIsUnique;
			}
			set
			{
				fIsUnique = value;
			}
		}
		public override string Owner
		{
			get
			{
				// Reads the owner object's name, so OwnerObject must be set before Owner is read.
				return fOwnerObject.Name;
			}
		}
		[Browsable(false)]
		public DbObject OwnerObject
		{
			get { return fOwnerObject; }
			set { fOwnerObject = value; }
		}
		public override string Path
		{
			get
			{
				// Builds a backslash path from the connection node's text, the owner object's
				// owner, a resource label, the owner object's text and a second resource label.
				return string.Format (@"{0}\{1}\{2}\{3}\{4}", ((INode)ServiceManager.Connections.GetConnection (ConnectionSupport)).Text, OwnerObject.Owner, ResourceStrings.ay(), OwnerObject.Text, ResourceStrings.pr());
			}
		}
		[ReadOnly(true)]
		public int Precision
		{
			get
			{
				return fPrecision;
			}
			set
			{
				fPrecision = value;
			}
		}
		[ReadOnly(true)]
		public int Scale
		{
			get
			{
				return fScale;
			}
			set
			{
				fScale = value;
			}
		}
		[ReadOnly(true)]
		public virtual  int Length
		{
			get { return fLength; }
			set { fLength = value; }
		}
		#endregion
		#region DbObject Methods
		public override void CopyTo(DbObject o)
		{
			// Base fields are copied first; the cast then throws InvalidCastException if o is not
			// a DbColumn.
			base.CopyTo2(o);
			DbColumn col = (DbColumn)o;
			// Goes through the DataType setter, so its type checks apply and the target keeps its
			// own fDataType instance; the remaining fields are written directly, bypassing their
			// setters.
			col.DataType = DataType;
			col.fDefaultValue = fDefaultValue;
			col.fId = fId;
			col.fNullable = fNullable;
			col.fIsUnique = fIsUnique;
			col.fIsPrimary = fIsPrimary;
			col.fPrecision = fPrecision;
			col.fScale = fScale;
			col.fLength = fLength;
		}
		public override bool Equals(object obj)
		{
			DbColumn col = obj as DbColumn;
			if (col == null)
				return false;

			// Id, IsPrimary and the owner take no part in the comparison, and names and defaults
			// are compared case-sensitively.
			return (col.Name == Name) &&
				ColumnDataType.b(col.fDataType, fDataType) &&
				(col.DefaultValue == DefaultValue) &&
				(col.fNullable == fNullable) &&
				(col.fIsUnique == fIsUnique) &&
				(col.fPrecision == fPrecision) &&
				(col.fScale == fScale) &&
				(col.fLength == fLength);
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		public override string GetDdlText()
		{
			return GetScript (null);
		}
		public override string GetAlterText(DbObject originalObject)
		{
			// Produces the quoted name, the sized type, an optional DEFAULT clause and a
			// nullability clause; e.g. a type whose i() text is T, length 20, default 'x', not
			// nullable and no original give the quoted name followed by T(20) DEFAULT 'x' NOT
			// NULL.
			StringBuilder sb = new StringBuilder (256);
			IdentifierQuoter2 adapterService = (IdentifierQuoter2)ConnectionSupport.Factory.CreateObject(ObjectTypes.fo);
			sb.Append (adapterService.c (Name));
			sb.Append (" ");
			sb.Append (FormatColumnType (DataType, Length, Precision, Scale));
			// The default is appended verbatim, so it must already be valid SQL text.
			if (!StringUtil.b (DefaultValue))
				sb.Append (" DEFAULT " + DefaultValue);
			// With no original column only NOT NULL is ever written; with an original, a clause
			// appears only when nullability changed, NULL when the column became nullable and NOT
			// NULL when it stopped being so.
			if (originalObject == null)
			{
				if (!Nullable)
					sb.Append(" NOT NULL");
			}
			else
			{
				if (Nullable != ((DbColumn)originalObject).Nullable)
				{
					if (Nullable)
						sb.Append(" NULL");
					else
						sb.Append(" NOT NULL");
				}
			}
			return sb.ToString();
		}
		protected virtual string FormatColumnType(ColumnDataType datatype, int length, int precision, int scale)
		{
			string typeDef = "";
			typeDef = datatype.i();
			// A positive length wins over precision, e.g. length 50 gives "TYPE(50)". Otherwise
			// precision 10 and scale 2 give "TYPE(10,2)"; with scale 0 the result is "TYPE(10)",
			// and with precision 0 no size is written, e.g. "TYPE".
			if (length > 0)
			{
				typeDef += "(";
				typeDef += length.ToString();
				typeDef += ")";
			}
			else if (precision > 0)
			{
				typeDef += "(";
				typeDef += string.Format(precision.ToString());
				if (scale > 0)
				{
					typeDef += ",";
					typeDef += string.Format(scale.ToString());
				}
				typeDef += ")";
			}
			return typeDef;
		}
        #endregion
        #region Internal Methods
        protected virtual void EnsureConstraintColumns()
		{
			// The cast throws if the owner is not a DbTable; OnAlter only calls this after testing
			// for one.
			DbTable table = (DbTable)OwnerObject;
			// Constraints, and the columns of each DbUniqueKey among them, are loaded only when
			// the constraint list is empty, so an already loaded list is left as it is.
			if (table.Constraints.Count == 0)
			{
				table.Constraints.LoadObjects();
				foreach (DbObject o in table.Constraints)
				{
					DbUniqueKey key = (o as DbUniqueKey);
					if (key != null)
					{
						if (key.Columns.Count == 0)
							key.Columns.LoadObjects();
					}
				}
			}
			// The primary key's columns are loaded separately, and only when the key exists and
			// has none.
			if (table.PrimaryKey != null && table.PrimaryKey.Columns.Count == 0)
			{
				if (table.PrimaryKey.Columns.Count == 0)
					table.PrimaryKey.Columns.LoadObjects();
			}
		}
		#endregion
		#region Private Methods
		private void OnAlter(object sender, EventArgs e)
		{
			try
			{
				// Everything runs inside the try, so any failure, including one from
				// EnsureCreated, is shown through ShowError rather than thrown.
				EnsureCreated();
				if (OwnerObject is DbTable)
				{
					DbTable dbtable = (DbTable)OwnerObject;
					EnsureConstraintColumns();
					// When ConstraintInserter.a returns true, the table's index and constraint
					// nodes are invalidated and a message naming the table is written to output.
					if (ConstraintInserter.a(this, OwnerObject))
					{
						ServiceManager.DbObjectEvents.OnChildrenInvalidated(dbtable.Indexes);
						ServiceManager.DbObjectEvents.OnChildrenInvalidated(dbtable.Constraints);
						ServiceManager.Output.OutputString(string.Format(ResourceStrings.a3(), dbtable.FullName));
					}
				}
				else
					ConstraintInserter.b(this);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
			}
		}
		#endregion
		#region IMetaDataColumn Members
		string IMetaDataColumn.DataType
		{
			get
			{
				// The interface exposes the type as the string that ColumnDataType.a gives for
				// fDataType.
				return ColumnDataType.a(fDataType);
			}
		}
		IMetaDataObject IMetaDataColumn.OwnerObject
		{
			get
			{
				return fOwnerObject;
			}
		}
		#endregion
		#region INode Members
		public override bool CanDeleteNode()
		{
			return OwnerObject is DbTable;
		}
		public override ContextMenuItem[] GetContextMenuItems()
		{
			// A single menu entry, whose text depends on whether the owner is a table, runs
			// OnAlter; it is disabled while the owner has not been created.
			ContextMenuItem[] items = new ContextMenuItem[1];
			string itemText;
			if (OwnerObject is DbTable)
				itemText = ResourceStrings.nl();
			else
				itemText = ResourceStrings.nj();
			items[0] = new ContextMenuItem(itemText, new EventHandler(OnAlter));
			items[0].Enabled = !OwnerObject.IsNotCreated;
			return items;
		}
		public override void OnDoubleClick()
		{
			OnAlter(this, EventArgs.Empty);
		}
		public override void OnDelete()
		{
			// The wait indicator is stopped in finally; a failing DROP COLUMN propagates before
			// base.OnDelete, so the node stays and no change event is raised.
			ServiceManager.Wait.Start();
			try
			{
				IdentifierQuoter2 adapterService = (IdentifierQuoter2)ConnectionSupport.Factory.CreateObject(ObjectTypes.fo);
				// The cast runs before any SQL, so a non-table owner fails without touching the
				// database.
				DbTable dbtable = (DbTable)OwnerObject;
				OwnerObject.ConnectionSupport.ExecuteNonQuery ("ALTER TABLE " + OwnerObject.FullName + " DROP COLUMN " + adapterService.c(Name));
				base.OnDelete();
				ServiceManager.DbObjectEvents.OnDbObjectChanged(dbtable);
				ServiceManager.Output.OutputString (string.Format (ResourceStrings.a3(), OwnerObject.FullName));
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}
		#endregion
	}
}
