/*
 * Dialog that asks for a positive integer option value, offering 10, 100, 1000 and 10000 as
 * presets while still allowing free text. The constructor accepts only an Int32 as the starting
 * value and throws ArgumentException for anything else. On OK the text is parsed; success stores
 * the number in Result and closes with DialogResult.OK. A parse failure or a value below 1 is
 * reported through ServiceManager.HandleException and leaves the dialog open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
    public class OptionValueEditor:SizeableDialog
    {
        private Button btOk;
        private Button btCancel;
        private Label lbCaption;
        private ComboBox cbOptionValue;

        private Container components;

        public OptionValueEditor(object data, string caption)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //
            //Resources
            //
            LocalizeResources();

            if (data is Int32)
            {
                cbOptionValue.Text = data.ToString();
                lbCaption.Text = caption;
            }
            else
            {
                throw new ArgumentException();
            }
        }

        #region Components designer methods

        private void InitializeComponent() 
        {
            this.btOk = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.lbCaption = new System.Windows.Forms.Label();
            this.cbOptionValue = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btCancel.Location = new System.Drawing.Point(152, 56);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(80, 24);
            this.btCancel.TabIndex = 3;
            // 
            // btOk
            // 
            this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btOk.Location = new System.Drawing.Point(56, 56);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(80, 24);
            this.btOk.TabIndex = 2;
            this.btOk.Click += new System.EventHandler(this.btOk_Click);
            // 
            // lbCaption
            // 
            this.lbCaption.AutoSize = true;
            this.lbCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbCaption.Location = new System.Drawing.Point(8, 8);
            this.lbCaption.Name = "lbCaption";
            this.lbCaption.Size = new System.Drawing.Size(133, 16);
            this.lbCaption.TabIndex = 0;
            // 
            // cbOptionValue
            // 
            this.cbOptionValue.Items.AddRange(new object[] {
                                                               "10",
                                                               "100",
                                                               "1000",
                                                               "10000"});
            this.cbOptionValue.Location = new System.Drawing.Point(8, 24);
            this.cbOptionValue.Name = "cbOptionValue";
            this.cbOptionValue.Size = new System.Drawing.Size(224, 21);
            this.cbOptionValue.TabIndex = 1;
            // 
            // OptionValueEditor
            // 
            this.AcceptButton = this.btOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(240, 86);
            this.Controls.Add(this.cbOptionValue);
            this.Controls.Add(this.lbCaption);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.btCancel);
            this.ActiveControl = this.cbOptionValue;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "OptionValueEditor";
            this.ResumeLayout(false);

        }
		
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Resources

        private void LocalizeResources()
        {
            btCancel.Text = OptionEditorResources.btCancelText;
            btOk.Text = OptionEditorResources.btOkText;
            this.Text = OptionEditorResources.Text;
        }
        #endregion

        #region Events handling
        private void btOk_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Convert.ToInt32 throws on text that is not a number or does not fit an Int32,
                // such as "abc" or "3000000000"; that case and the check below both end in the
                // catch.
                Int32 val = Convert.ToInt32(cbOptionValue.Text);
                if (val < 1)
                {
                    throw new DbToolsException(ErrorsRes.InvalidValue);
                }

                result = val;
                DialogResult = DialogResult.OK;
            }
            catch(Exception exc)
            {
                ServiceManager.HandleException(this, new DbToolsException(
                    ErrorsRes.InvalidValue, exc));
                return;
            }
        }
        #endregion

        /// <summary>
        /// Stays null unless OK succeeded; for example, the text "250" sets it to the boxed int
        /// 250.
        /// </summary>
        private object result;

        public object Result
        {
            get
            {
                return result;
            }
        }
    }
}
