/*
 * Shows DDL text in a resizable dialog and, on OK, passes the edited text to a CreateNewObject
 * delegate. If that delegate throws, the dialog stays open. The constructor that takes arguments
 * first runs the parameterless one, which builds the layout and captions. It then replaces the
 * placeholder RichTextBox with a SQL editor and gives that editor a syntax parser from the
 * provider's factory.
 */
namespace JallaRel.DbTools.DbObjects {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using JallaRel.DbTools;
    using JallaRel.DbTools.Controls;
    using JallaRel.DbTools.Data;
    using JallaRel.DbTools.IntelliSense;
    using JallaRel.DbTools.Utils;
    internal class DuplicateDdlForm : SizeableDialog {
        private System.Windows.Forms.Button btOk;
        private Button btCancel;
        private Panel pnBottom;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Typed as Control so the field can be repointed from the RichTextBox placeholder to the
        /// editor that replaces it.
        /// </summary>
        private Control edDdlText;
        private Button btHelp;
        private CreateNewObject createNewObject;

        public DuplicateDdlForm() {
            InitializeComponent();
            InitializeResources();
            HelpKeyword = CommonHelpKeywords.DuplicateDdlForm;
        }

        public DuplicateDdlForm(string ddlText, CreateNewObject createObject,
            IDatabaseProviderObjectFactory factory) : this() {

            ITextEditor textEditor = (ITextEditor)
                ServiceManager.TextEditors.CreateEditor("InplaceSqlEditor");
            // The field is passed by ref so it can refer to the new editor afterwards; DdlText is
            // assigned only later, so the text lands in whichever control the field then holds.
            MiscUtils.SubstituteControl(textEditor, ref this.edDdlText, false);
            textEditor.HelpKeyword = CommonHelpKeywords.DuplicateDdlForm;
            SqlSyntaxParser parser = (SqlSyntaxParser)factory.CreateObject("SyntaxParser");
            parser.DocumentMoniker = "InplaceSqlEditor";
            textEditor.Parser = (ICodeSyntaxParser)parser;
            DataConnectionSupport support = ServiceManager.Connections.CurrentConnection.
                ConnectionSupport as DataConnectionSupport;
            // Code completion is hooked up only when the current connection's support is a
            // DataConnectionSupport; other connections get the parser without this completion
            // provider.
            if (support != null) {
                (parser.CompletionRepository as SqlCompletionRepository).CodeCompletionProvider = support.CompletionProvider;
            }
            createNewObject = createObject;
            DdlText = ddlText;
            LayoutInfo = LayoutInfo.FormMinimalSize | LayoutInfo.FormSaveLayout;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public string DdlText {
            get { return edDdlText.Text; }
            set { edDdlText.Text = value; }
        }

        private void InitializeComponent() {
            btOk = new System.Windows.Forms.Button();
            btCancel = new System.Windows.Forms.Button();
            pnBottom = new System.Windows.Forms.Panel();
            edDdlText = new System.Windows.Forms.RichTextBox();
            btHelp = new System.Windows.Forms.Button();
            pnBottom.SuspendLayout();
            SuspendLayout();
            //
            // btOk
            //
            btOk.Anchor = (System.Windows.Forms.AnchorStyles)
                (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            btOk.Location = new System.Drawing.Point(256, 13);
            btOk.Name = "btOk";
            btOk.TabIndex = 5;
            btOk.Click += new EventHandler(btOk_Click);
            //
            // btCancel
            //
            btCancel.Anchor = (System.Windows.Forms.AnchorStyles)
                (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            btCancel.Location = new System.Drawing.Point(336, 13);
            btCancel.Name = "btCancel";
            btCancel.TabIndex = 6;
            //
            // pnBottom
            //
            pnBottom.Controls.AddRange(new System.Windows.Forms.Control[] { btCancel, btOk, btHelp });
            pnBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            pnBottom.Location = new System.Drawing.Point(0, 252);
            pnBottom.Name = "pnBottom";
            pnBottom.Size = new System.Drawing.Size(500, 48);
            pnBottom.TabIndex = 1;
            //
            // edDdlText
            //
            edDdlText.Dock = System.Windows.Forms.DockStyle.Fill;
            edDdlText.Name = "edDdlText";
            edDdlText.Size = new System.Drawing.Size(500, 252);
            edDdlText.TabIndex = 0;
            //
            // btHelp
            //
            btHelp.Anchor = (System.Windows.Forms.AnchorStyles)
                (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            btHelp.Location = new System.Drawing.Point(416, 13);
            btHelp.Name = "btHelp";
            btHelp.TabIndex = 7;
            btHelp.Click += new EventHandler(btHelp_Click);
            //
            // DuplicateDdlForm
            //
            this.AcceptButton = btOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = btCancel;
            this.ClientSize = new System.Drawing.Size(500, 300);
            Controls.AddRange(new System.Windows.Forms.Control[] { edDdlText, pnBottom });
            MinimumSize += new System.Drawing.Size(265, 250);
            Name = "DuplicateDdlForm";
            pnBottom.ResumeLayout(false);
            ResumeLayout(false);
        }

        private void InitializeResources() {
            btOk.Text = CommonRes.DuplicateDdlForm_btOkText;
            btCancel.Text = CommonRes.DuplicateDdlForm_btCancelText;
            btHelp.Text = CommonRes.DuplicateDdlForm_btHelpText;
            Text = CommonRes.DuplicateDdlForm_Text;
        }

        /// <summary>
        /// btOk carries DialogResult.OK, so a click closes the dialog unless the handler resets it;
        /// on an exception the error is shown and DialogResult becomes None, keeping the text open
        /// for correction.
        /// </summary>
        private void btOk_Click(object sender, EventArgs e) {

            try {
                createNewObject(edDdlText.Text);
            } catch (Exception exception) {
                ServiceManager.Messages.ShowError(this, exception);
                DialogResult = DialogResult.None;
            }
        }

        private void btHelp_Click(object sender, EventArgs e) {
            ShowHelp();
        }
    }
}
