/*
 * Shows an Oracle table column in the explorer, choosing icon 27 instead of 4 and refusing
 * deletion whenever the column's ClusterName is not empty.
 */
using System;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.Common;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleColumnNode : DbColumnNode
	{
		public OracleColumnNode(Object containerObject): base(containerObject) {}

		OracleColumn OracleColumn
		{
			get
			{
				return (OracleColumn)NodeObject;
			}
		}

		public override bool CanDeleteNode
		{
			get {return base.CanDeleteNode && Utils.IsEmpty(OracleColumn.ClusterName);}
		}
		
		public override int GetIconIndex()
		{
			if (Utils.IsEmpty(OracleColumn.ClusterName))
			{
				iconIndex = 4;
			}
			else
			{
				iconIndex = 27;
			}
			return base.IconIndex;
		}
	}
}
