/*
 * Records a grid column's width, grouping, filter, sort settings and visible position when
 * constructed, and Update later writes them back onto a column with the same field name.
 */
using System;
using DevExpress.Data;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace JallaRel.DbTools.Controls 
{
	public class ColumnInfo
	{
      #region Fields
      string fieldName;
      int width;
      int groupIndex;
      ColumnFilterInfo filterInfo;
      DevExpress.XtraGrid.ColumnFilterMode filterMode;
      ColumnSortMode sortMode;
      ColumnSortOrder sortOrder;
      int sortIndex;
      int visibleIndex;
      #endregion
      #region Constructors
      public ColumnInfo(GridColumn c)
		{
			fieldName = c.FieldName;
				
			width = c.Width;
			groupIndex = c.GroupIndex;

			// Copies the four filter parts into a new ColumnFilterInfo instead of keeping the
			// column's own filter object.
			filterInfo = new ColumnFilterInfo(c.FilterInfo.FilterString, c.FilterInfo.DisplayText,
				c.FilterInfo.Value, c.FilterInfo.Type);
			filterMode = c.FilterMode;
			sortIndex = c.SortIndex;
			sortMode = c.SortMode;
			sortOrder = c.SortOrder;
			visibleIndex = c.VisibleIndex;
      }     
      #endregion
      #region Functions
      /// <summary>
      /// Returns false and changes nothing when field names differ, e.g. saved "Name" against
      /// column "Id"; otherwise it applies every saved setting and returns true.
      /// </summary>
      public bool Update(GridColumn c)
		{
			if (c.FieldName != fieldName)
				return false;
			
			c.Width = width;
			// A negative group index means ungrouped; grouping is applied for non-negative
			// indexes and removed otherwise.
			if (groupIndex >= 0)
			{
				c.GroupIndex = groupIndex;
				c.Group();
			}
			else
				c.GroupIndex = -1;
			c.FilterInfo = filterInfo;
			// The saved filter is cleared once applied, so a second Update on this instance
			// assigns null to FilterInfo.
			filterInfo = null;
			c.FilterMode = filterMode;
			c.SortIndex = sortIndex;
			c.SortMode = sortMode;
			c.SortOrder = sortOrder;
			c.VisibleIndex = visibleIndex;
			return true;
      }
      #endregion
   }
}
