/*
 * Property page for a trigger's timing and firing events. LoadToControls sets the timing radio
 * buttons from the trigger's Type and the event check boxes from its Event text. User changes go
 * through UpdateTrigger, which is virtual and here just returns true, and then raise
 * OnDbObjectChanged. Both change handlers do nothing while loading is true.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace JallaRel.DbTools.DbObjects
{
	public class DbTriggerEventEditorPage : JallaRel.DbTools.DbObjects.EditorPage
	{
		private System.ComponentModel.Container components = null;
		protected System.Windows.Forms.Panel pnTable;
		protected System.Windows.Forms.GroupBox gbTriggeringTime;
		protected System.Windows.Forms.RadioButton rbAfter;
		protected System.Windows.Forms.RadioButton rbInstead;
		protected System.Windows.Forms.RadioButton rbBefore;
		protected System.Windows.Forms.GroupBox gbEvent;
		protected System.Windows.Forms.CheckBox chkUpdate;
		protected System.Windows.Forms.CheckBox chkDelete;
		protected System.Windows.Forms.CheckBox chkInsert;

		public DbTriggerEventEditorPage(DbObjectEditor editor) : 
			base(editor)
		{
			this.InitializeComponent();
			this.SetLabelsText();
		}
		
		#region Dispose

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			
			base.Dispose( disposing );
		}
		#endregion

		private DbTrigger LocalTrigger
		{
			get
			{
				return (LocalObject as DbTrigger);
			}
		}

		#region Load

		public override void LoadToControls(DbObject localObject)
		{
			base.LoadToControls(localObject);
			// Type is matched on its first word, so "AFTER" or "BEFORE" followed by more words
			// still selects the button, while INSTEAD OF must match the whole string. Event is
			// searched by substring: "INSERT OR UPDATE" checks Insert and Update and leaves Delete
			// clear.
			rbAfter.Checked = LocalTrigger.Type.Split(' ')[0] == "AFTER";
			rbInstead.Checked = LocalTrigger.Type == "INSTEAD OF";
			rbBefore.Checked = LocalTrigger.Type.Split(' ')[0] == "BEFORE";
			chkDelete.Checked = LocalTrigger.Event.IndexOf("DELETE") != -1;
			chkInsert.Checked = LocalTrigger.Event.IndexOf("INSERT") != -1;
			chkUpdate.Checked = LocalTrigger.Event.IndexOf("UPDATE") != -1;
		}

		#endregion

		protected virtual bool UpdateTrigger(object sender)
		{
			return true;
		}

		/// <summary>
		/// Clears only the event boxes; the timing buttons keep their state.
		/// </summary>
		public virtual void ResetControls()
		{
			chkInsert.Checked = false;
			chkDelete.Checked = false;
			chkUpdate.Checked = false;
		}

		public override Control CheckStartFocus(Control startFocus)
		{
			// When the start focus is any timing button, it is swapped for the checked one; if
			// none is checked, the given control is kept.
			if(startFocus == rbAfter || startFocus == rbInstead || startFocus == rbBefore)
			{
				foreach(RadioButton btn in gbTriggeringTime.Controls)
				{
					if(btn.Checked)
						startFocus = btn;
				}
			}

			// Focus is set only when the control can take it, but the control is returned either
			// way.
			if (startFocus != null && startFocus.CanFocus)
			{
				startFocus.Focus();
			}
			return startFocus;
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnTable = new System.Windows.Forms.Panel();
			this.gbTriggeringTime = new System.Windows.Forms.GroupBox();
			this.rbAfter = new System.Windows.Forms.RadioButton();
			this.rbInstead = new System.Windows.Forms.RadioButton();
			this.rbBefore = new System.Windows.Forms.RadioButton();
			this.gbEvent = new System.Windows.Forms.GroupBox();
			this.chkUpdate = new System.Windows.Forms.CheckBox();
			this.chkDelete = new System.Windows.Forms.CheckBox();
			this.chkInsert = new System.Windows.Forms.CheckBox();
			this.pnTable.SuspendLayout();
			this.gbTriggeringTime.SuspendLayout();
			this.gbEvent.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnTable
			// 
			this.pnTable.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.gbTriggeringTime,
																				  this.gbEvent});
			this.pnTable.Name = "pnTable";
			this.pnTable.Size = new System.Drawing.Size(400, 270);
			this.pnTable.TabIndex = 0;
			// 
			// gbTriggeringTime
			// 
			this.gbTriggeringTime.Controls.AddRange(new System.Windows.Forms.Control[] {
																						   this.rbAfter,
																						   this.rbInstead,
																						   this.rbBefore});
			this.gbTriggeringTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbTriggeringTime.Location = new System.Drawing.Point(16, 8);
			this.gbTriggeringTime.Name = "gbTriggeringTime";
			this.gbTriggeringTime.Size = new System.Drawing.Size(188, 64);
			this.gbTriggeringTime.TabIndex = 0;
			this.gbTriggeringTime.TabStop = false;
			// 
			// rbAfter
			// 
			this.rbAfter.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbAfter.Location = new System.Drawing.Point(16, 18);
			this.rbAfter.Name = "rbAfter";
			this.rbAfter.Size = new System.Drawing.Size(65, 20);
			this.rbAfter.TabIndex = 0;
			this.rbAfter.Tag = "AFTER";
			this.rbAfter.CheckedChanged += new System.EventHandler(this.OnRadioBtnCheckedChanged);
			// 
			// rbInstead
			// 
			this.rbInstead.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbInstead.Location = new System.Drawing.Point(16, 38);
			this.rbInstead.Name = "rbInstead";
			this.rbInstead.Size = new System.Drawing.Size(96, 20);
			this.rbInstead.TabIndex = 1;
			this.rbInstead.Tag = "INSTEAD OF";
			this.rbInstead.CheckedChanged += new System.EventHandler(this.OnRadioBtnCheckedChanged);
			// 
			// rbBefore
			// 
			this.rbBefore.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbBefore.Location = new System.Drawing.Point(16, 58);
			this.rbBefore.Name = "rbBefore";
			this.rbBefore.Size = new System.Drawing.Size(80, 20);
			this.rbBefore.TabIndex = 2;
			this.rbBefore.Tag = "BEFORE";
			this.rbBefore.Visible = false;
			this.rbBefore.CheckedChanged += new System.EventHandler(this.OnRadioBtnCheckedChanged);
			// 
			// gbEvent
			// 
			this.gbEvent.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.chkUpdate,
																				  this.chkDelete,
																				  this.chkInsert});
			this.gbEvent.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbEvent.Location = new System.Drawing.Point(16, 80);
			this.gbEvent.Name = "gbEvent";
			this.gbEvent.Size = new System.Drawing.Size(188, 80);
			this.gbEvent.TabIndex = 1;
			this.gbEvent.TabStop = false;
			// 
			// chkUpdate
			// 
			this.chkUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkUpdate.Location = new System.Drawing.Point(16, 56);
			this.chkUpdate.Name = "chkUpdate";
			this.chkUpdate.Size = new System.Drawing.Size(140, 20);
			this.chkUpdate.TabIndex = 2;
			this.chkUpdate.Tag = "UPDATE";
			this.chkUpdate.CheckedChanged += new System.EventHandler(this.OnEventCheckBoxChanged);
			// 
			// chkDelete
			// 
			this.chkDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDelete.Location = new System.Drawing.Point(16, 36);
			this.chkDelete.Name = "chkDelete";
			this.chkDelete.Size = new System.Drawing.Size(100, 20);
			this.chkDelete.TabIndex = 1;
			this.chkDelete.Tag = "DELETE";
			this.chkDelete.CheckedChanged += new System.EventHandler(this.OnEventCheckBoxChanged);
			// 
			// chkInsert
			// 
			this.chkInsert.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkInsert.Location = new System.Drawing.Point(16, 16);
			this.chkInsert.Name = "chkInsert";
			this.chkInsert.Size = new System.Drawing.Size(100, 20);
			this.chkInsert.TabIndex = 0;
			this.chkInsert.Tag = "INSERT";
			this.chkInsert.CheckedChanged += new System.EventHandler(this.OnEventCheckBoxChanged);
			// 
			// DbTriggerEventEditorPage
			// 
			this.AutoScroll = true;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.pnTable});
			this.Name = "DbTriggerEventEditorPage";
			this.pnTable.ResumeLayout(false);
			this.gbTriggeringTime.ResumeLayout(false);
			this.gbEvent.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void SetLabelsText()
		{
			gbTriggeringTime.Text = 	ResourceStrings.TriggerTimingGroupText();
			rbAfter.Text =				ResourceStrings.TriggerAfterRadioText();
			rbInstead.Text =			ResourceStrings.TriggerInsteadRadioText();
			rbBefore.Text =				ResourceStrings.TriggerBeforeRadioText();
			gbEvent.Text =				ResourceStrings.TriggerEventGroupText();
			chkDelete.Text =			ResourceStrings.TriggerDeleteCheckBoxText();
			chkInsert.Text =			ResourceStrings.TriggerInsertCheckBoxText();
			chkUpdate.Text =			ResourceStrings.TriggerUpdateCheckBoxText();
		}

		private void OnEventCheckBoxChanged(object sender, EventArgs e)
		{
			// The change is reported only when UpdateTrigger accepts it.
			if (loading == false && UpdateTrigger(sender) == true)
			{
				OnDbObjectChanged();
			}
		}

		private void OnRadioBtnCheckedChanged(object sender, EventArgs e)
		{
			// Both the button losing its check and the one gaining it raise CheckedChanged; only
			// the newly checked one is handled, and UpdateTrigger's result is ignored.
			if (loading == false && ((RadioButton)sender).Checked == true)
			{
				UpdateTrigger(sender);
				OnDbObjectChanged();
			}
		}

}
}
