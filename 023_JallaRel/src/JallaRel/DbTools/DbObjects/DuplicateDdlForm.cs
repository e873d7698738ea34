/*
 * Hosts an SQL editor that shows generated DDL text so the user can review and edit it before
 * running it. The caller passes in the text, a CreateNewObject callback and the provider factory.
 * The constructor swaps the designer's RichTextBox for an in-place SQL editor and attaches the
 * provider's syntax parser to it. On OK, the edited text goes to the callback, and the dialog
 * stays open if the callback throws.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects
{
	internal class DuplicateDdlForm : SizeableDialog
	{
		private System.Windows.Forms.Panel pnBottom;
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.Button btCancel;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Control edDdlText;
        private System.Windows.Forms.Button btHelp;

        /// <summary>
        /// Callback that receives the final DDL text when OK is clicked. It is only assigned by the
        /// three-argument constructor.
        /// </summary>
        private CreateNewObject? createNewObject;

        public DuplicateDdlForm()
		{
            InitializeComponent();
            InitAmbientProperties();

            HelpKeyword = CommonHelpKeywords.DuplicateDdlForm;
		}

        public DuplicateDdlForm(string ddlText, CreateNewObject createObject, IDatabaseProviderObjectFactory factory)
            : this()
        {
            ITextEditor textEditor = (ITextEditor)ServiceManager.TextEditors!.CreateEditor("InplaceSqlEditor")!;
            // edDdlText is passed by ref, so from here on DdlText and btOk_Click use whatever
            // control the field holds after the substitution.
            MiscUtils.SubstituteControl(textEditor, ref edDdlText, false);
            textEditor.HelpKeyword = CommonHelpKeywords.DuplicateDdlForm;

            SqlSyntaxParser syntaxParser = (SqlSyntaxParser)factory.CreateObject("SyntaxParser");
            syntaxParser.DocumentMoniker = "InplaceSqlEditor";
            textEditor.Parser = syntaxParser;
            // The `as` cast yields null for other connection types, and then code completion is
            // not set up.
            DataConnectionSupport connection = ServiceManager.Connections!.CurrentConnection!.ConnectionSupport as DataConnectionSupport;
            if (connection is not null)
                ((syntaxParser.CompletionRepository as JallaRel.DbTools.IntelliSense.SqlCompletionRepository)!).CodeCompletionProvider = connection.CompletionProvider;

            this.createNewObject = createObject;
            // Set after the substitution so the text lands in the SQL editor rather than in the
            // discarded RichTextBox.
            DdlText = ddlText;
            LayoutInfo = LayoutInfo.WithoutFormSize;
        }

        protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

        public string DdlText
        {
            get
            {
                return edDdlText.Text;
            }
            set
            {
                edDdlText.Text = value;
            }
        }

		private void InitializeComponent()
		{
            btOk = new System.Windows.Forms.Button();
            btCancel = new System.Windows.Forms.Button();
            pnBottom = new System.Windows.Forms.Panel();
            edDdlText = new System.Windows.Forms.RichTextBox();
            this.btHelp = new System.Windows.Forms.Button();
            pnBottom.SuspendLayout();
            SuspendLayout();
            // 
            // btOk
            // 
            btOk!.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            btOk.Location = new System.Drawing.Point(256, 13);
            btOk.Name = "btOk";
            btOk.TabIndex = 5;
            btOk.Click += new System.EventHandler(btOk_Click);
            // 
            // btCancel
            // 
            btCancel!.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            btCancel.Location = new System.Drawing.Point(336, 13);
            btCancel.Name = "btCancel";
            btCancel.TabIndex = 6;
            // 
            // pnBottom
            // 
            pnBottom!.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                               btCancel,
                                                                               btOk,
                                                                               btHelp});
            pnBottom.Dock = DockStyle.Bottom;
            pnBottom.Location = new System.Drawing.Point(0, 252);
            pnBottom.Name = "pnBottom";
            pnBottom.Size = new System.Drawing.Size(500, 48);
            pnBottom.TabIndex = 1;
            // 
            // edDdlText
            // 
            edDdlText!.Dock = DockStyle.Fill;
            edDdlText.Name = "edDdlText";
            edDdlText.Size = new System.Drawing.Size(500, 252);
            edDdlText.TabIndex = 0;
            // 
            // btHelp
            // 
            this.btHelp!.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btHelp.Location = new System.Drawing.Point(416, 13);
            this.btHelp.Name = "btHelp";
            this.btHelp.TabIndex = 7;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // DuplicateDdlForm
            // 
            AcceptButton = btOk;
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            CancelButton = btCancel;
            ClientSize = new System.Drawing.Size(500, 300);
            Controls.Add(edDdlText);
            Controls.Add(pnBottom);
            MinimumSize += new System.Drawing.Size(265, 250);
            Name = "DuplicateDdlForm";
            pnBottom.ResumeLayout(false);
            ResumeLayout(false);

		}

        void InitAmbientProperties()
        {
            btOk!.Text = CommonRes.CommonRes.DuplicateDdlForm_btOkText;
            btCancel!.Text = CommonRes.CommonRes.DuplicateDdlForm_btCancelText;
            btHelp!.Text = CommonRes.CommonRes.DuplicateDdlForm_btHelpText;
            this.Text = CommonRes.CommonRes.DuplicateDdlForm_Text;
        }

        /// <summary>
        /// btOk has DialogResult.OK, so the dialog closes on success. If the callback throws, the
        /// error is shown and the result is reset to None, which keeps the dialog open with the
        /// edited text for another try.
        /// </summary>
        private void btOk_Click(object? sender, System.EventArgs e)
        {
            try
            {
                createNewObject!(edDdlText!.Text);
            }
            catch (Exception ex)
            {
                ServiceManager.Messages!.ShowError(this, ex);
                DialogResult = DialogResult.None;
            }
        }

        private void btHelp_Click(object? sender, EventArgs e)
        {
            ShowHelp();
        }
	}
}
