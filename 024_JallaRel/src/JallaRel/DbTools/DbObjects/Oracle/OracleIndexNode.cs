/*
 * Tree node for an Oracle index: it shows a warning overlay while the index status is INVALID and
 * opens the index editor on double-click.
 */
using System;
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Interfaces;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	///<summary>
    ///	Tree view node that represents an index object in a database.
    ///</summary>
	internal class OracleIndexNode : DbIndexNode
	{


		#region Constructor/Destructor

        ///<summary>
        ///	Initializes a new instance of the OracleIndexNode class.
        ///</summary>
		public OracleIndexNode(IContainerObject containerObject) : base(containerObject)
		{
			// Indexes owned by a materialized view report changes with the materialized view's
			// altered message instead of the default text.
			if (containerObject is DbObject && ((DbObject)containerObject).OwnerObject is OracleMaterializedView)
 				alteredText = OracleSR.OracleMaterializedViewEditor_MaterializedViewAltered;
		}
		#endregion

		#region Public methods

		public override int OverlayIndex
		{
			get 
			{
				// The comparison is exact and case-sensitive; any other status, including null,
				// clears the overlay with -1.
				if (OracleIndex.Status == "INVALID")
					overlayIndex = ImageConstants.WarningIndex;
				else
					overlayIndex = -1;

				return overlayIndex; 
			}
		}
		private OracleIndex OracleIndex
		{
			get
			{
				return (OracleIndex) NodeObject;
			}
		}
		#endregion

		public override bool OnDoubleClick()
		{
			EditIndexClick(this, new EventArgs());
			return true;
		}
	}
}
