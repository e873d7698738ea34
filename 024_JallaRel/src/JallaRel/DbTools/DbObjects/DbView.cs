using System.ComponentModel;
using System.Windows.Forms;
using System;
using System.Data;
using System.Data.SqlClient;

namespace JallaRel.DbTools.DbObjects
{
    /// <summary>
    /// Class DbView, provide information about a view
    /// </summary>
	internal abstract partial class DbView : DbObject, IMetaDataTable
	{
		private DbColumnCollection m_Columns;
		private DbObjectCollection m_ColumnReferences;
		private string m_SqlText;
		private bool m_ReadOnly;
		private bool m_CheckOption;

        /// <summary>
        /// Initializes a new instance of the <see cref="DbView"/> class.
        /// </summary>
		public DbView(string name, string owner, IDataConnectionSupport dataConnectionSupport)
			: base(name, owner, dataConnectionSupport)
		{
			this.m_SqlText = "";
			this.m_ReadOnly = false;
			this.m_CheckOption = false;
			this.m_Type = "View";
			this.m_Description = ResourceStrings.ViewDescription;
			this.m_ImageIndex = 3;
			this.m_CanShowProperties = true;
			this.m_CanShowSource = true;
		}

        /// <summary>
        /// Gets or sets a value indicating whether the check option.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [check option]; otherwise, <c>false</c>.
        /// </value>
		[Browsable(false)]
		public bool CheckOption
		{
			get
			{
				return this.m_CheckOption;
			}
			set
			{
				this.m_CheckOption = value;
			}
		}

        /// <summary>
        /// Gets the columns.
        /// </summary>
        /// <value>The columns.</value>
		[Browsable(false)]
		public DbColumnCollection Columns
		{
			get
			{
				if (this.m_Columns == null)
				{
					// Created lazily with a null second argument; reading Columns never returns
					// null.
					this.m_Columns = new DbColumnCollection(this, null);
				}
				return this.m_Columns;
			}
		}

        /// <summary>
        /// Gets the path.
        /// </summary>
        /// <value>The path.</value>
		public override string Path
		{
			get
			{
                return string.Format("{0}\\{1}\\{2}", ServiceManager.Connections.GetConnection(ConnectionSupport).Text, this.Owner, ResourceStrings.NodeViews);
			}
		}

        /// <summary>
        /// Gets the column references.
        /// </summary>
        /// <value>The column references.</value>
		[Browsable(false)]
		public DbObjectCollection ColumnReferences
		{
			get
			{
				if (this.m_ColumnReferences == null)
				{
                    // The loader runs when the collection is first filled or refreshed, tying each
                    // reference to a column.
                    this.m_ColumnReferences = new DbObjectCollection(ResourceStrings.RelatedColumns, new ListLoader(this.AssignColumnReferenceToColumn));
				}
				return this.m_ColumnReferences;
			}
		}

        /// <summary>
        /// Gets or sets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
		[Browsable(false), ReadOnly(true)]
		public bool ReadOnly
		{
			get
			{
				return this.m_ReadOnly;
			}
			set
			{
				this.m_ReadOnly = value;
			}
		}

        /// <summary>
        /// Gets or sets the SQL.
        /// </summary>
        /// <value>The SQL.</value>
		[ReadOnly(true), Browsable(false)]
		public virtual string Sql
		{
			get
			{
				return this.m_SqlText;
			}
			set
			{
				this.m_SqlText = value;
			}
		}

        /// <summary>
        /// Copies this instance to the specified database object.
        /// </summary>
        /// <param name="anObject">An database object.</param>
		public override void CopyTo(DbObject anObject)
		{
			base.CopyTo2(anObject);
			DbView dbView = (DbView)anObject;
			dbView.m_ReadOnly = this.m_ReadOnly;
			dbView.m_CheckOption = this.m_CheckOption;
			dbView.m_SqlText = this.m_SqlText;
			dbView.ConnectionSupport = this.ConnectionSupport;
			// Both target collections are cleared first, so repeated copies do not pile up
			// columns.
			dbView.Columns.Clear();
			dbView.ColumnReferences.Clear();
            DbColumn dbColumn;
			foreach (DbColumn dbColumn2 in this.Columns)
			{
				// Each column is cloned and its reference wraps the clone, so the copy never
				// shares column objects with this view.
				dbColumn = (DbColumn)dbColumn2.Clone();
				dbView.Columns.AddObject(dbColumn);
				dbView.ColumnReferences.AddObject(new DbColumnReference(dbColumn));
			}
		}

        /// <summary>
        /// Equals the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Is Equals.</returns>
		public override bool Equals(object value)
		{
			bool result = false;
			if (value is DbView)
			{
				DbView dbView =(DbView) value;
				// Column references are compared by count first, so the loop below never indexes
				// past either list.
				result = (dbView.Name == this.Name && dbView.ReadOnly == this.ReadOnly && dbView.CheckOption == this.CheckOption && dbView.Sql == this.Sql && dbView.ColumnReferences.Count == this.ColumnReferences.Count);
				if (result)
				{
					for (int i= 0; i < this.ColumnReferences.Count; i++)
					{
						// Order matters: the same columns in another order make the views unequal.
						if (this.ColumnReferences.GetObject(i).Name != dbView.ColumnReferences.GetObject(i).Name)
						{
							return false;
						}
					}
				}
			}
			return result;
		}

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The Hash Code.</returns>
		public override int GetHashCode2()
		{
			// Equals compares content while this returns the base hash, so equal views need not
			// hash alike.
			return base.GetHashCode();
		}

