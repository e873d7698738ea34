/*
 * Adapts the generic table editor to MySQL: it adds an Options tab, maps the Constraints, Indexes
 * and Options tabs to MySQL editor page types, and sets help keywords per tab. The static
 * constructor creates the MySQL provider's "Factory" object, which must be both an IModule and an
 * ICommandTarget, and registers the shared and constraint command handlers on it once for the
 * type. The handlers are static and act on DbTableEditor.CurrentInstance, enabling constraint
 * commands only when the Constraints tab is selected and has a selected object. Column moves
 * depend on the server version number or on the document being new, and the comment box is
 * disabled for INNODB tables.
 */
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MySqlTableEditor: DbTableEditor
	{
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Extra tab created in InitializeComponent; its title comes from InitializeLocalization
		/// and its page type is set in the constructor.
		/// </summary>
		private Crownwood.DotNetMagic.Controls.TabPage tpOptions;

		static MySqlTableEditor()
		{
			// Runs once, before the type is first used; if the provider lookup or either cast
			// fails, the exception surfaces as a TypeInitializationException.
			IModule module = (IModule)ServiceManager.Providers[ConfigRes.MySqlProviderGuid].CreateObject("Factory");
			SetupUI((ICommandTarget)module, module.Info.CommandGroup);
		}

		public static void SetupUI(ICommandTarget commandTarget, string commandGroup)
		{
			// Base table-editor commands are registered first, then the four constraint commands,
			// each as a pair of execute and status handlers in the document group.
			DbTableEditor.SetupUI(commandTarget);
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditConstraint, ConfigRes.GroupDocument, new CommandHandler(CommandModifyConstraint_DoCommand), new CommandHandler(CommandModifyConstraint_QueryCommandStatus));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdNewForeignKey, ConfigRes.GroupDocument, new CommandHandler(CommandAddForeignKeyConstraint_DoCommand), new CommandHandler(CommandAddForeignKeyConstraint_QueryCommandStatus));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdNewPrimaryKey, ConfigRes.GroupDocument, new CommandHandler(CommandAddPrimaryKeyConstraint_DoCommand), new CommandHandler(CommandAddPrimaryKeyConstraint_QueryCommandStatus));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdDeleteConstraint, ConfigRes.GroupDocument, new CommandHandler(CommandDropConstraint_DoCommand), new CommandHandler(CommandDropConstraint_QueryCommandStatus));
		}

		public MySqlTableEditor(): base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			components = null;
			InitializeLocalization();
			// editorPages maps each tab to the page type the base editor uses for it.
			this.editorPages.Add(this.tpConstraints, typeof(MySqlTableConstraintsEditorPage));
			this.editorPages.Add(this.tpIndexes, typeof(MySqlTableIndexesEditorPage));
			this.editorPages.Add(this.tpOptions, typeof(MySqlTableOptionsEditorPage));
			// Runs after InitializeComponent, so this repository index replaces the index 3 set
			// there.
			this.tpOptions.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(119);
			//usability
			tpGeneral.Tag = HelpKeywords.TableEditorGeneral;
			tpIndexes.Tag = HelpKeywords.TableEditorIndexes;
			tpConstraints.Tag = HelpKeywords.TableEditorConstraints;
			tpOptions.Tag = HelpKeywords.TableEditorOptions;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void LoadToControls(DbObject localObject)
		{
			base.LoadToControls (localObject);
			// Replays a switch to General after loading so the comment box state matches the
			// loaded table's type; the old tab is passed as null because the handler ignores it.
			this.OnTabControlSelectionChanged(this.tabControl, null, tpGeneral);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MySqlTableEditor));
			this.tpOptions = new Crownwood.DotNetMagic.Controls.TabPage();
			((System.ComponentModel.ISupportInitialize)(this.dgColumns)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dtColumns)).BeginInit();
			this.tpIndexes.SuspendLayout();
			this.tpConstraints.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			this.tpOptions.SuspendLayout();
			this.SuspendLayout();
			this.dgColumns.Size = new System.Drawing.Size(392, 226);
			this.edName.Size = new System.Drawing.Size(167, 21);
			this.tpIndexes.Size = new System.Drawing.Size(392, 314);
			this.tpConstraints.Size = new System.Drawing.Size(392, 314);
			this.tabControl.Size = new System.Drawing.Size(392, 344);
			this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
			this.tpOptions});
			this.tabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.OnTabControlSelectionChanged);
			this.cbOwner.Size = new System.Drawing.Size(167, 21);
			this.tpGeneral.Selected = false;
			this.tpGeneral.Size = new System.Drawing.Size(392, 314);
			this.tpOptions.AutoScroll = true;
			this.tpOptions.ImageIndex = 3;
			this.tpOptions.ButtonColor = System.Drawing.Color.Empty;
			this.tpOptions.ButtonColorExtra1 = System.Drawing.Color.Empty;
			this.tpOptions.ButtonColorExtra2 = System.Drawing.Color.Empty;
			this.tpOptions.Location = new System.Drawing.Point(0, 30);
			this.tpOptions.Name = "tpOptions";
			this.tpOptions.ParentColor = System.Drawing.Color.Empty;
			this.tpOptions.SelectedForeColor = System.Drawing.Color.Empty;
			this.tpOptions.Size = new System.Drawing.Size(392, 314);
			this.tpOptions.SplitterColor = System.Drawing.Color.Empty;
			this.tpOptions.TabIndex = 3;
			// 
			// MySqlTableEditor
			// 
			this.Name = "MySqlTableEditor";
			this.Size = new System.Drawing.Size(392, 344);
			((System.ComponentModel.ISupportInitialize)(this.dgColumns)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dtColumns)).EndInit();
			this.tpIndexes.ResumeLayout(false);
			this.tpConstraints.ResumeLayout(false);
			this.tpGeneral.ResumeLayout(false);
			this.tpOptions.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		MySqlTable LocalTable
		{
			// A hard cast, so localObject must be a MySqlTable or null.
			get { return (MySqlTable)localObject; }
		}

		protected override bool CanInsertColumn()
		{
			return true;
		}

		protected override bool CanMoveColumn(bool down)
		{
			// With ServerVersionNumber at 40001 or above, moving follows the base rule; below it,
			// moving is allowed only while the document is new.
			bool isNewMySqlSupported = LocalTable.ConnectionSupport.ServerVersionNumber >= 40001;				
			return (isNewMySqlSupported || document.IsNew) && base.CanMoveColumn(down);
		}

		void OnTabControlSelectionChanged(object sender, Crownwood.DotNetMagic.Controls.TabPage oldTab, Crownwood.DotNetMagic.Controls.TabPage newTab)
		{
			if (newTab == tpGeneral)
				edComment.Enabled = LocalTable != null && LocalTable.TableType != "INNODB";
		}

		#region Localization
		private void InitializeLocalization()
		{
			tpOptions.Title = MySqlObjectEditorsRes.MySqlTableEditor_tpOptionsTitle;
		}
		#endregion

		#region Command handlers

		protected static void CommandAddForeignKeyConstraint_DoCommand(ICommand command, ref CommandStatus status)
		{
			((MySqlTableEditor)CurrentInstance).AddConstraint("ForeignKey");
		}

		protected static void CommandAddForeignKeyConstraint_QueryCommandStatus(ICommand command, ref CommandStatus status)
		{
			// A null CurrentInstance casts to null, so the command is disabled when no editor is
			// current.
			command.Enabled = ((MySqlTableEditor)CurrentInstance) != null;
		}

		protected static void CommandAddPrimaryKeyConstraint_DoCommand(ICommand command, ref CommandStatus status)
		{
			((MySqlTableEditor)CurrentInstance).AddConstraint("Primary");
		}

		protected static void CommandAddPrimaryKeyConstraint_QueryCommandStatus(ICommand command, ref CommandStatus status)
		{
			MySqlTableEditor editor = (MySqlTableEditor)CurrentInstance;
			// Adding a primary key is offered only while the table has none.
			command.Enabled = editor != null && !editor.HasPrimaryKey;
		}

		protected static void CommandDropConstraint_DoCommand(ICommand command, ref CommandStatus status)
		{
			MySqlTableEditor editor = (MySqlTableEditor)CurrentInstance;
			// Does nothing unless the active page is a constraints page.
			if (editor.activeEditorPage is DbTableConstraintsEditorPage)
				(editor.activeEditorPage as DbTableConstraintsEditorPage).DropConstraint();
		}

		protected static void CommandDropConstraint_QueryCommandStatus(ICommand command, ref CommandStatus status)
		{
			MySqlTableEditor editor = (MySqlTableEditor)CurrentInstance;
			// The editor null check comes first, so tabControl and activeEditorPage are only read
			// when an editor exists.
			command.Enabled = editor != null && editor.tabControl.SelectedTab == editor.tpConstraints && editor.activeEditorPage.SelectedObject != null;
		}

		protected static void CommandModifyConstraint_DoCommand(ICommand command, ref CommandStatus status)
		{
			MySqlTableEditor editor = (MySqlTableEditor)CurrentInstance;
			// Like dropping, modifying is passed to the constraints page only when that page is
			// active.
			if (editor.activeEditorPage is DbTableConstraintsEditorPage)
				(editor.activeEditorPage as DbTableConstraintsEditorPage).ModifyConstraint();
		}

		protected static void CommandModifyConstraint_QueryCommandStatus(ICommand command, ref CommandStatus status)
		{
			MySqlTableEditor editor = (MySqlTableEditor)CurrentInstance;
			command.Enabled = editor != null && editor.tabControl.SelectedTab == editor.tpConstraints && editor.activeEditorPage.SelectedObject != null;
		}
		#endregion
	}
}
