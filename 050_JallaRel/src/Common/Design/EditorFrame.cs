/*
 * Base editor panel for a ComponentEditorForm: on load it fills its parent outside the designer,
 * passes its modified flag up to that form, and hands Tab focus to the parent when no inner
 * control can take it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.Common.Design
{
	internal class EditorFrame : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;
		private bool modified;

		private string helpKeyword = "";

		public EditorFrame()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		public string HelpKeyword
		{
			get
			{
				return this.helpKeyword;
			}

			set
			{
				this.helpKeyword = value;
			}
		}

		public bool Modified
		{
			get
			{
				return this.modified;
			}

			set
			{
				// The OR means true marks the parent form modified, while false leaves the form's
				// flag unchanged.
				this.modified = value;
				if (this.ParentForm != null &&
					this.ParentForm is ComponentEditorForm)
				{
					((ComponentEditorForm)this.ParentForm).Modified|= value;
				}
			}
		}

		protected virtual void InitState()
		{
			// Filling the parent only at run time keeps the frame's own size in the designer.
			if (!DesignMode)
			{
				this.Dock = DockStyle.Fill;
			}
		}

		public virtual void FillControls()
		{
		}

		public virtual void GetFromControls()
		{
		}

		protected override bool ProcessTabKey(bool forward)
		{
			bool result = false;

			if (this.ActiveControl != null)
			{
				result = this.SelectNextControl(this.ActiveControl,
					forward, true, true, false);
			}

			// If no inner control accepts focus, as with Tab on the last field, focus moves to the
			// parent's next control.
			if (!result)
			{
				result = this.Parent.SelectNextControl(this,
					forward, true, true, true);
			}

			return result;
		}

		private void InitializeComponent()
		{
			// EditorFrame
			this.ClientSize = new System.Drawing.Size(481, 228);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.Name = "EditorFrame";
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
			// Clearing ActiveControl and setting it back re-selects the control that was active
			// when focus left.
			Control activeControl = this.ActiveControl;
			this.ActiveControl = null;
			this.ActiveControl = activeControl;
		}
	}
}