        /// <summary>
        /// Opens the data of the view in a document.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void CreateData(object sender, EventArgs e)
		{
			try
			{
				EnsureCreated();
                // An existing data window for this view is reused instead of opening a second one.
                SqlDocument dataListDocument = FindConnectionWindow();
				if (dataListDocument == null)
				{
                    dataListDocument = CreateDataListDocument();
                    dataListDocument.SetDocumentTitle(ResourceStrings.DataTitle + " : " + this.FullName);
                    dataListDocument.ConnectionSupport = this.ConnectionSupport;
					dataListDocument.SetSqlText("SELECT * FROM " + this.FullName);
					dataListDocument.RunQuery();
					ServiceManager.Windows.CreateDocumentWindow(dataListDocument);
					// A new document has already run its query, so the reuse path below is
					// skipped.
					return;
				}
				// A reused window reruns its query only if it has never executed, so earlier
				// results are not reloaded.
				if (!dataListDocument.Executed)
				{
					dataListDocument.RunQuery();
				}
                dataListDocument.Window.Activate();
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
			}
		}

        /// <summary>
        /// Opens the view for editing.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void Edit(object sender, EventArgs e)
		{
			this.OpenDocument();
		}


        /// <summary>
        /// Gets the columns.
        /// </summary>
        /// <value>The columns.</value>
		IMetaDataColumnCollection IMetaDataTable.Columns
		{
			get
			{
				return this.Columns;
			}
		}

        /// <summary>
        /// Specifies whether this instance can be deleted.
        /// </summary>
        /// <returns>true if this instance can be deleted; otherwise, false.</returns>
		public override bool CanDeleteNode()
		{
			return true;
		}

        /// <summary>
        /// Creates the child nodes.
        /// </summary>
        /// <returns>The child nodes.</returns>
		public override INode[] GetChildNodes()
		{
			if (this.IsNotCreated)
			{
				// A view not yet created in the database has no columns to show, so no query runs.
				return new INode[0];
			}
			return this.ColumnReferences.CreateChildren();
		}

        /// <summary>
        /// Gets the serialized data object for the object.
        /// </summary>
        /// <returns>The serialized data object.</returns>
		public override IDataObject GetDataObject()
		{
			IDataObject dataObject = null;
			IDataObject schemaData = null;
			DataObjectCopier tableTransfer = (DataObjectCopier)ConnectionSupport.Factory.CreateObject(ObjectTypes.TableTransfer);
			if (tableTransfer.SupportsSchemaTransfer)
			{
				// Schema data, when the transfer supports it, becomes the container returned
				// instead of the plain data object.
				tableTransfer.GetSchemaData(ConnectionSupport.ConnectionString, this.Name, ref schemaData);
			}
			IFormDesignerService formDesignerService = ServiceManager.FormDesigner;
			if (formDesignerService != null && formDesignerService.CanSerialize)
			{
				dataObject = formDesignerService.SerializeToolboxItem(new DataAdapterCreator(this.ConnectionSupport, this));
				dataObject.SetData(DbObject.ClipboardFormatType.Name, this);
			}
			// Falls back to a plain data object when no form designer can serialize the view.
			if (dataObject == null)
			{
                dataObject = new DataObject(DbObject.ClipboardFormatType.Name, this);
			}
			dataObject.SetData(DataFormats.Text, this.FullName);
			if (schemaData != null)
			{
				string[] formats = dataObject.GetFormats();
				foreach (string format in formats)
				{
					// Every format of the built object is copied into the schema data so drop
					// targets still find the view and its name.
					schemaData.SetData(format, false, dataObject.GetData(format));
				}
				return schemaData;
			}
			return dataObject;
		}

        /// <summary>
        /// Gets the context menu items.
        /// </summary>
        /// <returns>Sets of context menu items.</returns>
		public override ContextMenuItem[] GetContextMenuItems()
		{
			ContextMenuItem[] contextMenuItems = base.GetContextMenuItems();
			ContextMenuItem[] array = new ContextMenuItem[contextMenuItems.Length + 2];
			// Base items start at index 2, leaving room for Edit and Data at the top.
			contextMenuItems.CopyTo(array, 2);
			array[0] = new ContextMenuItem(ResourceStrings.ContextEdit, new EventHandler(this.Edit));
			array[0].DefaultItem = true;
			array[1] = new ContextMenuItem(ResourceStrings.ContextData, new EventHandler(this.CreateData));
			array[1].Enabled = !this.IsNotCreated;
			// Assumes the base returns at least one item; with none, index 2 is out of range.
			array[2].BeginGroup = true;
			return array;
		}

        /// <summary>
        /// Determines whether this instance can be dragged.
        /// </summary>
        /// <returns>true if this instance can be dragged; otherwise, false.</returns>
		public override bool CanDrag()
		{
			return true;
		}

        /// <summary>
        /// Determines whether objects can be dropped on this instance.
        /// </summary>
        /// <returns>true if objects can be dropped; otherwise, false.</returns>
		public override bool CanDrop()
		{
			return false;
		}

        /// <summary>
        /// Called when [double click].
        /// </summary>
		public override void OnDoubleClick()
		{
			this.OpenDocument();
		}

        /// <summary>
        /// Refreshes the child nodes.
        /// </summary>
		public override void RefreshChildren()
		{
			EnsureCreated();
			if (!this.IsNotCreated)
			{
				ServiceManager.Wait.Start();

                try
                {
                    ColumnReferences.Refresh();
                }
                catch {
                    // On a failed refresh the view is marked as not created, so later child
                    // queries are skipped; the error still goes to the caller.
                    IsNotCreated = true;
                    throw;
                }
                finally
                {
                    ServiceManager.Wait.Stop();
                }
			}
		}
	}
}
