/*
 * Tree node for a database job: the constructor sets icon 33 and allows DDL generation, adding to
 * a project and deletion but not duplication; the label is the job's name, and double-click or the
 * edit handler opens the editor.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Interfaces;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects
{
	internal class DbJobNode : DbObjectNode
	{
		public DbJobNode(object nodeObject)
			: base(nodeObject)
		{
			iconIndex = 33;
			canGenerateDdl = true;
			canDuplicateObject = false;
			canAddToProject = true;
			CanDeleteNode = true;
		}

		[Browsable(false)]
		public override string Text
		{
			get { return DbJob.Name; }
		}

		DbJob DbJob
		{
			get
			{
				return (DbJob)NodeObject;
			}
		}

		public override void OnDelete()
		{
			DeleteObject();
			base.OnDelete();
			// Logged to the General pane after the base delete, using the job's full name; the
			// last argument is true unless the active pane is "SQL Log".
			ServiceManager.Output.OutputString("General", string.Format(objectDropped, DbJob.FullName), ServiceManager.Output.ActivePane != "SQL Log");
		}
		
		public override bool OnDoubleClick()
		{
			EditObject();
			return true;
		}
		
		protected void EditJobClick(object sender, EventArgs e)
		{
			EditObject();
		}
	}
}
