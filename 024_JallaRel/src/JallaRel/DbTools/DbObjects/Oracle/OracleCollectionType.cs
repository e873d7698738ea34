using System;
using System.Data;
using System.ComponentModel;
using System.Text;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
    /// <summary>
    /// Class OracleCollectionType, provide information about a collection type
    /// </summary>
	internal class OracleCollectionType : DbObject
	{
		private string m_CollectionType;
		private string m_Status;
		private DateTime m_Created;
		private DateTime m_Modified;
		private int m_UpperBound;
		private string m_ElemTypeMod;
		private string m_ElemTypeOwner;
		private string m_ElemTypeName;
		private int m_Length;
		private int m_Precision;

        /// <summary>
        /// Initializes a new instance of the <see cref="OracleCollectionType"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="owner">The owner.</param>
        /// <param name="connectionSupport">The connection support.</param>
		public OracleCollectionType(string name, string owner, IDataConnectionSupport connectionSupport)
			: base(name, owner, connectionSupport)
		{
			m_Status = "VALID";
			m_Description = UiStrings.OracleCollectionTypeDescription;
			m_ImageIndex = 16;
			Owner = owner;
            // Set through the property so m_Type is also set; a new type starts as a nested table.
            CollectionType = "TABLE";
			m_CanShowProperties = true;
			m_CanShowSource = true;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="OracleCollectionType"/> class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="connectionSupport">The connection support.</param>
		public OracleCollectionType(IDataReader reader, IDataConnectionSupport connectionSupport) : this("", "", connectionSupport)
		{
			LoadFromReader(reader);
		}


        /// <summary>
        /// Gets or sets the type of the collection.
        /// </summary>
        /// <value>The type of the collection.</value>
		[ReadOnly(true)]
		public string CollectionType
		{
			get
			{
				return this.m_CollectionType;
			}
			set
			{
				this.m_CollectionType = value;
				if (this.m_CollectionType == "VARYING ARRAY")
				{
                    this.m_Type = "Array Type";
                    // A varying array always has an upper bound of at least 1; a zero bound is
                    // raised to 1.
                    if (this.m_UpperBound == 0)
                    {
                        m_UpperBound = 1;
                    }
				}
				else
				{
                    m_Type = "Table Type";
				}
			}
		}

        /// <summary>
        /// Gets or sets the created.
        /// </summary>
        /// <value>The created.</value>
		[ReadOnly(true)]
		public DateTime Created
		{
			get
			{
				return this.m_Created;
			}
			set
			{
				this.m_Created = value;
			}
		}

        /// <summary>
        /// Gets or sets the element type modifier.
        /// </summary>
        /// <value>The element type modifier.</value>
		[ReadOnly(true)]
		public string ElemTypeMod
		{
			get
			{
				return this.m_ElemTypeMod;
			}
			set
			{
				this.m_ElemTypeMod = value;
			}
		}

        /// <summary>
        /// Gets or sets the name of the elem type.
        /// </summary>
        /// <value>The name of the elem type.</value>
		[ReadOnly(true)]
		public string ElemTypeName
		{
			get
			{
				return this.m_ElemTypeName;
			}
			set
			{
				this.m_ElemTypeName = value;
			}
		}

        /// <summary>
        /// Gets or sets the elem type owner.
        /// </summary>
        /// <value>The elem type owner.</value>
		[ReadOnly(true)]
		public string ElemTypeOwner
		{
			get
			{
				return this.m_ElemTypeOwner;
			}
			set
			{
				this.m_ElemTypeOwner = value;
			}
		}

        /// <summary>
        /// Gets or sets the modified.
        /// </summary>
        /// <value>The modified.</value>
		[ReadOnly(true)]
		public DateTime Modified
		{
			get
			{
				// Equal created and modified times mean the type was never changed, so MinValue is
				// shown instead.
				if (DateTime.Compare(this.m_Modified, this.m_Created) == 0)
				{
					return DateTime.MinValue;
				}
				return this.m_Modified;
			}
			set
			{
				this.m_Modified = value;
			}
		}

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>The length.</value>
		[ReadOnly(true)]
		public int Length
		{
			get
			{
				return this.m_Length;
			}
			set
			{
				this.m_Length = value;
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
                string text = string.Format("{0}\\{1}\\{2}", ServiceManager.Connections.GetConnection(ConnectionSupport).Text, this.Owner, UiStrings.NodeTypes);
				// Any collection type other than "TABLE" is listed under array types.
				if (this.m_CollectionType == "TABLE")
				{
					return text + "\\" + UiStrings.TableTypes;
				}
				return text + "\\" + UiStrings.ArrayTypes;
			}
		}

        /// <summary>
        /// Gets or sets the precision.
        /// </summary>
        /// <value>The precision.</value>
		[ReadOnly(true)]
		public int Precision
		{
			get
			{
				return this.m_Precision;
			}
			set
			{
				this.m_Precision = value;
			}
		}

        /// <summary>
        /// Gets the schema mode.
        /// </summary>
        /// <value>The schema mode.</value>
		[Browsable(false)]
		public SchemaType SchemaType
		{
			get
			{
				return ((OracleDataConnectionSupport)ConnectionSupport).SchemaType;
			}
		}

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
		[ReadOnly(true)]
		public string Status
		{
			get
			{
				return this.m_Status;
			}
			set
			{
				this.m_Status = value;
				if (this.m_Status == "VALID")
				{
					this.m_OverlayImageIndex = -1;
					return;
				}
				// Any status other than "VALID" shows an overlay image on the node.
				this.m_OverlayImageIndex = 130;
			}
		}

		[ReadOnly(true)]
		public int UpperBound
		{
			get
			{
				return this.m_UpperBound;
			}
			set
			{
				this.m_UpperBound = value;
				// The bound decides the kind: 0 means a nested table, anything else a varying
				// array.
				if (this.m_UpperBound == 0)
				{
					this.CollectionType = "TABLE";
					return;
				}
				this.CollectionType = "VARYING ARRAY";
			}
		}

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>The cloned database object.</returns>
		public override object Clone()
		{
			OracleCollectionType aOracleCollectionType = new OracleCollectionType(Name, Owner, ConnectionSupport);
			CopyTo2(aOracleCollectionType);
			return aOracleCollectionType;
		}

        /// <summary>
        /// Copies this instance to the specified database object.
        /// </summary>
        /// <param name="anObject">An database object.</param>
		public override void CopyTo2(DbObject anObject)
		{
			base.CopyTo2(anObject);
			OracleCollectionType aOracleCollectionType = (OracleCollectionType)anObject;
			aOracleCollectionType.Status = m_Status;
			// The kind is copied before the bound, and the bound is written to the field, so
			// copying "VARYING ARRAY" with bound 0 cannot turn it into a table.
			aOracleCollectionType.CollectionType = m_CollectionType;
			aOracleCollectionType.m_UpperBound = m_UpperBound;
			aOracleCollectionType.ElemTypeMod = m_ElemTypeMod;
			aOracleCollectionType.ElemTypeOwner = m_ElemTypeOwner;
			aOracleCollectionType.ElemTypeName = m_ElemTypeName;
			aOracleCollectionType.Length = m_Length;
			aOracleCollectionType.Precision = m_Precision;
		}

        /// <summary>
        /// Creates the child factory for the script page.
        /// </summary>
        /// <returns>The child factory.</returns>
		public override ChildFactory CreateScriptPage()
		{
			return new CollectionTypeChildFactory();
		}

        /// <summary>
        /// Describes this instance.
        /// </summary>
		public override void Describe()
		{
			ServiceManager.Wait.Start();
			try
			{
                ServiceManager.DbObjectEvents.OnDbObjectChanged(this);
                ServiceManager.DbObjectEvents.OnChildrenInvalidated(this);
			}
			finally
			{
                ServiceManager.Wait.Stop();
			}
		}

        /// <summary>
        /// Determines whether the type exists in the database.
        /// </summary>
		public override bool CanCreate()
		{
			IDataReader dataReader = null;
			bool result = false;
			try
			{
                // Quotes in owner and name are doubled so they stay inside the SQL literals; the
                // name is matched without regard to case.
                dataReader = ConnectionSupport.ExecuteReader(string.Format("SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'", (Owner ?? "").Replace("'", "''"), "TYPE", Name.ToLower().Replace("'", "''")));
				// True when at least one row matches; no row leaves the result false.
				while (dataReader.Read())
				{
					result = true;
				}
			}
			finally
			{
				if (dataReader != null)
				{
					dataReader.Close();
				}
			}
			return result;
		}

        /// <summary>
        /// Reads from the reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
		protected override void LoadFromReader(IDataReader reader)
		{
			// Columns are read by position: 0 name, 1 status, 2 created, 3 modified, 4 kind, 5
			// bound, 6 to 8 element modifier, owner and name, 9 length, 10 precision, 11 owner.
			Name = reader.GetString(0);
			Owner = reader.GetString(11);
			Status = reader.GetString(1);
			object dateTime = reader.GetValue(2);
			Created = (DateTime)dateTime;
			dateTime = reader.GetValue(3);
			Modified = (DateTime)dateTime;
			// Fields are set directly so the property side effects do not change the bound or kind
			// read from the database.
			m_CollectionType = reader.GetString(4);
			m_Type = m_CollectionType == "VARYING ARRAY" ? "Array Type" : "Table Type";
			this.m_UpperBound = reader.GetInt32(5);
			m_ElemTypeMod = reader.GetString(6);
			m_ElemTypeOwner = reader.GetString(7);
			m_ElemTypeName = reader.GetString(8);
			m_Length = reader.GetInt32(9);
			m_Precision = reader.GetInt32(10);
		}

        /// <summary>
        /// Gets the script.
        /// </summary>
        /// <param name="dbObject">The dbObject.</param>
        /// <returns>The script.</returns>
		public override string GetScript(DbObject dbObject)
		{
			return GetDdl();
		}

        /// <summary>
        /// Gets the DDL script.
        /// </summary>
        /// <returns>The script of object.</returns>
		public override string GetDdl()
		{
            StringBuilder sb = new StringBuilder(256);
			sb.Append("CREATE ");
			// OR REPLACE is added only for a type that already exists, so a new type gets a plain
			// CREATE.
			if (!this.IsNotCreated)
			{
				sb.Append("OR REPLACE ");
			}
			sb.AppendFormat("TYPE {0} AS{1}    {2}", FullName, Environment.NewLine, CollectionType);
			// For example, a varying array of bound 10 gives "VARYING ARRAY(10) OF ..."; a nested
			// table has no bound.
			if (this.m_CollectionType != "TABLE")
			{
                sb.Append("(" + this.UpperBound.ToString() + ")");
			}
			sb.Append(" OF ");
			string text = "";
			if (this.ElemTypeOwner != null && this.ElemTypeOwner.Length > 0)
			{
                text = text + this.ElemTypeMod + " ";
				// The element owner is written only when it differs from this type's owner.
				if (this.Owner != this.ElemTypeOwner)
				{
					text = text + this.ElemTypeOwner + ".";
				}
			}
			text += this.ElemTypeName;
			// Length wins over precision; for example, length 30 gives "VARCHAR2(30)", and
			// precision is used only when length is 0.
			if (this.Length != 0 || this.Precision != 0)
			{
				text += "(";
				if (this.Length != 0)
				{
					text += this.Length.ToString();
				}
				else
				{
					text += this.Precision.ToString();
				}
				text += ")";
			}
			sb.Append(text);
			return sb.ToString();
		}

        /// <summary>
        /// Edits the type.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void EditType(object sender, EventArgs e)
		{
			OpenDocument();
		}

        /// <summary>
        /// Creates new type.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void NewType(object sender, EventArgs e)
		{
			DbScriptHelper.CreateTextDocument(this, "TYPE");
		}

        /// <summary>
        /// Gets the qualified name.
        /// </summary>
        /// <returns>The qualified name.</returns>
        public override string GetQualifiedName()
        {
            // The owner prefix is added only when all schemas are shown.
            if (SchemaType == SchemaType.AllObjects) {
                return Owner + "." + base.Name;
            }
            return base.Name;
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
				return new INode[0];
			}
			return new INode[0];
		}

        /// <summary>
        /// Gets the context menu items.
        /// </summary>
        /// <returns>Sets of context menu items.</returns>
		public override ContextMenuItem[] GetContextMenuItems()
		{
			ContextMenuItem[] contextMenuItems = base.GetContextMenuItems();
			ContextMenuItem[] array = new ContextMenuItem[contextMenuItems.Length + 2];
			contextMenuItems.CopyTo(array, 2);
			array[0] = new ContextMenuItem(UiStrings.ContextEdit, new EventHandler(this.EditType));
			array[0].DefaultItem = true;
			array[1] = new ContextMenuItem(UiStrings.ContextNew, new EventHandler(this.NewType));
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
			return true;
		}

        /// <summary>
        /// Called when [delete].
        /// </summary>
		public override void OnDelete()
		{
			ServiceManager.Wait.Start();
			try
			{
				ConnectionSupport.ExecuteNonQuery("DROP TYPE " + FullName);
				// Marked as not created once the drop succeeds, before the base delete and change
				// event run.
				IsNotCreated = true;
				base.OnDelete();
				ServiceManager.DbObjectEvents.OnDbObjectChanged(this);
				ServiceManager.Output.OutputString(string.Format(ResourceStrings.InfoDeletedObject, FullName));
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

        /// <summary>
        /// Called when [double click].
        /// </summary>
		public override void OnDoubleClick()
		{
			OpenDocument();
		}
	}
}
