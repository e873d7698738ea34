/*
 * Shows an Oracle index in the explorer, marks it with status image 215 when its IndexStatus is
 * exactly INVALID, and opens the index editor on double-click.
 */
using System;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleIndexNode : DbIndexNode
	{
		/// <summary>
		/// When the container object's owner is an OracleMaterializedView,
		/// MaterializedViewDescription is replaced with the materialized-view message.
		/// </summary>
		public OracleIndexNode(IContainerObject containerObject): base(containerObject) 
		{
			if (containerObject is DbObject && ((DbObject)containerObject).OwnerObject is OracleMaterializedView)
				MaterializedViewDescription = ApplicationInfo.MaterializedViewHasBeenAltered;
		}

		public override int GetStatusIndex()
		{
			//Is this an invalid index?
			if (OracleIndex.IndexStatus == "INVALID")
			{
				statusIndex = 215;
			}
			else
			{
				statusIndex = -1;
			}
			return statusIndex;
		}

		private OracleIndex OracleIndex
		{
			get 
			{
				return (OracleIndex)NodeObject;
			}
		}

		public override bool HandleDoubleClick()
		{
			OracleIndexEditorContext_Click(this, new System.EventArgs());
			
			return true;
		}
	}
}
