/*
 * Serves localized interface texts for the query builder editors from one embedded resource set. A
 * single ResourceManager is created on first use and shared by every text property. Each property
 * looks up the key spelled in its own string literal, using the class-wide culture. That culture
 * starts as ServiceManager.CultureInfo, read once in the static constructor, and the Culture
 * setter replaces it for all later lookups. Texts already fetched are not updated when the culture
 * changes.
 */
using System.Data;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Resources;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Provides access to the QueryBuilderRes resources of the library (all the textual strings,
	/// such as exception messages).
	/// </summary>
	///<exclude/>
	internal class QueryBuilderRes 
	{ 
		/// <summary>
		/// Cached manager that stays null until the ResourceManager property first runs, so every
		/// lookup must go through that property rather than this field.
		/// </summary>
		private static ResourceManager  resMgr; 
		/// <summary>
		/// Culture passed to every GetString call here; a null value makes the manager fall back to
		/// the current UI culture.
		/// </summary>
		private static System.Globalization.CultureInfo _Culture ; 
		/// <summary>
		/// Runs once before the class is first used, so later changes to ServiceManager.CultureInfo
		/// do not reach this class unless Culture is set again.
		/// </summary>
		static QueryBuilderRes()
		{
			_Culture = ServiceManager.CultureInfo;
		}

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static ResourceManager  ResourceManager 
		{ 
			get 
			{ 
				// Builds the manager on the first call only; the type argument sets its base name
				// to this class's full name in this class's assembly, so the resource set must be
				// embedded there.
				if (object.ReferenceEquals(resMgr, null)) 
				{ 
					ResourceManager temp0 = new ResourceManager(typeof(QueryBuilderRes)); 
					resMgr = temp0; 
				} 
				return resMgr; 
			} 
		}

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture 
		{ 
			get 
			{ 
				return _Culture; 
			} 
			// Changes the culture for every later lookup in this class only; QueryBuilderSR keeps
			// its own culture field.
			set 
			{ 
				_Culture = value; 
			} 
		} 

		/// <summary>
		/// Each text property below returns the string stored under its literal key. If no culture
		/// in the fallback chain has that key, GetString returns null, so the literal must match
		/// the resource name exactly. The property name itself plays no part in the lookup.
		/// </summary>
		internal static string CriteriaEditor_btAddCaption 
		{ 
			get 
			{ 
				return ResourceManager.GetString("CriteriaEditor_btAddCaption", _Culture); 
			} 
		} 

		internal static string CriteriaEditor_btAddComposeCaption 
		{ 
			get 
			{ 
				return ResourceManager.GetString("CriteriaEditor_btAddComposeCaption", _Culture); 
			} 
		} 

		/// <summary>
		/// The CriteriaEditor captions for All, Any, None and NotAll follow; each is a separate key
		/// with no fallback to another caption.
		/// </summary>
		internal static string CriteriaEditor_btAllCaption 
		{ 
			get 
			{ 
				return ResourceManager.GetString("CriteriaEditor_btAllCaption", _Culture); 
			} 
		} 

		internal static string CriteriaEditor_btAnyCaption 
		{ 
			get 
			{ 
				return ResourceManager.GetString("CriteriaEditor_btAnyCaption", _Culture); 
			} 
		} 

		internal static string CriteriaEditor_btDeleteCaption 
		{ 
			get 
			{ 
				return ResourceManager.GetString("CriteriaEditor_btDeleteCaption", _Culture); 
			} 
		} 

		internal static string CriteriaEditor_btMainOperationTypeCaption 
		{ 
			get 
			{ 
				return ResourceManager.GetString("CriteriaEditor_btMainOperationTypeCaption", _Culture); 
			} 
		} 

		internal static string CriteriaEditor_btNoneCaption 
		{ 
			get 
			{ 
				return ResourceManager.GetString("CriteriaEditor_btNoneCaption", _Culture); 
			} 
		} 

		internal static string CriteriaEditor_btNotAllCaption 
		{ 
			get 
			{ 
				return ResourceManager.GetString("CriteriaEditor_btNotAllCaption", _Culture); 
			} 
		} 

		internal static string CriteriaEditor_toolBarText 
		{ 
			get 
			{ 
				return ResourceManager.GetString("CriteriaEditor_toolBarText", _Culture); 
			} 
		} 

		/// <summary>
		/// GroupEditor texts, tooltips first and then labels; each call performs a fresh lookup, so
		/// a changed Culture applies to the next read.
		/// </summary>
		internal static string GroupEditor_btAddToolTip 
		{ 
			get 
			{ 
				return ResourceManager.GetString("GroupEditor_btAddToolTip", _Culture); 
			} 
		} 

		internal static string GroupEditor_btMoveDownToolTip 
		{ 
			get 
			{ 
				return ResourceManager.GetString("GroupEditor_btMoveDownToolTip", _Culture); 
			} 
		} 

		internal static string GroupEditor_btMoveLeftToolTip 
		{ 
			get 
			{ 
				return ResourceManager.GetString("GroupEditor_btMoveLeftToolTip", _Culture); 
			} 
		} 

		internal static string GroupEditor_btMoveRightToolTip 
		{ 
			get 
			{ 
				return ResourceManager.GetString("GroupEditor_btMoveRightToolTip", _Culture); 
			} 
		} 

		internal static string GroupEditor_btMoveUpToolTip 
		{ 
			get 
			{ 
				return ResourceManager.GetString("GroupEditor_btMoveUpToolTip", _Culture); 
			} 
		} 

		internal static string GroupEditor_lbColumnsText 
		{ 
			get 
			{ 
				return ResourceManager.GetString("GroupEditor_lbColumnsText", _Culture); 
			} 
		} 

		internal static string GroupEditor_lbExpressionText 
		{ 
			get 
			{ 
				return ResourceManager.GetString("GroupEditor_lbExpressionText", _Culture); 
			} 
		} 

		internal static string GroupEditor_lbGroupingText 
		{ 
			get 
			{ 
				return ResourceManager.GetString("GroupEditor_lbGroupingText", _Culture); 
			} 
		} 

		/// <summary>
		/// Column header texts for JoinEditor, with one resource key per header.
		/// </summary>
		internal static string JoinEditor_colLeftColumnName 
		{ 
			get 
			{ 
				return ResourceManager.GetString("JoinEditor_colLeftColumnName", _Culture); 
			} 
		} 

		internal static string JoinEditor_colOperatorColumnName 
		{ 
			get 
			{ 
				return ResourceManager.GetString("JoinEditor_colOperatorColumnName", _Culture); 
			} 
		} 

		internal static string JoinEditor_colRightColumnName 
		{ 
			get 
			{ 
				return ResourceManager.GetString("JoinEditor_colRightColumnName", _Culture); 
			} 
		} 

		internal static string JoinEditor_colUnmatchedLeftColumnName 
		{ 
			get 
			{ 
				return ResourceManager.GetString("JoinEditor_colUnmatchedLeftColumnName", _Culture); 
			} 
		} 

		internal static string JoinEditor_colUnmatchedRightColumnName 
		{ 
			get 
			{ 
				return ResourceManager.GetString("JoinEditor_colUnmatchedRightColumnName", _Culture); 
			} 
		} 

		/// <summary>
		/// SelectionEditor texts; the Distinct entries come as a Text key and a ToolTip key, and
		/// each is looked up independently.
		/// </summary>
		internal static string SelectionEditor_btMoveDownToolTip 
		{ 
			get 
			{ 
				return ResourceManager.GetString("SelectionEditor_btMoveDownToolTip", _Culture); 
			} 
		} 

		internal static string SelectionEditor_btMoveUpToolTip 
		{ 
			get 
			{ 
				return ResourceManager.GetString("SelectionEditor_btMoveUpToolTip", _Culture); 
			} 
		} 

		internal static string SelectionEditor_chkDistinctText 
		{ 
			get 
			{ 
				return ResourceManager.GetString("SelectionEditor_chkDistinctText", _Culture); 
			} 
		} 

		internal static string SelectionEditor_chkDistinctToolTip 
		{ 
			get 
			{ 
				return ResourceManager.GetString("SelectionEditor_chkDistinctToolTip", _Culture); 
			} 
		} 

		internal static string SelectionEditor_colAliasColumnName 
		{ 
			get 
			{ 
				return ResourceManager.GetString("SelectionEditor_colAliasColumnName", _Culture); 
			} 
		} 

		internal static string SelectionEditor_colColumnColumnName 
		{ 
			get 
			{ 
				return ResourceManager.GetString("SelectionEditor_colColumnColumnName", _Culture); 
			} 
		} 

		internal static string SelectionEditor_colFunctionColumnName 
		{ 
			get 
			{ 
				return ResourceManager.GetString("SelectionEditor_colFunctionColumnName", _Culture); 
			} 
		} 

		internal static string SelectionEditor_colSortColumnName 
		{ 
			get 
			{ 
				return ResourceManager.GetString("SelectionEditor_colSortColumnName", _Culture); 
			} 
		} 

		internal static string SelectionEditor_colTableColumnName 
		{ 
			get 
			{ 
				return ResourceManager.GetString("SelectionEditor_colTableColumnName", _Culture); 
			} 
		} 

		/// <summary>
		/// Title texts for TabbedQueryEditor tab pages, with one key per page: GroupBy, Having,
		/// Joins, OrderBy, Selection and Where.
		/// </summary>
		internal static string TabbedQueryEditor_tpGroupByTitle 
		{ 
			get 
			{ 
				return ResourceManager.GetString("TabbedQueryEditor_tpGroupByTitle", _Culture); 
			} 
		} 

		internal static string TabbedQueryEditor_tpHavingTitle 
		{ 
			get 
			{ 
				return ResourceManager.GetString("TabbedQueryEditor_tpHavingTitle", _Culture); 
			} 
		} 

		internal static string TabbedQueryEditor_tpJoinsTitle 
		{ 
			get 
			{ 
				return ResourceManager.GetString("TabbedQueryEditor_tpJoinsTitle", _Culture); 
			} 
		} 

		internal static string TabbedQueryEditor_tpOrderByTitle 
		{ 
			get 
			{ 
				return ResourceManager.GetString("TabbedQueryEditor_tpOrderByTitle", _Culture); 
			} 
		} 

		internal static string TabbedQueryEditor_tpSelectionTitle 
		{ 
			get 
			{ 
				return ResourceManager.GetString("TabbedQueryEditor_tpSelectionTitle", _Culture); 
			} 
		} 

		internal static string TabbedQueryEditor_tpWhereTitle 
		{ 
			get 
			{ 
				return ResourceManager.GetString("TabbedQueryEditor_tpWhereTitle", _Culture); 
			} 
		} 

	} 
}
