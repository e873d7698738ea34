/*
 * Lets the user pick tables for an export, optionally with a data-filter query, and writes the
 * selection back to the export wizard as a comma-separated name list. On its first call only,
 * LoadState builds an ObjectTreeSource from the wizard's connection and drives the tree through
 * chkShowAll_CheckedChanged. That handler picks the schema scope and either initializes or
 * rebuilds the tree. Refresh events, tree lock events and selection changes all raise
 * CanContinueChanged, because CanContinue depends on the selection count, the refresh state and
 * the querying flag. SaveState stops any refresh, then stores BuildObjectList's output and the
 * query text.
 */
namespace JallaRel.DbTools.Wizards.Export
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data;
	using System.Xml;
	using JallaRel.DbTools.Vs.Common;
	using JallaRel.DbTools.Utils;
	using JallaRel.DbTools.DbObjects.Oracle;
	using JallaRel.DbTools.DbObjects;
	using JallaRel.DbTools.Data;
	using JallaRel.DbTools.Data.Oracle;
	using JallaRel.DbTools.Controls;
	using JallaRel.DbTools.Controls.Split;
	using JallaRel.DbTools.DbEditors;
	using JallaRel.DbTools.DbEditors.Oracle;
	using JallaRel.XEditors;


	#region class ExportTablePage

	public class ExportTablePage : ScalableControl, IWizardPage
	{
		#region Private Members

		private ObjectSelectControl ocTables;
		private Button btQuery;
		private CheckBox chkShowAll;
		private Container components = null;
		/// <summary>
		/// Set between the tree's Lock and Unlock events. While true the page cannot continue and
		/// the schema check box is disabled.
		/// </summary>
		private bool querying;

		private SqlEditorDialog dlgQuery;

		private Font font1;
		private Font font2;
		/// <summary>
		/// Makes LoadState do its work only once per page instance.
		/// </summary>
		private bool first;

		private ExportWizard wizard;
		private ObjectTreeSource refresher;
		private EventHandler onRefresh;
		private NodeEventHandler onRefreshBegin;
		private AsyncErrorHandler onAsyncError;
		private EventHandler chkShowAll_Changed;
		/// <summary>
		/// True until the first chkShowAll_CheckedChanged, which calls InitializeTree instead of
		/// clearing and restarting the refresh.
		/// </summary>
		private bool firstRefresh;
		#endregion
		#region Constructor/Destructor

		public ExportTablePage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.TranslateUi();

			ocTables.LeftText	= WizardText.DatabaseTitle();
			ocTables.RightText	= WizardText.TablesTitle();

			// The handlers are kept in fields so the same delegate instances can later be
			// detached: from the old refresher in LoadState, and from chkShowAll while a toggle is
			// reverted.
			onRefreshBegin			= new NodeEventHandler(OnRefreshBegin);
			onRefresh				= new EventHandler(OnRefresh);
			onAsyncError			= new AsyncErrorHandler(OnAsyncError);
			chkShowAll_Changed		= new EventHandler(chkShowAll_CheckedChanged);
			chkShowAll.CheckedChanged += chkShowAll_Changed;
			WinUtils.FixFPU();

			// font1 is the regular button font and font2 its bold form; ExpandDialog switches
			// between them.
			font1 = new Font(btQuery.Font, FontStyle.Regular);
			font2 = new Font(font1, FontStyle.Bold);
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing) 
			{
				// Stops the tree's refresh before the components and the query dialog are
				// disposed.
				ocTables.StopRefresh(false);
				if (components != null)
					components.Dispose();
				if(dlgQuery!=null)dlgQuery.Dispose();

			}
			base.Dispose( disposing );
		}

		#endregion

		#region IWizardPage Members

		/// <summary>
		/// Заголовок страницы
		/// </summary>
		/// <value>Заголовок страницу</value>
		public string Caption
		{
			get{ return WizardText.TableSelectCaption();}
		}

		/// <summary>
		/// Описание страницы
		/// </summary>
		/// <value>Описание страницы</value>
		public string Description
		{
			get{ return WizardText.TableSelectDescription();}
		}

			/// <summary>
		/// Можно ли перейти к локдующей странице ?
		/// </summary>
		/// <value>
		/// <b>true</b>, если можно перейти к следующей странице,
		/// иначе <b>false</b>
		/// </value>
		public bool CanContinue
		{
			get
			{
				return ocTables.SelectedObjectsCount > 0 && !refresher.IsRefreshing && !querying;
			}
		}

		/// <summary>
		/// Индентификатор темы со справкой об странице
		/// </summary>
		/// <value>Индентификатор темы со страницей</value>
		public string HelpKeyword
		{
			get{ return OracleKeywords.ExportTable;}
		}

		private SchemaType SchemaType
		{
			get
			{
				SchemaType type;
				// Checked with a ServerSchema connection gives ServerSchema, checked otherwise
				// gives AllSchemas, and unchecked gives CurrentSchema.
				if(chkShowAll.Checked)
					if(wizard.GetDataConnection().SchemaType==SchemaType.ServerSchema)
						type = SchemaType.ServerSchema;
					else
						type = SchemaType.AllSchemas;
				else
					type = SchemaType.CurrentSchema;
				return type;
			}
		}

		/// <summary>
		/// Восстанавливает состояние страницы из мастера
		/// </summary>
		/// <param name="wizard">мастер</param>
		public void LoadState(IWizard wizard)
		{
			if(first)
				return;
			first = true;

			ExportWizard wiz = wizard as ExportWizard;
			if(wiz == null)
				return;

			this.wizard = wiz;
			if(refresher != null){
				refresher.RefreshStarted -= onRefreshBegin;
				refresher.Refreshed -= onRefresh;
				refresher.AsyncError -= onAsyncError;
			}
			// A new source is created on load. Any earlier one had its handlers removed above, so
			// its events no longer reach this page.
			refresher = new ObjectTreeSource( wiz.GetDataConnection() );
			firstRefresh = true;
			refresher.RefreshStarted += onRefreshBegin;
			refresher.Refreshed += onRefresh;
			refresher.AsyncError += onAsyncError;
	
			// Show-all starts checked unless the connection is CurrentSchema. Assigning Checked
			// its current value raises no CheckedChanged, so in that case the handler is called
			// directly; otherwise the assignment raises it. Either way the tree is built once.
			bool chkShowAllChecked = wiz.GetDataConnection().SchemaType!=SchemaType.CurrentSchema;
			if( chkShowAllChecked == chkShowAll.Checked ){
				chkShowAll_CheckedChanged(chkShowAll, null);
			}else{
				chkShowAll.Checked = chkShowAllChecked;
			}

			// Opens the tree at the wizard's schema when one is set.
			if(wiz.GetSchema() != null)
				ocTables.ExpandNodeByPath(wiz.GetSchema().Name);
		}

		/// <summary>
		/// Сохраняет состояние страницы в мастере
		/// </summary>
		/// <param name="wizard">мастер</param>
		public void SaveState(IWizard wizard)
		{
			ExportWizard wiz = wizard as ExportWizard;
			if(wiz == null)
				return;

			// The stop is bracketed by SetHeld(true) and SetHeld(false), with ImmediateChanges
			// raised after each so listeners see both states.
			wiz.SetHeld(true);
			OnImmediateChanges(EventArgs.Empty);
			ocTables.StopRefresh(true);
			wiz.SetHeld(false);
			OnImmediateChanges(EventArgs.Empty);

			// isOldMode is true when GetOracleVersion() returns less than 92060. The connection's
			// Database is passed as the current schema, so objects that all belong to it get short
			// names.
			wiz.SetTableNames(BuildObjectList(wiz.GetOracleVersion()<92060, wiz.GetDataConnection().Database, ocTables.SelectedObjects, false));

			// Without an opened dialog the stored query is empty, which keeps Direct available on
			// the options page in Table mode.
			if(dlgQuery != null)
				wiz.SetQuery(dlgQuery.txtQuery.Text);
			else
				wiz.SetQuery(string.Empty);
		}

		public void LoadFromXml(XmlTextReader reader)
		{}
		
		public void SaveToXml(XmlTextWriter writer){
		}
	
			#region Events

		public event EventHandler CanContinueChanged;

		public event EventHandler ImmediateChanges;

		protected virtual void OnCanContinueChanged(EventArgs e) 
		{if(CanContinueChanged!=null)CanContinueChanged(this, e);}

		protected virtual void OnImmediateChanges(EventArgs e) 
		{if(ImmediateChanges!=null)ImmediateChanges(this, e);}

		#endregion

		#endregion
		#region Support

		private void ExpandDialog()
		{
			// Bold button text marks that a non-empty filter query is set.
			if(dlgQuery!=null)
			{
				if(dlgQuery.txtQuery.Text.Length>0)
					btQuery.Font = font2;
				else
					btQuery.Font = font1;
			}
		}

		/// <summary>
		/// Flattens selected, a Hashtable whose values are SortedLists of INode, into their
		/// NodeObjects, then joins their formatted names. Short names are used only when all
		/// objects share one owner equal to currentSchema, or when the caller passes
		/// notCompareSchemings as true. Otherwise every entry uses the full name.
		/// </summary>
		internal static string BuildObjectList(bool isOldMode, string currentSchema, 
			Hashtable selected, bool notCompareSchemings)
		{
			// Create an array of selected objects
			ArrayList objects = new ArrayList();
			foreach(DictionaryEntry entry in selected)
				foreach(DictionaryEntry r in (SortedList)entry.Value)
					objects.Add(((INode)r.Value).NodeObject);

			if(objects.Count == 0)
				return string.Empty;

			// Check if all selected objects in one schema
			if(!notCompareSchemings){
				bool once = true;
				string schema = ((IDbObject)objects[0]).Owner;
				foreach(IDbObject dbObject in objects)
					if(dbObject.Owner != schema){
						once = false;
						break;
					}

				notCompareSchemings = once;

				// Sorting happens only when owners differ. A single-owner list keeps the
				// enumeration order of the Hashtable and its SortedLists.
				if(!notCompareSchemings)
					objects.Sort(new ObjectNameComparer());

				notCompareSchemings = notCompareSchemings && schema == currentSchema;
			}

			// Add base names or owner.name
			for(int i = 0; i < objects.Count; i++)
				objects[i] = FormatObjectEntry((IDbObject)objects[i], isOldMode, !notCompareSchemings);

			string result = string.Empty;
			foreach(string item in objects)
				result += item;

			// Each entry ends in ", ", so the trailing two characters are dropped. Example: "EMP,
			// " and "DEPT, " join to "EMP, DEPT, " and become "EMP, DEPT".
			if(result.Length >= 2)
				result = result.Remove(result.Length - 2, 2);

			return result;
		}

		/// <summary>
		/// Appends ", " to every entry and wraps it in single quotes when GetNameForQuery reports
		/// that it needed escaping.
		/// </summary>
		internal static string FormatObjectEntry(IDbObject obj, bool isOldMode, bool useFullName)
		{
			bool flag;
			string result = GetNameForQuery(obj, isOldMode, useFullName, out flag);

			if(flag)
				result = "'" + result + "'";

			return result + ", ";
		}

		/// <summary>
		/// A name is escaped when Validate returns something different from obj.Name, or, for full
		/// names, from obj.Owner. Unchanged names come back as Name or FullName without escaping.
		/// </summary>
		private static string GetNameForQuery(IDbObject obj, bool isOldMode, bool useFullName, out bool escapeChars)
		{
			escapeChars = false;
			// obj.Name
			string validName = OracleNameConverter.Instance.Validate(obj.Name, ValidateOptions.UpperCaseWhenNoQuotes);
			bool nameWasChanged = obj.Name != validName;

			bool schemaWasChanged = useFullName;
			if(useFullName)
				schemaWasChanged = obj.Owner != OracleNameConverter.Instance.Validate(obj.Owner, ValidateOptions.UpperCaseWhenNoQuotes);

			if( !nameWasChanged && !schemaWasChanged ){
				return useFullName ? obj.FullName : obj.Name;
			}


			// (changed)
			escapeChars = true;
			// Old mode puts the name, or owner and name joined by a dot, inside double quotes.
			// With FormatObjectEntry's single quotes, a short name N becomes '"N"', followed by ",
			// ". New mode returns FullName or the validated name.
			if( isOldMode ){
				return useFullName ?
					string.Format("\"{0}.{1}\"", obj.Owner, obj.Name) :
					string.Format("\"{0}\""		, obj.Name);
			}else{
				return useFullName ? obj.FullName : validName;
			}
		}

		#endregion
		#region Windows.Form generated code

		private void InitializeComponent()
		{
			this.ocTables = new ObjectSelectControl();
			this.btQuery = new Button();
			this.chkShowAll = new CheckBox();

			this.SuspendLayout();
			
			// ocTables
			this.ocTables.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
			this.ocTables.Location = new Point(8, 0);
			this.ocTables.Name = "ocTables";
			this.ocTables.ShowHeader = true;
			this.ocTables.Size = new Size(484, 232);
			this.ocTables.TabIndex = 0;
			this.ocTables.UseFullName = true;
			this.ocTables.Lock += new EventHandler(this.ocTables_Lock);
			this.ocTables.Unlock += new EventHandler(this.ocTables_Unlock);
			this.ocTables.SelectedObjectsChanged += new EventHandler(this.ocTables_SelectedObjectsChanged);
			// btQuery
			this.btQuery.FlatStyle = FlatStyle.System;
			this.btQuery.Location = new Point(268, 240);
			this.btQuery.Name = "btQuery";
			this.btQuery.Size = new Size(224, 21);
			this.btQuery.TabIndex = 2;
			this.btQuery.Click += new EventHandler(this.btQuery_Click);
			// chkShowAll
			this.chkShowAll.FlatStyle = FlatStyle.System;
			this.chkShowAll.Location = new Point(8, 240);
			this.chkShowAll.Name = "chkShowAll";
			this.chkShowAll.Size = new Size(206, 16);
			this.chkShowAll.TabIndex = 1;
			this.Controls.AddRange(new Control[] { this.ocTables, this.chkShowAll, this.btQuery });

			this.Location = new Point(0, 72);
			this.Name = "ExportTablePage";
			this.Size = new Size(500, 270);

			this.ResumeLayout(false);
		}

		#endregion
		#region Localization

		private void TranslateUi(){
			btQuery.Text		= CheckBoxTexts.DataFilter();
			chkShowAll.Text		= CheckBoxTexts.AllSchemas();
		}
		#endregion
		#region Events

		private void btQuery_Click(object sender, EventArgs e)
		{
			// The dialog is created on the first click with the wizard's connection and then
			// reused, so its text persists across clicks.
			if(dlgQuery == null)
				dlgQuery = new SqlEditorDialog(wizard.GetDataConnection());

			string oldValue = dlgQuery.txtQuery.Text;
			// Cancel restores the text from before the dialog opened, discarding the edits.
			if(dlgQuery.ShowDialog(FindForm()) == DialogResult.Cancel)
			{
				dlgQuery.txtQuery.Text = oldValue;
				return;
			}

			ExpandDialog();
		}

		private void chkShowAll_CheckedChanged(object sender, EventArgs e)
		{
			// A toggle during a refresh is reverted with the handler detached, so the revert does
			// not re-enter this method.
			if(refresher.IsRefreshing){
				chkShowAll.CheckedChanged -= chkShowAll_Changed;
				chkShowAll.Checked = !chkShowAll.Checked;
				chkShowAll.CheckedChanged += chkShowAll_Changed;
				return;
			}

			// The wait indicator covers the whole call and is stopped in finally, even when an
			// exception is handled.
			ServiceManager.Wait.Start();
			try
			{
				refresher.SchemaType = SchemaType;
				if(firstRefresh)
				{
					ocTables.InitializeTree(refresher);
					firstRefresh = false;
				}
				else
				{
					// Later toggles clear the shown objects and the source's hierarchy before
					// starting a fresh refresh with the new SchemaType.
					ocTables.ClearObjects();
					refresher.ClearHierarchy();
					refresher.StartRefresh(null);
				}
			}
			catch(Exception ex)
			{
				ServiceManager.HandleException( this, ex );
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		private void OnRefreshBegin( object sender, NodeEventArgs e ){
			OnCanContinueChanged(EventArgs.Empty);
			// The schema scope cannot change while a refresh runs; OnRefresh and OnAsyncError
			// re-enable it.
			chkShowAll.Enabled = false;
		}
		private void OnRefresh( object sender, EventArgs e ){
			OnCanContinueChanged(EventArgs.Empty);
			chkShowAll.Enabled = true;
		}
		private void OnAsyncError( object sender, AsyncExceptionEventArgs e ){
			OnCanContinueChanged(EventArgs.Empty);
			chkShowAll.Enabled = true;
		}
		private void ocTables_SelectedObjectsChanged(object sender, EventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void ocTables_Lock(object sender, EventArgs e)
		{
			chkShowAll.Enabled = false;
			querying = true;
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void ocTables_Unlock(object sender, EventArgs e)
		{
			chkShowAll.Enabled = true;
			querying = false;
			OnCanContinueChanged(EventArgs.Empty);
		}
		#endregion
	}
		#endregion
}
