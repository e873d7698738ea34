/*
 * A collapsible panel. A small button and a caption label sit at the top left, a group box draws
 * the frame around the content, and a thin sunken label serves as a divider that is shown only
 * while collapsed. Clicking the button or caption, or setting IsExpanded, runs ChangeExpand. It
 * swaps frame and divider, switches the button between "-" (expanded) and "+" (collapsed), raises
 * Expand or Collapse, and then resizes between the remembered expanded height and CollapsedHeight.
 * After construction, children added through Controls land inside the group box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using JallaRel.DbTools.Utils;


namespace JallaRel.DbTools.Controls
{
    public class ExpandableControl : System.Windows.Forms.Panel
    {
        /// <summary>
        /// True only while the constructor runs, so the designer code's Controls.Add calls reach
        /// the panel itself; once it is false, Controls hands out the group box's collection
        /// instead.
        /// </summary>
        private bool f_ChangingVisible = true;
        private Control f_Parent;

        private bool f_IsExpanded = true;
        /// <summary>
        /// Height to return to when expanding. InitializeComponent sets it to 150 through the Size
        /// setter, and ChangeExpand rewrites it just before each collapse.
        /// </summary>
        private int f_ExpandedHeight;
        /// <summary>
        /// Height used while collapsed; the default of 20 exceeds the 16-pixel button at the top
        /// left.
        /// </summary>
        private int f_CollapsedHeight = 20;

        #region Windows Form Designer generated code
        private System.Windows.Forms.GroupBox gbGroupBox;
        private System.Windows.Forms.Button btButton;
        private System.Windows.Forms.Label lbLabel;
        private System.Windows.Forms.Label lbSplit;

        private System.ComponentModel.Container components = null;

        #endregion

        public ExpandableControl()
        {
            this.f_ChangingVisible = true;
            this.InitializeComponent();
            WinUtils.FixFPU();
            btButton.Font = new Font("Courier New", 12.0f);
            btButton.Text = "-";
            this.f_ChangingVisible = false;
        }

        /// <summary>
        /// ExpandableControl constructor.
        /// </summary>
        /// <param name="parentControl">
        /// The control that will be parent to <see cref="ExpandableControl"/>.
        /// </param>
        public ExpandableControl(Control parentControl) : this()
        {
            // Stores the parent only in f_Parent; the control is not added to that parent's
            // control collection here.
            this.Anchor = AnchorStyles.None;
            this.f_Parent = parentControl;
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

        public int CollapsedHeight
        {
            get
            {
                return this.f_CollapsedHeight;
            }
            set
            {
                this.f_CollapsedHeight = value;
            }
        }


        /// <summary>
        /// Gets or sets the <see cref="Control"/> that will be parent to this
        /// <see cref="ExpandableControl"/>.
        /// </summary>
        /// <value>
        /// The <see cref="Control"/> that will be parent to this <see cref="ExpandableControl"/>.
        /// </value>
        public Control Parent
        {
            get
            {
                return this.f_Parent;
            }
            set
            {
                this.f_Parent = value;
            }
        }

        public int ExpandedHeight
        {
            get { return this.f_ExpandedHeight; }
        }


        public bool IsExpanded
        {
            // Toggles only when the requested state differs, so assigning the current state does
            // nothing; otherwise it takes the same path as a button click.
            set
            {
                if (this.f_IsExpanded != value)
                    this.btButton_Click(null, null);
            }
            get { return this.f_IsExpanded; }
        }


        public override string Text
        {
            set { this.lbLabel.Text = value; }
            get { return this.lbLabel.Text; }
        }

        /// <summary>
        /// Hides Panel.Size, so it runs only when called through an ExpandableControl reference. It
        /// also sizes the frame, keeps the caption 10 pixels narrower, and records the height as
        /// the expanded height, even when set while collapsed.
        /// </summary>
        public new Size Size
        {
            set
            {
                base.Size = value;
                this.gbGroupBox.Size = value;
                this.lbLabel.Width = value.Width - 10;
                this.f_ExpandedHeight = value.Height;
            }
            get { return base.Size; }
        }

        public new Control.ControlCollection Controls
        {
            get
            {
                // The four parts added in InitializeComponent go to the panel; any later caller
                // gets the group box's children.
                if (this.f_ChangingVisible)
                    return base.Controls;
                else
                    return this.gbGroupBox.Controls;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Keeps the frame as wide as the panel and the divider 10 pixels narrower; for
            // example, a width of 150 gives a 140-pixel divider.
            this.gbGroupBox.Width = this.Width;
            this.lbSplit.Width = this.gbGroupBox.Width - 10;
        }

        private void ChangeExpand()
        {
            if (this.f_IsExpanded)
                this.f_ExpandedHeight = this.Height;
            this.gbGroupBox.Visible = !this.f_IsExpanded;
            this.lbSplit.Visible = this.f_IsExpanded;
            WinUtils.FixFPU();
            if (this.f_IsExpanded)
            {
                this.btButton.Text = "+";
                this.btButton.Font = new Font("Courier New", 9.4F);
            }
            else
            {
                this.btButton.Text = "-";
                this.btButton.Font = new Font("Courier New", 12.0F);
            }
            // The flag flips before the event is raised, so Expand and Collapse handlers already
            // see the new IsExpanded but still the old height.
            this.f_IsExpanded = !this.f_IsExpanded;
            if (this.f_IsExpanded)
                OnExpand();
            else
                OnCollapse();
            // Collapsing saves the live height and shrinks to CollapsedHeight; expanding restores
            // the saved value, e.g. 150 goes to 20 and back to 150.
            if (!this.f_IsExpanded)
            {
                this.f_ExpandedHeight = this.Height;
                this.Height = this.f_CollapsedHeight;
            }
            else
            {
                this.Height = this.f_ExpandedHeight;
            }
        }

        private void OnExpand()
        {
            if (this.Expand != null)
                this.Expand(this, EventArgs.Empty);
        }

        private void OnCollapse()
        {
            if (this.Collapse != null)
                this.Collapse(this, EventArgs.Empty);
        }


        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbSplit = new System.Windows.Forms.Label();
            this.gbGroupBox = new System.Windows.Forms.GroupBox();
            this.btButton = new System.Windows.Forms.Button();
            this.lbLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbSplit
            // 
            this.lbSplit.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbSplit.FlatStyle = FlatStyle.System;
            this.lbSplit.Location = new System.Drawing.Point(5, 6);
            this.lbSplit.Name = "lbSplit";
            this.lbSplit.Size = new System.Drawing.Size(140, 2);
            this.lbSplit.TabIndex = 0;
            this.lbSplit.Visible = false;
            // 
            // gbGroupBox
            // 
            this.gbGroupBox.FlatStyle = FlatStyle.System;
            this.gbGroupBox.Location = new System.Drawing.Point(0, 0);
            this.gbGroupBox.Name = "gbGroupBox";
            this.gbGroupBox.Size = new System.Drawing.Size(150, 150);
            this.gbGroupBox.TabIndex = 2;
            this.gbGroupBox.TabStop = false;
            // 
            // btButton
            // 
            this.btButton.FlatStyle = FlatStyle.System;
            this.btButton.Location = new System.Drawing.Point(0, 0);
            this.btButton.Name = "btButton";
            this.btButton.Size = new System.Drawing.Size(16, 16);
            this.btButton.TabIndex = 1;
            this.btButton.Click += new EventHandler(this.btButton_Click);
            // 
            // lbLabel
            // 
            this.lbLabel.AutoSize = true;
            this.lbLabel.FlatStyle = FlatStyle.System;
            this.lbLabel.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.lbLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbLabel.Location = new System.Drawing.Point(16, 1);
            this.lbLabel.Name = "lbLabel";
            this.lbLabel.Size = new System.Drawing.Size(26, 16);
            this.lbLabel.TabIndex = 0;
            this.lbLabel.Click += new EventHandler(lbLabel_Click);
            this.lbLabel.DoubleClick += new EventHandler(lbLabel_Click);
            // 
            // ExpandableControl
            // 
            this.Controls.Add(this.lbLabel);
            this.Controls.Add(this.btButton);
            this.Controls.Add(this.gbGroupBox);
            this.Controls.Add(this.lbSplit);
            this.Size = new System.Drawing.Size(150, 150);
            this.ResumeLayout(false);
        }
        #endregion

        private void btButton_Click(object sender, EventArgs e)
        {
            this.ChangeExpand();
        }

        private void lbLabel_Click(object sender, EventArgs e)
        {
            this.ChangeExpand();
            // After a caption click or double click, focus moves to the button.
            this.btButton.Focus();
        }


        public event EventHandler Expand;
        public event EventHandler Collapse;
    }
}
