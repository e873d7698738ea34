/*
 * Edits a MySQL event. The General tab holds the enable, recurrent and drop-on-completion boxes,
 * the body and the comment. A second tab is registered against MysqlEventIntervalEditorPage.
 * LoadToControls copies the event's values into the controls. Each change handler writes one value
 * back to LocalEvent and calls OnDbObjectChanged, unless loading is set. When the window service
 * is loaded, the designer TextBox for the body is swapped for an SQL text editor, and the
 * clipboard and search calls forward to that body control.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils.Drawing;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MySqlEventEditor : DbObjectEditor, IClipboardUser, ITextSearchProvider
	{
		#region Fields
		private System.ComponentModel.Container components = null;
		
		private Crownwood.DotNetMagic.Controls.TabPage tpEvent;
		private CheckBox chkEnable;
		private CheckBox chkRecurrent;
		private CheckBox chkDropOnCompletion;
		private Label lbBody;
		private Control edBody;
		private Label lbComment;
		private TextBox edComment;
		#endregion

		#region Construction
		public MySqlEventEditor()
		{
			InitializeComponent();
			InitializeCaptions();

			// Keys the timing tab to its page type. OnChkRecurrentCheckedChanged looks up the same
			// entry by tpEvent.
			editorPages.Add(tpEvent, typeof(MysqlEventIntervalEditorPage));

			tpGeneral.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(DbObjectIcons.Event);
			tpEvent.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(DbObjectIcons.EventInterval);

			// Without this service, edBody stays the designer TextBox, and the ITextEditor checks
			// below find nothing to configure.
			if(ServiceManager.IsServiceLoaded(typeof(IWindowService)))
			{
				// body editor
				ITextEditor sqlEditor = (ITextEditor)ServiceManager.TextEditors.
					CreateEditor("InplaceSqlEditor");

				// edBody is passed by ref so the field can be pointed at the substitute editor.
				// Its TextChanged is then wired to the same handler the designer TextBox used.
				MiscUtils.SubstituteControl(sqlEditor, ref edBody, true);
				sqlEditor.TextChanged += new EventHandler(OnBodyEditTextChanged);				
			}
				
			objectCreated = MySqlSR.EventCreated;
			objectAltered = MySqlSR.EventAltered;

			// Help keywords are stored in the tabs' Tag. The SQL body editor shares the General
			// tab's keyword.
			tpGeneral.Tag = HelpKeywords.EventEditorGeneral;
			if(edBody is ITextEditor)
				(edBody as ITextEditor).HelpKeyword = HelpKeywords.EventEditorGeneral;

			tpEvent.Tag = HelpKeywords.EventEditorTiming;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
				components.Dispose();
			base.Dispose( disposing );
		}
		#endregion

		#region Properties
		/// <summary>
		/// Casts the base class's localObject, so this editor only works with a MySqlEvent.
		/// </summary>
		private MySqlEvent LocalEvent
		{
			get { return (MySqlEvent)this.localObject; }
		}
		#endregion

		#region Virtual members implementation
		/// <summary>
		/// Builds a syntax parser from the object's connection support, using the document moniker
		/// and the object's owner as the default database. The parser is attached only when the
		/// body is an ITextEditor.
		/// </summary>
		protected override void LoadToControls(JallaRel.DbTools.DbObjects.DbObject dbObject)
		{
			base.LoadToControls(dbObject);

			ITextEditor sqlEditor = edBody as ITextEditor;

			// setup CodeCompletionHost
			IDataConnectionSupport cs = dbObject.ConnectionSupport;
			
			ICodeSyntaxParser parser = cs.Factory.CreateObject("SyntaxParser") as ICodeSyntaxParser;
			parser.CompletionRepository.CodeCompletionProvider = cs.CompletionProvider;
			parser.DocumentMoniker = document.Moniker;
			parser.DefaultDatabase = dbObject.Owner;

			if(sqlEditor != null)
				sqlEditor.Parser = parser;

			edBody.Text = LocalEvent.Body;

			MySqlEvent ev = this.LocalEvent;
			chkEnable.Checked = ev.Enabled;
			chkRecurrent.Checked = ev.Recurrent;
			chkDropOnCompletion.Checked = ev.DropOnCompletion;

			this.edBody.Text = LocalEvent.Body;
			this.edComment.Text = LocalEvent.Comment;
		}
		#endregion

		#region Protected members
		/// <summary>
		/// Content width never drops below 400, so narrower controls keep the body and comment 384
		/// wide. A width of 600 gives 584. The body height fills down to 5 pixels above the
		/// bottom-anchored comment label.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			if(edBody != null)
			{
				chkEnable.Left = edName.Left + edName.Width + 16;

				int contentWidth = Width > 400 ? Width : 400;
				edBody.Width = edComment.Width = contentWidth - 16;

				edBody.Height = lbComment.Top - 5 - edBody.Top;
			}
		}
		#endregion

		#region ITextSearchProvider Members

		/// <summary>
		/// Search is offered only while the General tab is selected, and it is delegated to the
		/// body editor.
		/// </summary>
		public ITextSearchProvider GetSearchTarget()
		{
			if(tabControl.SelectedTab != tpGeneral)
				return null;

			return (this.edBody as ITextSearchProvider).GetSearchTarget();
		}

		public ITextSearchProvider GetNextTarget()
		{
			return null;
		}

		#endregion

		#region IClipboardUser Members

		/// <summary>
		/// The clipboard operations count as available only while the body editor has focus. Copy,
		/// Paste and Cut forward without checking that themselves.
		/// </summary>
		public bool CanCopy
		{
			get
			{ 
				return this.ActiveControl == this.edBody &&
					(this.edBody as IClipboardUser).CanCopy;
			}
		}

		public void Copy()
		{
			(this.edBody as IClipboardUser).Copy();
		}

		public bool CanPaste
		{
			get
			{
				return this.ActiveControl == this.edBody &&
					(this.edBody as IClipboardUser).CanPaste;
			}
		}

		public void Paste()
		{
			(this.edBody as IClipboardUser).Paste();
		}

		public bool CanCut
		{
			get
			{
				return this.ActiveControl == this.edBody &&
					(this.edBody as IClipboardUser).CanCut;
			}
		}

		public void Cut()
		{
			(this.edBody as IClipboardUser).Cut();
		}

		#endregion

		#region Event handlers
		/// <summary>
		/// Every handler here follows the same pattern: return while loading, write one value to
		/// LocalEvent, then call OnDbObjectChanged.
		/// </summary>
		private void OnBodyEditTextChanged(object sender, System.EventArgs e)
		{
			if(loading)
				return;

			LocalEvent.Body = edBody.Text;
			
			OnDbObjectChanged();
		}

		private void OnChkEnableCheckedChanged(object sender, System.EventArgs e)
		{
			if(loading)
				return;

			LocalEvent.Enabled = chkEnable.Checked;		
			OnDbObjectChanged();
		}

		private void OnChkDropOnCompletionCheckedChanged(object sender, System.EventArgs e)
		{
			if(loading)
				return;

			LocalEvent.DropOnCompletion = chkDropOnCompletion.Checked;
			OnDbObjectChanged();		
		}

		private void OnEdCommentTextChanged(object sender, System.EventArgs e)
		{
			if(loading)
				return;

			LocalEvent.Comment = edComment.Text;
			OnDbObjectChanged();		
		}

		/// <summary>
		/// Turning recurrence on with an empty interval seeds it with "1". Valid is then cleared on
		/// the tpEvent entry, but only when that entry is an EditorPage. The constructor stored a
		/// Type there, so until the entry is replaced nothing is marked.
		/// </summary>
		private void OnChkRecurrentCheckedChanged(object sender, System.EventArgs e)
		{
			if(loading)
				return;

			LocalEvent.Recurrent = chkRecurrent.Checked;
			if(LocalEvent.Recurrent && LocalEvent.Interval == string.Empty)
				LocalEvent.Interval = "1";

			EditorPage tpr = this.editorPages[this.tpEvent] as EditorPage;
			if(tpr != null)
				tpr.Valid = false;

			OnDbObjectChanged();	
		}
		#endregion

		#region Private members
		/// <summary>
		/// Designer setup. The body starts as a plain TextBox, and chkEnable and
		/// chkDropOnCompletion start checked.
		/// </summary>
		private void InitializeComponent()
		{
			this.tpEvent = new Crownwood.DotNetMagic.Controls.TabPage();
			this.lbBody = new System.Windows.Forms.Label();
			this.edBody = new System.Windows.Forms.TextBox();
			this.chkEnable = new System.Windows.Forms.CheckBox();
			this.chkRecurrent = new System.Windows.Forms.CheckBox();
			this.chkDropOnCompletion = new System.Windows.Forms.CheckBox();
			this.lbComment = new System.Windows.Forms.Label();
			this.edComment = new System.Windows.Forms.TextBox();
			this.tabControl.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			this.tpEvent.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.HideTabsMode = Crownwood.DotNetMagic.Controls.HideTabsModes.ShowAlways;
			this.tabControl.Size = new System.Drawing.Size(328, 296);
			this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] { this.tpEvent});
			// 
			// tpGeneral
			// 
			this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.chkEnable,
																						this.chkRecurrent,
																						this.chkDropOnCompletion,
																						this.edBody,
																						this.lbBody,
																						this.lbComment,
																						this.edComment});
			this.tpGeneral.Location = new System.Drawing.Point(1, 30);
			this.tpGeneral.Size = new System.Drawing.Size(326, 265);
			// 
			// tpEvent
			// 
			this.tpEvent.ImageIndex = 1;
			this.tpEvent.InactiveBackColor = System.Drawing.Color.Empty;
			this.tpEvent.InactiveBorderColor = System.Drawing.Color.Empty;
			this.tpEvent.InactiveForeColor = System.Drawing.Color.Empty;
			this.tpEvent.Location = new System.Drawing.Point(1, 30);
			this.tpEvent.Name = "tpEvent";
			this.tpEvent.SelectedBackColor = System.Drawing.Color.Empty;
			this.tpEvent.SelectedBorderColor = System.Drawing.Color.Empty;
			this.tpEvent.SelectedForeColor = System.Drawing.Color.Empty;
			this.tpEvent.Size = new System.Drawing.Size(326, 265);
			this.tpEvent.TabIndex = 3;
			// 
			// chkEnable
			// 
			this.chkEnable.Checked = true;
			this.chkEnable.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkEnable.Location = new System.Drawing.Point(264, 8);
			this.chkEnable.Name = "chkEnable";
			this.chkEnable.Size = new System.Drawing.Size(104, 21);
			this.chkEnable.TabIndex = 4;
			this.chkEnable.CheckedChanged += new System.EventHandler(this.OnChkEnableCheckedChanged);
			// 
			// chkRecurrent
			// 
			this.chkRecurrent.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkRecurrent.Location = new System.Drawing.Point(96, 68);
			this.chkRecurrent.Name = "chkRecurrent";
			this.chkRecurrent.Size = new System.Drawing.Size(180, 20);
			this.chkRecurrent.TabIndex = 5;
			this.chkRecurrent.CheckedChanged += new System.EventHandler(this.OnChkRecurrentCheckedChanged);
			// 
			// chkDropOnCompletion
			// 
			this.chkDropOnCompletion.Checked = true;
			this.chkDropOnCompletion.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDropOnCompletion.Location = new System.Drawing.Point(96, 96);
			this.chkDropOnCompletion.Name = "chkDropOnCompletion";
			this.chkDropOnCompletion.Size = new System.Drawing.Size(180, 21);
			this.chkDropOnCompletion.TabIndex = 6;
			this.chkDropOnCompletion.CheckedChanged += new System.EventHandler(this.OnChkDropOnCompletionCheckedChanged);
			// 
			// lbBody
			// 
			this.lbBody.AutoSize = true;
			this.lbBody.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbBody.Location = new System.Drawing.Point(16, 124);
			this.lbBody.Name = "lbBody";
			this.lbBody.Size = new System.Drawing.Size(72, 14);
			this.lbBody.TabIndex = 8;
			// 
			// edBody
			// 
			this.edBody.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.edBody.Location = new System.Drawing.Point(8, 144);
			this.edBody.Name = "edBody";
			this.edBody.Size = new System.Drawing.Size(312, 51);
			this.edBody.TabIndex = 9;
			this.edBody.TextChanged += new System.EventHandler(this.OnBodyEditTextChanged);
			// 
			// lbComment
			// 
			this.lbComment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lbComment.AutoSize = true;
			this.lbComment.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbComment.Location = new System.Drawing.Point(16, 215);
			this.lbComment.Name = "lbComment";
			this.lbComment.Size = new System.Drawing.Size(312, 14);
			this.lbComment.TabIndex = 10;
			// 
			// edComment
			// 
			this.edComment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.edComment.Location = new System.Drawing.Point(8, 235);
			this.edComment.Name = "edComment";
			this.edComment.Size = new System.Drawing.Size(312, 113);
			this.edComment.TabIndex = 10;
			this.edComment.TextChanged += new System.EventHandler(this.OnEdCommentTextChanged);
			// 
			// MySqlEventEditor
			// 
			this.Name = "MySqlEventEditor";
			this.tabControl.ResumeLayout(false);
			this.tpGeneral.ResumeLayout(false);
			this.tpEvent.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Captions and the timing tab title come from the resource class.
		/// </summary>
		private void InitializeCaptions()
		{
			this.chkDropOnCompletion.Text = MySqlObjectEditorsRes.MySqlEventEditor_chkDropOnCompletionText;
			this.tpEvent.Title = MySqlObjectEditorsRes.MySqlEventEditor_tpEventTitle;
			this.chkEnable.Text = MySqlObjectEditorsRes.MySqlEventEditor_chkEnableText;
			this.chkRecurrent.Text = MySqlObjectEditorsRes.MySqlEventEditor_chkRecurrentText;
			this.lbComment.Text = MySqlObjectEditorsRes.MySqlEventEditor_lbCommentText;
			this.lbBody.Text = MySqlObjectEditorsRes.MySqlEventEditor_lbBodyText;
		}
		#endregion
	}
}
