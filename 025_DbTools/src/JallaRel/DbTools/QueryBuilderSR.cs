/*
 * Serves a second, separate set of localized query builder texts through its own lazily created
 * ResourceManager and its own culture field. It works like QueryBuilderRes but keeps independent
 * state, so setting the culture in one class leaves the other unchanged.
 */
using System.Data;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Resources;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Provides access to the QueryBuilderSR resources of the library (all the textual strings,
	/// such as exception messages).
	/// </summary>
	///<exclude/>
	internal class QueryBuilderSR 
	{ 
		private static ResourceManager  resMgr; 
		private static System.Globalization.CultureInfo _Culture ; 
		static QueryBuilderSR()
		{
			_Culture = ServiceManager.CultureInfo;
		}

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static ResourceManager  ResourceManager 
		{ 
			get 
			{ 
				if (object.ReferenceEquals(resMgr, null)) 
				{ 
					// The base name comes from this type, so these keys must live in the
					// QueryBuilderSR resource set, not in QueryBuilderRes.
					ResourceManager temp0 = new ResourceManager(typeof(QueryBuilderSR)); 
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
			set 
			{ 
				_Culture = value; 
			} 
		} 

		/// <summary>
		/// Returns null when the key is missing from every culture in the fallback chain.
		/// </summary>
		internal static string DataGridCriterionColumn_HeaderString 
		{ 
			get 
			{ 
				return ResourceManager.GetString("DataGridCriterionColumn_HeaderString", _Culture); 
			} 
		} 

		internal static string GroupEditorGroupBy 
		{ 
			get 
			{ 
				return ResourceManager.GetString("GroupEditorGroupBy", _Culture); 
			} 
		} 

		internal static string GroupEditorOrderBy 
		{ 
			get 
			{ 
				return ResourceManager.GetString("GroupEditorOrderBy", _Culture); 
			} 
		} 

	} 
}
