/*
 * Borderless, non-top-level form used as an embeddable panel inside a ComponentEditorForm tab
 * page. On load it docks to fill its parent at run time. FillControls and GetFromControls are
 * empty hooks for subclasses. Its Modified flag also marks the hosting editor form as modified.
 */
namespace JallaRel.Common.Design
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using JallaRel.PostgreSql.Design;

    public class EditorFrame : Form
    {
        private bool modified;
        private System.ComponentModel.Container components = null;
        public EditorFrame()
        {
            InitializeComponent();
            // A Form can only be parented to another control when TopLevel is false.
            // CommandEditorForm relies on that when it sets Parent to a tab page.
            TopLevel = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected virtual void InitState()
        {
            // Docking is skipped in the designer so the frame keeps its design size there.
            if (!DesignMode)
            {
                Dock = DockStyle.Fill;
            }

        }

        public virtual void FillControls()
        {
        }

        public virtual void GetFromControls()
        {
        }

        public bool Modified
        {
            get
            {
                return modified;
            }
            set
            {
                modified = value;
                // A frame can only set its parent form's flag, never clear it. Setting false
                // leaves the parent unchanged.
                if (this.ParentForm != null && this.ParentForm is ComponentEditorForm)
                {
                    // prevent overriding of modified in descendants
                    ((ComponentEditorForm)ParentForm).Modified = ((ComponentEditorForm)ParentForm).Modified ||
                        value;
                }
            }
        }

        private void InitializeComponent()
        {
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(481, 228);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "EditorFrame";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "EditorFrame";
            this.Load += new System.EventHandler(this.EditorFrame_Load);
            this.Leave += new System.EventHandler(this.EditorFrame_Leave);
        }

        private void EditorFrame_Load(object sender, System.EventArgs e)
        {
            InitState();
        }

        private void EditorFrame_Leave(object sender, System.EventArgs e)
        {
            //         hack that allows to leave from TextBox to OK or Cancel button using TAB
            Control activeControl = ActiveControl;
            ActiveControl = null;
            ActiveControl = activeControl;
        }
    }
}
