/*
 * Models a database table node in the explorer tree. It builds its column, constraint and index
 * collections lazily on first access and wires them so that removing a column strips it from every
 * index and key, dropping any that become empty, while a column refresh reloads indexes and
 * constraints. It produces CREATE TABLE text from its columns, copies itself with cloned columns,
 * and keeps each column's IsUnique and IsPrimary flags in step with the loaded indexes and
 * constraints. Menu and double-click handlers open the designer, show the rows, truncate the
 * table, or add columns and indexes through ConstraintInserter.
 */
using System;
using System.Collections;

using System.ComponentModel;

using System.Data;
using System.Data.Common;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace JallaRel.DbTools.DbObjects
{
	internal abstract partial class DbTable : DbObject, IMetaDataTable
	{
		#region Constructors
		public DbTable(string name, string owner, IDataConnectionSupport connSupport) : base(name, owner, connSupport)
		{
			fDesignable = true;
			fPrimaryKey = null;

			fCatalog = "Table";
			fOverviewCaption = ResourceStrings.pc();
			fImageIndex = 2;
			fEditable = true;
			fSqlScriptable = true;
		}
		#endregion
		#region Design-Time
		[Browsable(false)]
		public DbColumnCollection Columns
		{
			get
			{
				if (fColumns == null)
				{
					// Created on first access; removing a column runs RemoveIndexReference, and a
					// refresh of the columns reloads indexes and constraints through
					// OnInvalidIndices.
					fColumns = new DbColumnCollection(this, new ListLoader(CreateColumn));
					fColumns.AddItemRemovedHandler(new CollectionChangedHandler(RemoveIndexReference));
					fColumns.AddRefreshedHandler(new EventHandler(OnInvalidIndices));
					fColumns.SetShowRefreshItem(false);
					fColumns.SetMenuItems(new ContextMenuItem[] {
							  new ContextMenuItem(ResourceStrings.hn(), new EventHandler(OnAddColumnClicked))
									  });
				}
				return fColumns;
			}
		}
		[Browsable(false)]
		public virtual DbObjectCollection Constraints
		{
			get
			{
				if (fConstraints == null)
				{
					// Also created lazily; unlike Columns and Indexes it gets no owner table
					// argument and no add menu.
					fConstraints = new DbObjectCollection(ResourceStrings.ox(), new ListLoader(CreateConstraint));
					fConstraints.SetShowRefreshItem(false);
				}
				return fConstraints;
			}
		}
		[Browsable(false)]
		public DbIndexCollection Indexes
		{
			get
			{
				if (fIndexes == null)
				{
					fIndexes = new DbIndexCollection(this, new ListLoader(CreateIndex));
					fIndexes.SetShowRefreshItem(false);
					fIndexes.SetMenuItems(new ContextMenuItem[] {
							  new ContextMenuItem(ResourceStrings.hd(), new EventHandler(OnAddIndexClicked))
									  });
				}
				return fIndexes;
			}
		}

        public override string Path
        {
            get
            {
                return string.Format(@"{0}\{1}\{2}", ((INode)ServiceManager.Connections.GetConnection(ConnectionSupport)).Text, Owner, ResourceStrings.ay());
            }
        }
        [Browsable(false)]
		public DbUniqueKey PrimaryKey
		{
			get
			{
				return fPrimaryKey;
			}
			set
			{
				fPrimaryKey = value;
			}
		}
		#endregion
		#region External Methods
        public override string GetQualifiedPrefix(DbObject obj)
        {
            return string.Empty;
        }
		public override string GetDdl()
		{
			StringBuilder statement = new StringBuilder (256);
			// For two columns the text is CREATE TABLE name ( followed by each column's DDL on its
			// own line indented by two spaces, a comma ending every line but the last, and a final
			// newline.
			statement.AppendFormat ("CREATE TABLE {0} (", FullName);
			for (int i=0; i < Columns.Count; i++)
			{
				if (i > 0)
					statement.Append (',');
				statement.Append (System.Environment.NewLine + "  ");
				statement.Append (Columns.a(i).GetDdl());
			}
			statement.Append(System.Environment.NewLine);
			return statement.ToString();
		}
		protected virtual void RefreshIndexes(IList alreadyExistingIndexes)
		{
			// The argument is not used; the index list is simply reloaded.
			Indexes.LoadObjects();
		}
		#endregion
		#region DbObject Methods
		public override void CopyTableTo(DbObject o)
		{
			// Copies name, owner and connection and replaces the target's columns with clones;
			// indexes, constraints and the primary key are not copied.
			DbTable temp = (DbTable)o;
			temp.Name = Name;
			temp.Owner = Owner;
			temp.ConnectionSupport = ConnectionSupport;
			temp.Columns.Clear();
			foreach (DbColumn col in Columns)
				temp.Columns.AddObject((DbColumn)col.Clone());
        }
        #endregion
		#region Private Methods
        private void OnDisplayContent(object sender, System.EventArgs e)
		{
			try
			{
				EnsureCreated();
				// An existing query window for the table is reused, re-running its query only when
				// document.aa() is false, and then activated; otherwise a new document runs SELECT
				// * FROM the table and is shown.
				SqlDocument document = FindConnectionWindow();
				if (document == null)
				{
					document = CreateDocument();
					document.SetDocumentTitle(ResourceStrings.@or() + " : " + FullName);
					document.cj(ConnectionSupport);
					document.SetSqlText("SELECT * FROM " + FullName);
					document.RunQuery();
					ServiceManager.Windows.CreateDocumentWindow (document);
				}
				else
				{
					if (!document.aa())
						document.RunQuery();
					((IWindow)document.w()).Activate();
				}
			}
			catch (Exception ex)
			{
                ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
			}
		}
		private void OnClear(object sender, System.EventArgs e)
		{
			// Truncation runs only after the user confirms; failures are shown, not thrown.
			if (ServiceManager.Messages.AskQuestionFormatted(DbExplorerWindow, ResourceStrings.mx(), FullName))
			{
                try
				{
					ConnectionSupport.ExecuteReader("TRUNCATE TABLE " + FullName);
					ServiceManager.Messages.ShowMessageFormatted(DbExplorerWindow, ResourceStrings.ms(), FullName);
				}
				catch (Exception ex)
				{
					ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
				}
			}
		}
		private void OnDesign(object sender, System.EventArgs e)
		{
			OpenDocument();
		}
		private bool ReferencesColumn(DbIndex index, DbColumn column)
		{
			// Names are compared ignoring case; on the first match the reference is removed from
			// the index, so this both tests and changes the index.
			for (int i=0; i < index.Columns.Count; i++)
			{
				if (((DbColumnReference)index.Columns.a(i)).Name.ToLower() == column.Name.ToLower())
				{
					index.Columns.RemoveAt(i);
					return true;
				}
			}
			return false;
		}
		private void RemoveIndexReference(object sender, CollectionChangedEventArgs e)
		{
			DbColumn column = (DbColumn)e.b();
			// Remove Column from indices
			int i = 0;
			for (;i < Indexes.Count;i++)
			{
				// ReferencesColumn runs first and strips the column whether or not the index then
				// empties; an index left with no columns is removed and i is decreased so the next
				// entry is not skipped.
				if (ReferencesColumn(Indexes.a(i), column) && Indexes.a(i).Columns.Count == 0)
				{
					Indexes.RemoveAt(i);
					i--;
				}
			}
			// Handles a primary key that is not held in Constraints, which the constraint loop
			// below would not see.
			if (fPrimaryKey != null && Constraints.IndexOfObject(fPrimaryKey) == -1 && ReferencesColumn(fPrimaryKey, column) && fPrimaryKey.Columns.Count == 0)
				RemovePrimaryKey();
			// Remove Column from constraints
			i = 0;
			for (;i < Constraints.Count;i++)
			{
				if (Constraints.a(i) is DbIndex)
				{
					DbIndex dbConstr = (DbIndex)Constraints.a(i);
					if (ReferencesColumn(dbConstr, column) && dbConstr.Columns.Count == 0)
					{
						// An emptied primary key goes through RemovePrimaryKey so column flags and
						// the key field are reset too; that call removes it from the list, so i is
						// decreased on this path as well.
						if (dbConstr != fPrimaryKey)
						{
							Constraints.RemoveAt(i);
							i--;
						}
						else
						{
							RemovePrimaryKey();
							i--;
						}
					}
				}
			}
			// Both group nodes are invalidated after every removal, even when nothing changed.
			ServiceManager.DbObjectEvents.OnChildrenInvalidated (Indexes);
			ServiceManager.DbObjectEvents.OnChildrenInvalidated (Constraints);
		}
		private void OnInvalidIndices(object sender, EventArgs e)
		{
			// Runs after the column list refreshes, so indexes and constraints are reloaded
			// against the new columns.
			Indexes.Refresh();
			Constraints.Refresh();
		}
		#endregion
		#region Design-Time
		#region External Methods
		public virtual void ResetPrimaryKey(DbColumn col)
		{
			// Only the field is cleared; column flags and the constraint list are untouched,
			// unlike RemovePrimaryKey, and col is not used.
			fPrimaryKey = null;
		}
		public void UpdateColumnKeyFlags(bool clearConstraint)
		{
			bool found;
			int j;
			// IsUnique is only ever cleared here, when no unique index names the column; IsPrimary
			// is cleared for every column when clearConstraint is true, and otherwise set to
			// whether any DbUniqueKey constraint names the column.
			foreach (DbColumn col in Columns)
			{
				found = false;
				foreach (DbIndex dbIndex in Indexes)
				{
					if (dbIndex.Unique && dbIndex.ContainsColumnNamed(col.Name))
					{
						found = true;
						break;
					}
				}
				if (!found)
					col.IsUnique = false;
				if (clearConstraint)
					col.IsPrimary = false;
				else
				{
					found = false;
					for (j=0; j < Constraints.Count;j++)
					{
						if ((Constraints.a(j) is DbUniqueKey) && ((DbUniqueKey)Constraints.a(j)).ContainsColumnNamed(col.Name))
						{
							found = true;
							break;
						}
					}
					col.IsPrimary = found;
				}
			}
		}
		public virtual void RemovePrimaryKey()
		{
			// Flags are cleared before the key is removed from Constraints and before the field is
			// nulled.
			UpdateColumnKeyFlags(true);
			if (Constraints.IndexOfObject(fPrimaryKey) > -1)
				Constraints.RemoveObject(fPrimaryKey);
			fPrimaryKey = null;
		}
		public void RemoveIndexNamed(string name)
		{
			// Does nothing when no index has this name.
			int index = Indexes.IndexOf(name);
			if (index > -1)
			{
				Indexes.RemoveAt(index);
				ServiceManager.DbObjectEvents.OnChildrenInvalidated (Indexes);
			}
		}
		public string GetUniqueName(DbObjectCollection existingObjects, string name)
		{
			// For a created table with an empty list, the list is loaded first; any failure is
			// ignored and the search runs on the list as it stands.
			if (!IsNotCreated && existingObjects.Count == 0)
			{
				try
				{
					EnsureCreated();
					existingObjects.Refresh();
				}
				catch
				{}
			}
			int appendIndex = 1;
			int i;
			// The suffix starts at 1 and rises each time an existing name equals name plus suffix
			// ignoring case, restarting the scan; with FK_1 and fk_2 present and name FK_, the
			// result is FK_3.
			while (true)
			{
				bool changed = false;
				//try to find a duplicate in the existing constraints
				for (i=0; i < existingObjects.Count; i++)
				{
					if (existingObjects.a(i).Name.ToLower() == name.ToLower() + appendIndex)
					{
						changed = true;
						appendIndex ++;
						break;
					}
				}
				if (!changed)
					break;
			}
			string uniqueName = name + appendIndex;
			// A result over 30 characters has name cut to leave room for the suffix, e.g. a
			// 35-character name with suffix 1 becomes its first 29 characters plus 1.
			if (uniqueName.Length > 30)
				name = name.Substring(0, 30 - appendIndex.ToString().Length);
			return name + appendIndex;
		}
		#endregion
		#endregion
        #region Design-Time
		protected void OnAddColumnClicked(object sender, System.EventArgs e)
		{
			try
			{
				EnsureCreated();
				// The new column is marked not created, and constraints are loaded if empty,
				// before ConstraintInserter.a gets it; key nodes are invalidated only for a unique
				// or primary column.
				DbColumn column = CreateDBColumn();
				if (Constraints.Count == 0)
					Constraints.LoadObjects();
				column.IsNotCreated = true;
				if (ConstraintInserter.a(column, column.OwnerObject, Columns))
				{
					if (column.IsUnique || column.IsPrimary)
					{
						ServiceManager.DbObjectEvents.OnChildrenInvalidated(Indexes);
						ServiceManager.DbObjectEvents.OnChildrenInvalidated(Constraints);
					}
					ServiceManager.Output.OutputString(string.Format(ResourceStrings.a3(), FullName));
				}
			}
			catch (Exception ex)
			{
                ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
			}
		}
		protected void OnAddIndexClicked(object sender, System.EventArgs e)
		{
			// Works like the add-column action but with the index list; output is written only
			// when ConstraintInserter.a returns true.
			DbIndex index = CreateIndex();
			index.IsNotCreated = true;
			if (ConstraintInserter.a(index, index.Table, Indexes))
				ServiceManager.Output.OutputString(string.Format(ResourceStrings.a3(), FullName));
		}
		#endregion
		#region IMetaDataTable Members
		IMetaDataColumnCollection IMetaDataTable.Columns
		{
			get
			{
				return Columns;
			}
		}
		#endregion
		#region INode Members
		public override bool CanDeleteNode()
		{
			return true;
		}
		public override INode[] GetChildNodes()
		{
			// Until the table exists in the database it shows no children.
			if (IsNotCreated)
				return new INode[0];
			else
				return new INode[] { Columns, Constraints, Indexes };
		}
        public override IDataObject CreateDragData()
        {
            IDataObject result = null;
            IDataObject resultData = null;
            DataObjectCopier adapterSupport = (DataObjectCopier)(ConnectionSupport.Factory.CreateObject(ObjectTypes.fw));

            // adapterSupport may supply resultData, which then receives every format of result and
            // is returned in its place.
            if (adapterSupport.j())
            {
                adapterSupport.b(ConnectionSupport.ConnectionString, FullName, ref resultData);
            }

            IFormDesignerService formDesigner = ServiceManager.FormDesigner;
            if ((formDesigner != null) && formDesigner.CanSerialize)
            {
                // The form designer item is used when a designer is present and can serialize,
                // with the table stored under the tool item format; otherwise a plain DataObject
                // carries the table.
                result = formDesigner.SerializeToolboxItem(new DataAdapterCreator(ConnectionSupport, this));
                result.SetData(DbObject.toolItemTypeFormat.Name, this);
            }
            if (result == null)
            {
                result = new DataObject(DbObject.toolItemTypeFormat.Name, this);
            }

            // Every drag also carries the table's full name as text.
            result.SetData(DataFormats.Text, FullName);

            if (resultData != null)
            {
                string[] formats = result.GetFormats();
                foreach (string s in formats)
                {
                    resultData.SetData(s, false, result.GetData(s));
                }
                return resultData;
            }

            return result;
        }
		public override ContextMenuItem[] GetContextMenuItems()
		{
			ContextMenuItem[] mainItems = base.GetContextMenuItems();
			ContextMenuItem[] items = new ContextMenuItem[mainItems.Length + 3];
			// Base items follow three table items; items[3], the first base item, starts a new
			// group, so the base must return at least one item.
			mainItems.CopyTo(items, 3);
			items[0] = new ContextMenuItem(ResourceStrings.mv(), new EventHandler(this.OnDesign));
			items[0].Enabled = fDesignable;
			items[1] = new ContextMenuItem(ResourceStrings.mu(), null, true, new EventHandler(this.OnDisplayContent));
			items[1].Enabled = !IsNotCreated;
			items[2] = new ContextMenuItem(ResourceStrings.mt(), new EventHandler(this.OnClear));
			items[2].Enabled = !IsNotCreated;
			items[3].BeginGroup = true;
			return items;
		}
		public override bool CanDrag()
		{
			return true;
		}
		public override bool IsLeafNode()
		{
			return false;
		}
		public override void OnDoubleClick()
		{
			// Opens the designer when the table is designable, otherwise falls back to the base
			// double-click.
			if (fDesignable)
				OnDesign (this, new EventArgs());
			else
				base.OnDoubleClick();
		}
		#endregion
	}
}
