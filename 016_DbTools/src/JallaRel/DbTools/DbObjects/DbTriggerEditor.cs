/*
 * Edits a trigger on two tabs: General holds the table name and body, and Event is handled by
 * DbTriggerEventEditorPage. When a window service is loaded, the designer's TextBox body is
 * replaced by an in-place SQL editor. Clipboard, text search and status-bar requests are passed on
 * to that body control while the General tab is active. Change handlers write the body and table
 * name to the DbTrigger and raise OnDbObjectChanged unless the base class's loading flag is set.
 */
namespace JallaRel.DbTools.DbObjects
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using Crownwood.DotNetMagic.Controls;
	using JallaRel.DbTools.Utils;

	public class DbTriggerEditor : DbObjectEditor, IClipboardUser, ITextSearchProvider,
		IStatusBarUser
	{
		#region Constructor

		public DbTriggerEditor()
		{
			InitializeComponent();
			UpdateLanguage();
			editorPages.Add(tpEvent, typeof(DbTriggerEventEditorPage));
			tpGeneral.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(Utils.ImageConsts.Trigger);
			tpEvent.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(Utils.ImageConsts.TriggerIcon);
			// Without a window service, edBody remains the designer's TextBox.
			if (ServiceManager.IsServiceLoaded(typeof(IWindowService)))
			{
				ITextEditor edBodyEditor = (ITextEditor)ServiceManager.TextEditors.CreateEditor("InplaceSqlEditor");
				MiscUtils.SubstituteControl(edBodyEditor, ref edBody, true);
				// The substitute editor is given the same TextChanged handler and help keyword as
				// the body it replaces.
				edBodyEditor.TextChanged += new EventHandler(EdBodyTextChanged);
				edBodyEditor.HelpKeyword = HelpKeyword;
			}
			objectCreated = StringsRes.TriggerCreated;
			objectAltered = StringsRes.TriggerAltered;
			tabControl.SelectionChanged += new SelectTabHandler(TabControlSelectionChanged);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#endregion

		#region Properties

		public override string ContextName
		{
			get {return ConfigRes.CodeObjectContext;}
		}

		private DbTrigger LocalTrigger
		{
			get {return (DbTrigger)localObject;}
		}

		#endregion

		#region Methods

		protected override void LoadToControls(DbObject dbObject)
		{
			base.LoadToControls(dbObject);
			ITextEditor edit = edBody as ITextEditor;
			IDataConnectionSupport config = dbObject.ConnectionSupport;
			// A new parser from the connection's factory gets the completion provider, the
			// document moniker and the object's owner as default database. This happens before the
			// body text is assigned.
			ICodeSyntaxParser parser = config.Factory.CreateObject("SyntaxParser") as ICodeSyntaxParser;
			parser.CompletionRepository.CodeCompletionProvider = config.CompletionProvider;
			parser.DocumentMoniker = document.Moniker;
			parser.DefaultDatabase = dbObject.Owner;
			edit.Parser = parser;
			edBody.Text = LocalTrigger.Body;
			// The table can be chosen only for a trigger that does not exist yet.
			cbTableName.Enabled = dbObject.IsNotCreated;
		}

		protected virtual void ResetControls()
		{
			// The cast yields null if the Event page holds no DbTriggerEventEditorPage, and then
			// nothing is reset.
			DbTriggerEventEditorPage eventPage = editorPages[tpEvent] as DbTriggerEventEditorPage;
			if (eventPage != null)
			{
				eventPage.ResetControls();
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Height is floored at 250 before the body is sized. Height 200 gives a body 80 high
			// (250 − 170), and Height 400 gives 230.
			int h = Height < 250 ? 250 : Height;
			// The null checks let resizes that arrive before InitializeComponent has created the
			// controls pass without error.
			if (cbTableName != null)
			{
				cbTableName.Width = cbOwner.Width;
			}
			if (edBody != null)
			{
				edBody.Width = Width - 16;
				edBody.Height = h - 170;
			}
		}

		#region IClipboard Members

		/// <summary>
		/// Each Can property is true only while the body has focus and reports the same ability
		/// itself. The Copy, Paste and Cut actions forward to the body without that check.
		/// </summary>
		public bool CanCopy
		{
			get {return ActiveControl == edBody && ((IClipboardUser)edBody).CanCopy;}
		}

		public void Copy()
		{
			((IClipboardUser)edBody).Copy();
		}

		public bool CanPaste
		{
			get {return ActiveControl == edBody && ((IClipboardUser)edBody).CanPaste;}
		}

		public void Paste()
		{
			((IClipboardUser)edBody).Paste();
		}

		public bool CanCut
		{
			get {return ActiveControl == edBody && ((IClipboardUser)edBody).CanCut;}
		}

		public void Cut()
		{
			((IClipboardUser)edBody).Cut();
		}

		#endregion

		#region ITextSearchProvider Members

		public virtual ITextSearchProvider GetSearchTarget()
		{
			// Text search is offered only on the General tab. GetNextTarget returns null, so the
			// body is the only target.
			if (tabControl.SelectedTab != tpGeneral)
				return null;

			return (edBody as ITextSearchProvider).GetSearchTarget();
		}

		public ITextSearchProvider GetNextTarget()
		{
			return null;
		}

        #endregion

		#region IStatusBarUser Members

		/// <summary>
		/// The status bar is used only on the General tab, and the setter ignores any value.
		/// </summary>
		public virtual bool UseStatusBar
		{
			get {return tabControl.SelectedTab == tpGeneral;}
			set {}
		}

		public virtual void SetInfo()
		{
			// Off the General tab, or when the body is not a status-bar user, the bar is cleared
			// to the Ready text.
			if (tabControl.SelectedTab == tpGeneral && edBody is IStatusBarUser)
				((IStatusBarUser)edBody).SetInfo();
			else
			{
				ServiceManager.StatusBar.Clear();
				ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
			}
		}

		#endregion

		#endregion

		#region Windows Forms Designer generated code

		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DbTriggerEditor));
            this.tpEvent = new Crownwood.DotNetMagic.Controls.TabPage();
            this.lbBody = new System.Windows.Forms.Label();
            this.edBody = new System.Windows.Forms.TextBox();
            this.lbTableName = new System.Windows.Forms.Label();
            this.cbTableName = new System.Windows.Forms.ComboBox();
            this.tabControl.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.tpEvent.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.HideTabsMode = Crownwood.DotNetMagic.Controls.HideTabsModes.ShowAlways;
            this.tabControl.Size = new System.Drawing.Size(328, 296);
            this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
                                                                                               this.tpEvent});
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                     this.lbTableName,
                                                                                     this.cbTableName,
                                                                                     this.edBody,
                                                                                     this.lbBody});
            this.tpGeneral.Location = new System.Drawing.Point(1, 30);
            this.tpGeneral.Size = new System.Drawing.Size(326, 265);
            // 
            // tpEvent
            // 
            this.tpEvent.ImageIndex = 1;
            this.tpEvent.InactiveBackColor = System.Drawing.Color.Empty;
            this.tpEvent.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.tpEvent.InactiveTextColor = System.Drawing.Color.Empty;
            this.tpEvent.Location = new System.Drawing.Point(1, 30);
            this.tpEvent.Name = "tpEvent";
            this.tpEvent.SelectBackColor = System.Drawing.Color.Empty;
            this.tpEvent.SelectTextBackColor = System.Drawing.Color.Empty;
            this.tpEvent.SelectTextColor = System.Drawing.Color.Empty;
            this.tpEvent.Size = new System.Drawing.Size(326, 265);
            this.tpEvent.TabIndex = 3;
            // 
            // lbBody
            // 
            this.lbBody.AutoSize = true;
            this.lbBody.Location = new System.Drawing.Point(16, 96);
            this.lbBody.Name = "lbBody";
            this.lbBody.Size = new System.Drawing.Size(72, 14);
            this.lbBody.TabIndex = 7;
            // 
            // edBody
            // 
            this.edBody.Location = new System.Drawing.Point(8, 116);
            this.edBody.Name = "edBody";
            this.edBody.Size = new System.Drawing.Size(312, 141);
            this.edBody.TabIndex = 6;
            this.edBody.TextChanged += new System.EventHandler(this.EdBodyTextChanged);
            // 
            // lbTableName
            // 
            this.lbTableName.AutoSize = true;
            this.lbTableName.Location = new System.Drawing.Point(16, 68);
            this.lbTableName.Name = "lbTableName";
            this.lbTableName.Size = new System.Drawing.Size(72, 14);
            this.lbTableName.TabIndex = 4;
            // 
            // cbTableName
            // 
            this.cbTableName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTableName.Location = new System.Drawing.Point(80, 64);
            this.cbTableName.Name = "cbTableName";
            this.cbTableName.Size = new System.Drawing.Size(168, 21);
            this.cbTableName.TabIndex = 5;
            this.cbTableName.SelectedIndexChanged += new System.EventHandler(this.CbTableNameSelectedIndexChanged);
            // 
            // DbTriggerEditor
            // 
            this.Name = "DbTriggerEditor";
            this.tabControl.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.tpEvent.ResumeLayout(false);
            this.ResumeLayout(false);
		}
		#endregion

		protected Crownwood.DotNetMagic.Controls.TabPage tpEvent;
		protected Label lbBody;
		protected Control edBody;
		protected Label lbTableName;
		protected ComboBox cbTableName;
		private System.ComponentModel.IContainer components;

		private void UpdateLanguage()
		{
			tpEvent.Title = ResourceStrings.TriggerEventTabTitle();
			this.lbBody.Text = ResourceStrings.TriggerBodyLabelText();
			this.lbTableName.Text = ResourceStrings.TriggerTableNameLabelText();
		}

		private void EdBodyTextChanged(object sender, EventArgs e)
		{
			// The loading guard keeps LoadToControls from marking the trigger changed when it
			// fills the body.
			if (!loading)
			{
				LocalTrigger.Body = edBody.Text;
				OnDbObjectChanged();
			}
		}

		private void CbTableNameSelectedIndexChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				// SelectedItem is cast as a string, so the combo is expected to hold table names
				// as strings.
				LocalTrigger.TableName = (string)cbTableName.SelectedItem;
				OnDbObjectChanged();
			}
		}

		private void TabControlSelectionChanged(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
		{
			// Switching tabs refreshes the status bar, because SetInfo's output depends on which
			// tab is selected.
			if (!loading)
				this.SetInfo();
		}
	}
}
