/*
 * Lets the user pick an Oracle schema owner and an object name from two drop-down lists. Setting
 * ConnectionSupport fills the owner list and builds one catalog query per object type, each
 * returning names with their owners. ObjectType chooses the type and calls ReloadNames, and the
 * name list is reloaded whenever it is dropped down. With ShowDataTypes on, the server's column
 * type names go at the head of the name list and a none-schema entry at the head of the owner
 * list, and the two selection handlers keep these paired. The isUpdating flag stops those handlers
 * from reacting to the control's own changes.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.CompilerServices;

using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Oracle.OracleData;
using JallaRel.DbTools.Controls;
using JallaRel.Data;

namespace JallaRel.DbTools.DbObjects.Oracle
{

	// ---------------------------------------------------------------------------
    // Name: OracleObjectNameControl
    // ---------------------------------------------------------------------------
    internal partial class OracleObjectNameControl : System.Windows.Forms.UserControl
    {
		// ---------------------------------------------------------------------------
		// Name: noneSchema
		// ---------------------------------------------------------------------------
		public static string noneSchema = DbTools.GlossaryRes.None;

		// ---------------------------------------------------------------------------
		// Name: objectTypes
		// ---------------------------------------------------------------------------
		public static string[] objectTypes = { "TABLES", "VIEW", "PACKAGE", "PROCEDURE",
												"FUNCTION", "SEQUENCE", "MATERIALIZED VIEW",
												"SYNONYM", "CLUSTER", "TYPE"};

		// ---------------------------------------------------------------------------
		// Name: objectTypes7
		// ---------------------------------------------------------------------------
		public static string[] objectTypes7 = {	"TABLES", "VIEW", "PACKAGE", "PROCEDURE",
												   "FUNCTION", "SEQUENCE", "SNAPSHOT",
												   "SYNONYM", "CLUSTER"};

		private IContainer components = null;
		// ---------------------------------------------------------------------------
		// Name: XmlSchema
		// ---------------------------------------------------------------------------		
		public static string XmlSchema = "XML SCHEMA";  

		// ---------------------------------------------------------------------------
		// Name: OracleObjectNameControl
		// ---------------------------------------------------------------------------
		public OracleObjectNameControl()
        {
            // InitializeComponent must run before ResStrings, which writes into the labels it
            // creates.
            InitializeComponent();            
            ResStrings();
            Font = WinUtils.FontTahoma;
            // Reading Handle forces the windows of both combo boxes to be created now, before the
            // control is first shown; the value itself is discarded.
            IntPtr h = this.cbName.Handle;
            h = this.cbOwner.Handle;
        }

        // ---------------------------------------------------------------------------
        // Name: Dispose
        // ---------------------------------------------------------------------------		
        protected override void Dispose(bool disposing)
        {
                // components is not assigned in InitializeComponent, so the null check guards the
                // release.
                if (disposing && components != null)
                    components.Dispose();

            base.Dispose (disposing);
        }

        // ---------------------------------------------------------------------------
        // Name: ConnectionSupport
        // ---------------------------------------------------------------------------
		[Browsable(false)]
        public IDataConnectionSupport ConnectionSupport
        {
            set
            {
                // Assigning the same connection again does nothing, so the lists and their
                // selections survive.
                if (this.connectionSupport != value)
                {
                // Everything cached for the previous connection is dropped first, including tables
                // in the data set, so names from one server never show under another.
                cbOwner.Items.Clear();
                cbName.Items.Clear();
                this.dataSet.Tables.Clear();
                    this.connectionSupport = value;
                    if (connectionSupport != null)
                    {
						cbOwner.Items.AddRange(connectionSupport.GetDatabaseNames(false));
                    }
                    // sqlNames belongs to this instance; clearing and refilling it here replaces
                    // this control's queries with this connection's version.
                    sqlNames.Clear();
                    if (connectionSupport == null)
                        return;

                    // Version numbers below 80000 get objectTypes7, where SNAPSHOT replaces
                    // MATERIALIZED VIEW at index 6 and TYPE is absent; for example 73000 picks
                    // objectTypes7 and 81700 picks objectTypes.
                    string[] objTypes = (connectionSupport.ServerVersionNumber < 80000) ? objectTypes7 : objectTypes;

                    // Keys are taken from the chosen array by index, so each query must stay
                    // aligned with that array's order; every query returns the name first and the
                    // owner second, sorted by name.
                    sqlNames.Add(objTypes[0], OracleMetaDataSql.GetTableNamesSqlText(connectionSupport.ServerVersionNumber));
                    sqlNames.Add(objTypes[1], "SELECT view_name, owner FROM sys.all_views ORDER BY 1");
                    sqlNames.Add(objTypes[2], "SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'PACKAGE' ORDER BY 1");
                    sqlNames.Add(objTypes[3], "SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'PROCEDURE' ORDER BY 1");
                    sqlNames.Add(objTypes[4], "SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'FUNCTION' ORDER BY 1");
                    sqlNames.Add(objTypes[5], "SELECT sequence_name, sequence_owner FROM sys.all_sequences ORDER BY 1");
                    // This query serves index 6 under either key, SNAPSHOT or MATERIALIZED VIEW.
                    sqlNames.Add(objTypes[6], "SELECT name, owner FROM sys.all_snapshots ORDER BY 1");
                    sqlNames.Add(objTypes[7], "SELECT synonym_name, owner FROM sys.all_synonyms WHERE table_name NOT LIKE '%/%' ORDER BY 1");
                    sqlNames.Add(objTypes[8], "SELECT c.cluster_name, owner FROM sys.all_clusters c order by 1");
                    // Guarded because objectTypes7 has only nine entries, so index 9 exists only
                    // in objectTypes.
                    if (connectionSupport.ServerVersionNumber >= 80000)
						sqlNames.Add(objTypes[9], "SELECT type_name, owner FROM sys.all_types WHERE typecode = 'OBJECT' ORDER BY 1");

					// The XML schema query is keyed by the XmlSchema constant rather than by an
					// array slot.
					if (connectionSupport.IsSupported("SupportsXmlSchemas"))
					{
						// Any connect mode other than Default reads DBA_XML_SCHEMAS; Default reads
						// ALL_XML_SCHEMAS.
						bool isSys = connectionSupport != null
							&& (JallaRel.Oracle.OracleConnectMode) connectionSupport.GetProperty("ConnectMode") != JallaRel.Oracle.OracleConnectMode.Default;

						sqlNames.Add(OracleObjectNameControl.XmlSchema, isSys
							? "SELECT schema_url, owner FROM SYS.DBA_XML_SCHEMAS order by 1"
							: "SELECT schema_url, owner FROM SYS.ALL_XML_SCHEMAS order by 1");
					}
				} 
            }
        }

        // ---------------------------------------------------------------------------
        // Name: ObjectType
        // ---------------------------------------------------------------------------
        public string ObjectType
        {
            get { return objectType; }
            set
            {
                // "TABLE" is turned into "TABLES", the key used in sqlNames, so callers may pass
                // either form.
                string newObjectType = (value == "TABLE") ? "TABLES" : value;
                // Only a real change triggers ReloadNames(true) for the new type.
                if (objectType != newObjectType)
                {
                    objectType = newObjectType;
                    ReloadNames(true);
                }
            }        
        }

		// ---------------------------------------------------------------------------
		// Name: ReadOnly
		// ---------------------------------------------------------------------------
		public bool ReadOnly
		{
			get { return readOnly; }
			set
			{
				// The flag drives Enabled on the control itself and on both lists.
				readOnly = value;
				Enabled = !readOnly;
				cbName.Enabled = !readOnly;
				cbOwner.Enabled = !readOnly;
			}
		}
        
        // ---------------------------------------------------------------------------
        // Name: ShowDataTypes
        // ---------------------------------------------------------------------------
        public bool ShowDataTypes
        {
            get { return showDataTypes; }
            set
            {
                if (showDataTypes != value)
                {
                    showDataTypes = value;

                    // With no connection the flag is only stored and the lists are left as they
                    // are, since the type names depend on the server version.
                    if (connectionSupport != null)
                        UpdateDataTypes();
                }
            }
        }
           
        // ---------------------------------------------------------------------------
        // Name: UpdateDataTypes
        // ---------------------------------------------------------------------------
        private void UpdateDataTypes()
        {
            string[] types = OracleColumnType.GetNames(connectionSupport.ServerVersionNumber);
            // After sorting, types[0] is the first name alphabetically; it is compared with the
            // head of the name list to tell whether the types are already there.
            Array.Sort(types);

            if (showDataTypes)
            {
                // A case-insensitive match between the list's first item and types[0] means the
                // types are taken as present, so they are not inserted twice.
                if (cbName.Items.Count == 0 || String.Compare((string)cbName.Items[0], types[0], true) != 0)
                {
                    if (dataTypes == null)
                        dataTypes = new ArrayList();
                    else
                        dataTypes.Clear();

                    // Walking backwards and inserting each accepted type at index 0 leaves them
                    // sorted ahead of existing names: sorted BLOB, CHAR, DATE are inserted as
                    // DATE, CHAR, BLOB and read BLOB, CHAR, DATE. Types refused by DataTypeAdding
                    // are skipped, so dataTypes.Count equals the number of type entries at the
                    // head.
                    for (int i = types.Length - 1; i >= 0; i--)
                        if (InvokeDataTypeAdding(types[i]))
                        {
                            dataTypes.Insert(0, types[i]);
                            cbName.Items.Insert(0, types[i]);
                        }

                    // Owner index 0 becomes the none-schema entry, which the selection handlers
                    // read as the data-type choice.
                    if ((string)cbOwner.Items[0] != noneSchema)
                    cbOwner.Items.Insert(0, noneSchema);
            }
            }
            else
            {
                // Removal runs only if types were added before; dataTypes stays null until they
                // first are.
                if (cbName.Items.Count != 0 && dataTypes != null)
                {
                    // Types were inserted at the head in order; each is removed only while it is
                    // still there, as the name list may have been cleared since.
                    for (int i = 0; i < dataTypes.Count; i++)
                        if (cbName.Items.Count != 0 && String.Compare((string)cbName.Items[0], (string)dataTypes[i], false) == 0)
                            cbName.Items.RemoveAt(0);

                    dataTypes.Clear();

                    // The none-schema owner entry leaves together with the types.
                    cbOwner.Items.Remove(noneSchema);
                }
            }
        }

        // ---------------------------------------------------------------------------
        // Name: SetDefaultObjectName
        // ---------------------------------------------------------------------------
        public void SetDefaultObjectName(string name)
        {
            // isUpdating keeps cbName_SelectedIndexChanged from switching the owner while the
            // selection is set here.
            isUpdating = true;
            if (cbName.Items.Contains(name))
            {
                cbName.SelectedItem = name;
            }
            else
            {
                // A name missing from the list replaces the whole list as a single entry, and
                // needToUpdate marks that the list does not hold the real names.
                cbName.Items.Clear();
                cbName.Items.Add(name);
                cbName.SelectedIndex = 0;
                needToUpdate = true;
            }
            isUpdating = false;
        }

        // ---------------------------------------------------------------------------
        // Name: DataTypeAdding
        // ---------------------------------------------------------------------------
        public event DataTypeAddingHandler DataTypeAdding;

        // ---------------------------------------------------------------------------
        // Name: InvokeDataTypeAdding
        // ---------------------------------------------------------------------------
        private bool InvokeDataTypeAdding(string typeName)
        {
            // With no subscribers every type is accepted; a handler can set Cancel to leave a type
            // out.
            if (DataTypeAdding != null)
            {
                DataTypeAddingEventArgs e = new DataTypeAddingEventArgs(typeName);
                DataTypeAdding(this, e);
                return e.Cancel == false;
            }
            return true;
        }

        // ---------------------------------------------------------------------------
        // Name: InitializeComponent
        // ---------------------------------------------------------------------------
        private void InitializeComponent()
        {
			this.lbName = new System.Windows.Forms.Label();
			this.cbName = new System.Windows.Forms.ComboBox();
			this.lbOwner = new System.Windows.Forms.Label();
			this.cbOwner = new System.Windows.Forms.ComboBox();
			this.dataSet = new System.Data.DataSet();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			this.SuspendLayout();
			// 
			// lbName
			// 
			this.lbName.AutoSize = true;
			this.lbName.Location = new System.Drawing.Point(0, 32);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(37, 14);
			this.lbName.TabIndex = 2;
			// 
			// cbName
			// 
			this.cbName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbName.Location = new System.Drawing.Point(80, 28);
			this.cbName.Name = "cbName";
			this.cbName.Size = new System.Drawing.Size(152, 21);
			this.cbName.TabIndex = 3;
			this.cbName.DropDown += new System.EventHandler(this.cbName_DropDown);
			this.cbName.SelectedIndexChanged += new System.EventHandler(this.cbName_SelectedIndexChanged);
			// 
			// lbOwner
			// 
			this.lbOwner.AutoSize = true;
			this.lbOwner.Location = new System.Drawing.Point(0, 4);
			this.lbOwner.Name = "lbOwner";
			this.lbOwner.Size = new System.Drawing.Size(47, 14);
			this.lbOwner.TabIndex = 0;
			// 
			// cbOwner
			// 
			this.cbOwner.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbOwner.Location = new System.Drawing.Point(80, 0);
			this.cbOwner.Name = "cbOwner";
			this.cbOwner.Size = new System.Drawing.Size(152, 21);
			this.cbOwner.TabIndex = 1;
			this.cbOwner.SelectedIndexChanged += new System.EventHandler(this.cbOwner_SelectedIndexChanged);
			// 
			// dataSet
			// 
			this.dataSet.DataSetName = "NewDataSet";
			// 
			// OracleObjectNameControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.cbOwner,
																		  this.lbOwner,
																		  this.cbName,
																		  this.lbName});
			this.Name = "OracleObjectNameControl";
			this.Size = new System.Drawing.Size(400, 52);
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			this.ResumeLayout(false);

		}
        #region labels

        // ---------------------------------------------------------------------------
        // Name: ResStrings
        // ---------------------------------------------------------------------------
        void ResStrings()
        {
			this.lbName.Text = OracleObjectEditorsRes.OracleObjectNameControl_lbNameText;
			this.lbOwner.Text = OracleObjectEditorsRes.OracleObjectNameControl_lbOwnerText;
        }

        // ---------------------------------------------------------------------------
        // Name: cbOwner_SelectedIndexChanged
        // ---------------------------------------------------------------------------	
        void cbOwner_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the none-schema entry only while data types are shown.
            if (showDataTypes && cbOwner.SelectedIndex == 0)
            {
                isUpdating = true;
                // The current name is saved because the list is about to be cleared; it is
                // reselected if it is one of the types, else the first type is selected.
                string name = this.cbName.Text;
                cbName.Items.Clear();
                // UpdateDataTypes finds the list empty and so inserts all accepted types again;
                // the none-schema entry is already at index 0 and is not added twice.
                UpdateDataTypes();
                if (cbName.Items.Contains(name))
                    cbName.SelectedItem = name;
                else
                    cbName.SelectedIndex = 0;
                isUpdating = false;
            }
            else if (cbName != null)
            { 
                // Any other owner empties the name list; cbName_DropDown reloads it for that owner
                // when it is next opened.
                cbName.SelectedIndex = -1;
                cbName.Items.Clear();
            }
            needToUpdate = true;
        }

        // ---------------------------------------------------------------------------
        // Name: cbName_SelectedIndexChanged
        // ---------------------------------------------------------------------------
        void cbName_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // An index below dataTypes.Count lies among the type entries at the head, so picking
            // one moves the owner to the none-schema entry, which rebuilds the list in
            // cbOwner_SelectedIndexChanged; isUpdating blocks this during selections made in code.
            if (!isUpdating && showDataTypes && cbName.SelectedIndex > -1 && cbName.SelectedIndex < dataTypes.Count
                           && cbOwner.SelectedIndex != 0)
                cbOwner.SelectedIndex = 0;
        }

        // ---------------------------------------------------------------------------
        // Name: cbName_DropDown
        // ---------------------------------------------------------------------------
        private void cbName_DropDown(object sender, System.EventArgs e)
        {
            // With types shown and none-schema selected the list holds only types and is not
            // reloaded; in every other case each drop-down calls ReloadNames(false).
            if (!showDataTypes || cbOwner.SelectedIndex != 0)
            ReloadNames(false);
        }
        #endregion

        #region data group
		/// <summary>
		/// Public so that an owning editor can subscribe to the lists' events and resize them.
		/// </summary>
		public System.Windows.Forms.Label lbName;
		public System.Windows.Forms.ComboBox cbName;
		public Label lbOwner;
		public ComboBox cbOwner;
		protected DataSet dataSet;
        #endregion data group

        // internal
        Hashtable sqlNames = new Hashtable();
        IDataConnectionSupport connectionSupport;
        bool showDataTypes;
        bool isUpdating;
		/// <summary>
		/// The type names currently inserted at the head of cbName, in list order; null until types
		/// are first shown.
		/// </summary>
		ArrayList dataTypes;
        string objectType = "";
        /// <summary>
        /// Starts true and is set again whenever the name list is replaced or emptied.
        /// </summary>
        bool needToUpdate = true;
		bool readOnly;
    }
}
