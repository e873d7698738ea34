using System;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.Common.Design
{
    public class ConnectionPickerForm : ComponentEditorForm
    {
        #region Private Fields

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ListBox lbxConnectionList;
        private System.Windows.Forms.Label lbConnectionString;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private System.ComponentModel.IContainer form = null;
        #endregion

        #region Public Constructors and Destructor

        public ConnectionPickerForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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

        #region Public Properties

        public override System.ComponentModel.Component Component
        {
            get
            {
                return base.Component;
            }
            set
            {
                base.Component = value;
                if (value != null)
                {
                    form = value.Container;
                    InitConnectionList();
                }
            }
        }

        public System.ComponentModel.IContainer ContainerForm
        {
            get
            {
                return form;
            }
            set
            {
                form = value;
                InitConnectionList();
            }
        }

        #endregion

        #region Protected Methods

        protected override void Init()
        {
            btOK.Enabled = lbxConnectionList.SelectedIndex >= 0;
            if (!btOK.Enabled && lbxConnectionList.Items.Count > 0)
            {
                lbxConnectionList.SelectedIndex = 0;
            }
        }

        protected override void AcceptChanges()
        {
            System.ComponentModel.TypeDescriptor.GetProperties(Component).Find("Connection", true).SetValue(Component, GetSelectedConnection());
            base.AcceptChanges();
        }
        #endregion

        #region Private Methods

        private void InitConnectionList()
        {
            if (Component != null && form != null)
            {
                System.ComponentModel.PropertyDescriptor connectionProp = System.ComponentModel.TypeDescriptor.GetProperties(Component).Find("Connection", true);
                if (connectionProp != null)
                {
                    for (int i = 0; i < form.Components.Count; i++)
                    {
                        if (connectionProp.PropertyType.Equals(form.Components[i].GetType()))
                        {
                            lbxConnectionList.Items.Add(form.Components[i].Site.Name);
                            if (form.Components[i] == connectionProp.GetValue(Component))
                                lbxConnectionList.SelectedIndex = lbxConnectionList.Items.Count - 1;
                        }
                    }
                }
            }
        }

        private System.Data.IDbConnection GetSelectedConnection()
        {
            if (lbxConnectionList.SelectedIndex >= 0)
            {
                String name = (String) lbxConnectionList.Items[lbxConnectionList.SelectedIndex];
                return (System.Data.IDbConnection) form.Components[name];
            }
            return null;
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            lbxConnectionList = new System.Windows.Forms.ListBox();
            lbConnectionString = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // btCancel
            // 
            btCancel.Location = new System.Drawing.Point(254, 190);
            btCancel.Visible = true;
            // 
            // btOK
            // 
            btOK.Location = new System.Drawing.Point(174, 190);
            btOK.Visible = true;
            //
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            label1.Location = new System.Drawing.Point(8, 8);
            label1.Name = "label1";

            label1.Size = new System.Drawing.Size(316, 14);
            label1.TabIndex = 1;
            label1.Text = "Select connection component you want to use from list below:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            label2.Location = new System.Drawing.Point(8, 136);
            label2.Name = "label2";

            label2.Size = new System.Drawing.Size(95, 14);
            label2.TabIndex = 3;
            label2.Text = "Connection string:";
            // 
            // lbxConnectionList
            // 
            lbxConnectionList.Location = new System.Drawing.Point(8, 24);
            lbxConnectionList.Name = "lbxConnectionList";
            lbxConnectionList.Size = new System.Drawing.Size(320, 95);
            lbxConnectionList.TabIndex = 2;
            lbxConnectionList.SelectedIndexChanged += new System.EventHandler(this.lbxConnectionList_SelectedIndexChanged);
            // 
            // lbConnectionString
            // 
            lbConnectionString.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            lbConnectionString.Location = new System.Drawing.Point(16, 152);
            lbConnectionString.Name = "lbConnectionString";
            lbConnectionString.Size = new System.Drawing.Size(312, 32);
            lbConnectionString.TabIndex = 4;
            // 
            // ConnectionPickerForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(336, 223);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                    this.btCancel,
                                                                    this.btOK, this.lbConnectionString,
                                                                    this.lbxConnectionList,
                                                                    this.label1,
                                                                    this.label2});

            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ConnectionPickerForm";

            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Select Connection Component";
            this.ResumeLayout(false);

        }
        #endregion

        private void lbxConnectionList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            btOK.Enabled = lbxConnectionList.SelectedIndex >= 0;
            if (btOK.Enabled)
            {
                lbConnectionString.Text = GetSelectedConnection().ConnectionString;
            }
        }

    }
}
