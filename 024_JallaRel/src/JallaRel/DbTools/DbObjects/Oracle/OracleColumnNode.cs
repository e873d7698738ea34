using System;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Column node implementation.
	/// </summary>
	internal class OracleColumnNode : DbColumnNode
	{
	// constructors

		public OracleColumnNode(Object nodeObject)
			: base(nodeObject)
		{
		}

		OracleColumn OracleColumn
		{
			get {return (OracleColumn)NodeObject;}
		}

    // IMenuItem

		/// <summary>
		/// Returns true if node can be deleted.
		/// </summary>
    	public override bool CanDeleteNode
    	{
			get 
    		{ 
    			// A column can be dropped only when the base allows it, the column belongs to no
    			// cluster, its owner is not a cluster, and the connection reports support for
    			// dropping columns.
    			return 
    				base.CanDeleteNode && 
    				MiscUtils.IsEmpty(OracleColumn.ClusterName) && 
    				!(OracleColumn.OwnerObject is OracleCluster) && 
    				OracleColumn.ConnectionSupport.IsSupported(
    					"SupportDropColumn");
    		}
    	}

    // INode

		/// <summary>
		/// Return index of image associated with this node in DbExplorer.ImageList.
		/// </summary>
		public override int IconIndex
		{
			get
			{
				// A column with a cluster name gets the cluster column icon; iconIndex must be set
				// before the base getter reads it.
				if (MiscUtils.IsEmpty(OracleColumn.ClusterName))
				{
					iconIndex = 4;
				}
				else
				{
					iconIndex = 27; // cluster's column index
				}
				return base.IconIndex;
			}
		}

		protected override bool Editable
		{
			get 
			{ 
				// Columns owned by a cluster are never editable, whatever the base allows.
				return base.Editable && !(OracleColumn.OwnerObject is OracleCluster);
			}
		}
	}
}
