using System;
using System.Collections;
using System.Collections.Generic;

using VelneNo.Common;
using VelneNo.Syntax;
using VelneNo.Editor;

using JallaRel.XBars;
using JallaRel.XUtils;
using JallaRel.XGrid;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.LocalRes;

using JallaRel.DbTools.IntelliSense;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Node class for finded item
	/// </summary>
	internal class ObjectViewFindItemNode : ObjectViewItemNodeBase
	{
		#region Constructor
		/// <summary>
		/// The node text is the item's full name and its tooltip the description, so search results
		/// show qualified names.
		/// </summary>
		public ObjectViewFindItemNode(CodeCompletion member)
			: base(member)
		{
			
		}
		#endregion

		#region Properties
		public override string ToolTip
		{
			get
			{
				return this.Object.Description;
			}
		}

		public override string Text
		{
			get
			{
				return this.Object.FullName;
			}
		}
		#endregion
	}

	/// <summary>
	/// Node class shown when the search finds nothing
	/// </summary>
	internal class ObjectViewCodeFindNoResultsNode : Node
	{
		#region Constructor
		/// <summary>
		/// Placeholder node with no object behind it, shown in place of an empty result list.
		/// </summary>
		public ObjectViewCodeFindNoResultsNode()
			: base(null)
		{
			
		}
		#endregion

		#region Properties

		public override string Text
		{
			get
			{
				return "Search found no results";
			}
		}

		public override int IconIndex
		{
			get
			{
				return 125;
			}
		}
		#endregion
	}


	/// <summary>
	/// Default class implements IComparer.Compare to compare nodes.
	/// </summary>
	internal sealed class ObjectViewFindHierarchyComparer : IComparer
	{
		#region Method

		/// <summary>
		/// Compares two nodes and returns a value indicating whether one is
		/// less than, equal to, or greater than the other. Implements 
		/// IComparer.Compare.
		/// </summary>
        public int Compare(object x, object y)
        {
            // Both arguments are cast without a null check, so the list must hold only
            // CodeCompletion items with non-null members.
            CodeCompletion member1 = x as CodeCompletion;
            CodeCompletion member2 = y as CodeCompletion;
            string ownerName1 = member1.FullName;
            string ownerName2 = member2.FullName;

            // Items with a null or empty full name sort before every named item and compare equal
            // to each other.
            if (ownerName1 == null || ownerName1 == string.Empty)
            {
                if (ownerName2 == null || ownerName2 == string.Empty)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }

            if (ownerName2 == null || ownerName2 == string.Empty)
            {
                if (ownerName1 == null || ownerName1 == string.Empty)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }

            // Named items compare by full name ignoring case, so "dbo.A" and "DBO.a" return 0.
            return string.Compare(ownerName1, ownerName2, true);
        }
		#endregion
	}
} // JallaRel.DbTools
