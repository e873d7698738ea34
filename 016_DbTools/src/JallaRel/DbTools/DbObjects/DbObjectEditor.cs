using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Base of the database object editors shown in an object document. The editor holds the
	/// document's object and a working copy (localObject) that its controls and pages change;
	/// ApplyChanges runs the script that brings the database to the copy and then copies it back
	/// onto the object. Pages are registered in editorPages by tab page, first as their type, and
	/// are created and loaded when their tab is first shown.
	/// </summary>
	public class DbObjectEditor : UserControl, IDbObjectEditor
	{
		protected const int MinWidth = 600;

		protected Crownwood.DotNetMagic.Controls.TabControl tabControl;
		protected Crownwood.DotNetMagic.Controls.TabPage tpGeneral;
		protected Label lbName;
		/// <summary>Public: provider pages lay out their controls against it.</summary>
		public TextBox edName;
		protected Label lbOwner;
		protected ComboBox cbOwner;

		/// <summary>Tab page to its EditorPage, or to the page's type until it is created.</summary>
		protected Hashtable editorPages = new Hashtable();
		protected EditorPage activeEditorPage;
		protected DbObject localObject;
		protected IDbObjectDocument document;

		/// <summary>The document the editor shows its object in (the Oracle editors read whether it is new).</summary>
		public IDbObjectDocument Document { get { return document; } }
		protected bool loading = true;
		protected bool saving;
		protected string objectCreated = string.Empty;
		protected string objectAltered = string.Empty;
		/// <summary>The statements run by the last ApplyChanges, for the SQL log.</summary>
		protected string outputBuffer = string.Empty;
		/// <summary>Set by editors whose objects are altered by dropping and creating them again.</summary>
		protected bool shouldDropBeforeAlter;
		/// <summary>How many statements the last ApplyChanges ran before it ended or failed.</summary>
		protected int executedStatementsCounter;
		/// <summary>Set by editors whose objects may have an empty name (a MySQL account).</summary>
		protected bool supportEmptyName;

		private DbObject dbObject;
		private string helpKeyword = string.Empty;

		public event EventHandler DbObjectChanged;

		public DbObjectEditor()
		{
			InitializeComponent();
			lbName.Text = ResourceStrings.ObjectEditorNameLabelText();
			lbOwner.Text = ResourceStrings.ObjectEditorOwnerLabelText();
			tpGeneral.Title = ResourceStrings.ObjectEditorGeneralTabTitle();
			tabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(OnSelectionChanged);
		}

		#region Properties

		public virtual string ContextName
		{
			get { return ConfigRes.ContextObjectView; }
		}

		public virtual string HelpKeyword
		{
			get { return helpKeyword; }
			set { helpKeyword = value; }
		}

		public DbObject LocalObject
		{
			get { return localObject; }
		}

		/// <summary>True while the controls are being filled from the object (the document sets it around a Reload).</summary>
		public bool Loading
		{
			get { return loading; }
			set { loading = value; }
		}

		#endregion

		#region IDbObjectEditor

		public virtual void Initialize(IDbObject dbObject, IDbObjectDocument document)
		{
			this.document = document;
			Reload(dbObject);
			// The page of the tab shown first (a security editor's general page) is created here;
			// the others when their tab is selected.
			if (tabControl.SelectedTab != null)
				OnTabPageChanged(tabControl.SelectedTab);
		}

		/// <summary>
		/// Takes the object (again) and loads a fresh working copy of it into the controls.
		/// </summary>
		public virtual void Reload(IDbObject dbObject)
		{
			DbObject newObject = (DbObject)dbObject;
			EnsureActivePageValid(newObject);
			this.dbObject = newObject;
			foreach (object page in new ArrayList(editorPages.Values))
				if (page is EditorPage)
					((EditorPage)page).Valid = false;
			// Loading lasts through the whole (derived) LoadToControls: control events raised meanwhile are not edits.
			bool wasLoading = loading;
			loading = true;
			try
			{
				LoadToControls((DbObject)newObject.Clone());
			}
			finally
			{
				loading = wasLoading && !Created;
			}
		}

		public virtual bool ConfirmApplyChanges()
		{
			if (localObject.Name == string.Empty && !supportEmptyName)
			{
				ServiceManager.Messages.ShowWarning(this, ErrorsRes.DbObjectEditor_EmptyName);
				edName.Focus();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Runs the script that creates the object or alters it to the working copy, then copies the
		/// working copy onto the object. Returns false when there was nothing to run.
		/// </summary>
		public virtual bool ApplyChanges()
		{
			saving = true;
			outputBuffer = string.Empty;
			executedStatementsCounter = 0;
			try
			{
				SaveControlsState();
				BeforeApplyChanges();
				bool created = localObject.IsNotCreated;
				string text = GetCurrentAlterText();
				if (text == null || text.Trim().Length == 0)
					return false;
				if (shouldDropBeforeAlter && !created)
				{
					ExecuteApplyChanges(dbObject.GetDropText(null));
					executedStatementsCounter++;
					text = localObject.GetDdlText(null);
				}
				ExecuteApplyChanges(text);
				executedStatementsCounter++;

				localObject.IsNotCreated = false;
				localObject.CopyTo(dbObject);
				AfterApplyChanges();
				QueryHelper.OutputTextToSqlLog(SqlType.SchemaObjectEditor, created ? objectCreated : objectAltered);
				return true;
			}
			finally
			{
				saving = false;
			}
		}

		public virtual string GetCurrentDdlText()
		{
			SaveControlsState();
			return localObject.GetDdlText(null);
		}

		public virtual string GetCurrentAlterText()
		{
			if (localObject.IsNotCreated)
				return localObject.GetDdlText(null);
			return localObject.GetAlterText(dbObject);
		}

		#endregion

		/// <summary>
		/// Describes the whole object, where the document described only its General part (until its text view is
		/// first shown). A working copy without edits is then taken again, so that it holds the parts just read.
		/// </summary>
		public virtual void FullDescribeObject()
		{
			if (dbObject == null || dbObject.IsNotCreated)
				return;
			dbObject.Describe(false);
			if (document == null || !document.Modified)
				Reload(dbObject);
		}

		/// <summary>
		/// The object as it stands in the database (the working copy's original).
		/// </summary>
		public DbObject GetDbObject()
		{
			return dbObject;
		}

		public virtual void OnDbObjectChanged()
		{
			if (DbObjectChanged != null)
				DbObjectChanged(this, EventArgs.Empty);
		}

		public void UpdateSelectedObject()
		{
			UpdateSelectedObjectByPage();
		}

		protected virtual void UpdateSelectedObjectByPage()
		{
			if (activeEditorPage != null && activeEditorPage.HasSelectedObject)
				UpdateSelectedObject(activeEditorPage.SelectedObject);
			else
				UpdateSelectedObject(localObject);
		}

		protected void UpdateSelectedObject(object selectedObject)
		{
			Tag = selectedObject;
			if (ServiceManager.IsServiceLoaded(typeof(IPropertyBrowserService)))
				ServiceManager.PropertyBrowser.UpdateSelectedObject();
		}

		#region Loading

		/// <summary>
		/// Shows the working copy: its name and owner, and every page already created.
		/// </summary>
		protected virtual void LoadToControls(DbObject localObject)
		{
			bool wasLoading = loading;
			loading = true;
			try
			{
				this.localObject = localObject;
				edName.Text = localObject.Name;
				edName.ReadOnly = !localObject.IsNotCreated && !localObject.CanRename;
				cbOwner.Items.Clear();
				if (localObject.Owner != null)
				{
					cbOwner.Items.Add(localObject.Owner);
					cbOwner.SelectedIndex = 0;
				}
				cbOwner.Enabled = localObject.IsNotCreated;
				foreach (object page in new ArrayList(editorPages.Values))
					if (page is EditorPage)
						LoadToControlsPage((EditorPage)page);
			}
			finally
			{
				loading = wasLoading;
			}
		}

		protected void LoadToControlsPage(EditorPage page)
		{
			page.Loading = true;
			try
			{
				page.LoadToControls(localObject);
				page.Valid = true;
				page.UpdateControls();
			}
			finally
			{
				page.Loading = false;
			}
		}

		/// <summary>
		/// Creates the page registered for the tab page, when only its type is registered yet;
		/// true when a page was created.
		/// </summary>
		protected virtual bool CreateEditorPage(Crownwood.DotNetMagic.Controls.TabPage tabPage)
		{
			Type pageType = editorPages[tabPage] as Type;
			if (pageType == null)
				return false;
			EditorPage page = (EditorPage)Activator.CreateInstance(pageType, new object[] { this });
			page.Dock = DockStyle.Fill;
			page.DbObjectChanged += new EventHandler(OnPageChanged);
			tabPage.Controls.Add(page);
			editorPages[tabPage] = page;
			return true;
		}

		/// <summary>
		/// Creates the tab page's editor page if needed and loads the working copy into it.
		/// </summary>
		protected void LoadEditorPage(Crownwood.DotNetMagic.Controls.TabPage tabPage)
		{
			CreateEditorPage(tabPage);
			EditorPage page = editorPages[tabPage] as EditorPage;
			if (page != null && !page.Valid && localObject != null)
				LoadToControlsPage(page);
		}

		/// <summary>
		/// Makes the tab page's editor page the active one, loading it first.
		/// </summary>
		protected virtual void OnTabPageChanged(Crownwood.DotNetMagic.Controls.TabPage tabPage)
		{
			LoadEditorPage(tabPage);
			activeEditorPage = editorPages[tabPage] as EditorPage;
			UpdateSelectedObject();
		}

		/// <summary>
		/// Checks the selected tab can show the object about to be loaded; false when it cannot.
		/// </summary>
		protected virtual bool EnsureActivePageValid(DbObject newDbObject)
		{
			return newDbObject != null;
		}

		#endregion

		#region Applying

		/// <summary>Takes the values the controls hold into the working copy.</summary>
		protected virtual void SaveControlsState()
		{
			if (!edName.ReadOnly)
				localObject.Name = edName.Text;
		}

		protected virtual void BeforeApplyChanges()
		{
			foreach (object page in editorPages.Values)
				if (page is EditorPage)
					((EditorPage)page).BeforeApplyChanges();
		}

		protected virtual void AfterApplyChanges()
		{
			foreach (object page in editorPages.Values)
				if (page is EditorPage)
					((EditorPage)page).AfterApplyChanges();
		}

		/// <summary>Runs one script on the object's connection.</summary>
		protected virtual void ExecuteApplyChanges(string text)
		{
			outputBuffer += text + Environment.NewLine;
			QueryHelper.ExecuteScript(SqlType.SchemaObjectEditor, localObject.ConnectionSupport, text);
		}

		#endregion

		#region Event handlers

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			loading = false;
		}

		private void OnSelectionChanged(Crownwood.DotNetMagic.Controls.TabControl sender,
			Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
		{
			if (newPage != null)
				OnTabPageChanged(newPage);
		}

		private void OnPageChanged(object sender, EventArgs e)
		{
			OnDbObjectChanged();
		}

		private void OnNameChanged(object sender, EventArgs e)
		{
			if (!loading && localObject != null)
			{
				localObject.Name = edName.Text;
				OnDbObjectChanged();
			}
		}

		#endregion

		private void InitializeComponent()
		{
			this.tabControl = new Crownwood.DotNetMagic.Controls.TabControl();
			this.tpGeneral = new Crownwood.DotNetMagic.Controls.TabPage();
			this.lbName = new Label();
			this.edName = new TextBox();
			this.lbOwner = new Label();
			this.cbOwner = new ComboBox();
			this.tabControl.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			this.SuspendLayout();
			this.lbOwner.AutoSize = true;
			this.lbOwner.Location = new Point(16, 12);
			this.lbOwner.Name = "lbOwner";
			this.cbOwner.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbOwner.Location = new Point(80, 8);
			this.cbOwner.Name = "cbOwner";
			this.cbOwner.Size = new Size(168, 21);
			this.cbOwner.TabIndex = 1;
			this.lbName.AutoSize = true;
			this.lbName.Location = new Point(16, 40);
			this.lbName.Name = "lbName";
			this.edName.Location = new Point(80, 36);
			this.edName.Name = "edName";
			this.edName.Size = new Size(168, 21);
			this.edName.TabIndex = 3;
			this.edName.TextChanged += new EventHandler(OnNameChanged);
			this.tpGeneral.Controls.AddRange(new Control[] { this.lbOwner, this.cbOwner, this.lbName, this.edName });
			this.tpGeneral.Name = "tpGeneral";
			this.tpGeneral.Size = new Size(MinWidth, 270);
			this.tabControl.Dock = DockStyle.Fill;
			this.tabControl.Name = "tabControl";
			this.tabControl.TabPages.Add(this.tpGeneral);
			this.Controls.Add(this.tabControl);
			this.Name = "DbObjectEditor";
			this.Size = new Size(MinWidth, 300);
			this.tpGeneral.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
