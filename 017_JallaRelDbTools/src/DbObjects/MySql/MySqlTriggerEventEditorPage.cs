using System.Windows.Forms;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// The event page of the MySQL trigger editor: a MySQL trigger fires BEFORE or AFTER exactly one of
	/// INSERT, UPDATE and DELETE, so the INSTEAD OF choice is hidden and the event boxes act as one choice.
	/// </summary>
	internal class MySqlTriggerEventEditorPage : DbTriggerEventEditorPage
	{
		public MySqlTriggerEventEditorPage(DbObjectEditor editor)
			: base(editor)
		{
			rbInstead.Visible = false;
			rbBefore.Top = rbInstead.Top;
			chkUpdate.Text = "Update";
		}

		private MySqlTrigger LocalTrigger
		{
			get { return (MySqlTrigger)LocalObject; }
		}

		/// <summary>
		/// Writes the timing or the event named by the sender's Tag into the trigger; checking one event
		/// clears the others, and unchecking the only event is undone.
		/// </summary>
		protected override bool UpdateTrigger(object sender)
		{
			if (sender is RadioButton)
			{
				LocalTrigger.Type = (string)((Control)sender).Tag;
				return true;
			}
			CheckBox box = (CheckBox)sender;
			string triggeringEvent = (string)box.Tag;
			if (!box.Checked)
			{
				if (LocalTrigger.Event == triggeringEvent)
					box.Checked = true;
				return false;
			}
			if (LocalTrigger.Event == triggeringEvent)
				return false;
			LocalTrigger.Event = triggeringEvent;
			loading = true;
			try
			{
				foreach (CheckBox other in new CheckBox[] { chkInsert, chkUpdate, chkDelete })
					other.Checked = other == box;
			}
			finally
			{
				loading = false;
			}
			return true;
		}
	}
}
