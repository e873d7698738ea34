using System;
using System.Data.Common;
using System.Windows.Forms;
using JallaRel.DbTools;

namespace Devart.SytaTor
{
	/// <summary>
	/// The key/value pairs of a connection string; keys are matched without regard to case, and
	/// ToString joins the pairs again.
	/// </summary>
	internal sealed class DbConnectionString
	{
		private readonly DbConnectionStringBuilder builder = new DbConnectionStringBuilder();

		/// <param name="synonyms">Other names of keys; none are used by the shell (null).</param>
		public DbConnectionString(string connectionString, object synonyms)
		{
			builder.ConnectionString = connectionString ?? string.Empty;
		}

		public string this[string key]
		{
			get { return Convert.ToString(builder[key]); }
			set { builder[key] = value; }
		}

		public bool ContainsKey(string key)
		{
			return builder.ContainsKey(key);
		}

		public override string ToString()
		{
			return builder.ConnectionString;
		}

		/// <summary>The connection string without the named keys.</summary>
		public static string RemoveKeyValuePairs(string connectionString, string[] keys)
		{
			DbConnectionString result = new DbConnectionString(connectionString, null);
			foreach (string key in keys)
				result.builder.Remove(key);
			return result.ToString();
		}
	}

	internal static class DataConnectionHelper
	{
		/// <summary>
		/// Closes a connection that is being removed; a transaction still open is rolled back
		/// when force is set, else the connection is left open.
		/// </summary>
		public static void ReleaseConnection(IDataConnection connection, bool force)
		{
			if (!connection.IsOpen || (connection.InTransaction && !force))
				return;
			if (connection.InTransaction)
				connection.ConnectionSupport.Rollback();
			connection.Close();
		}
	}

	/// <summary>Windows language ids of the product's translations (IProductInfo.Language).</summary>
	internal static class Languages
	{
		public const int EnglishLanguage = 1033;
		public const int RussianLanguage = 1049;
	}
}

namespace Devart.SytaTor.Utils
{
	/// <summary>
	/// Lets a control's window messages be handled before the control: the first filter that
	/// returns true takes the message.
	/// </summary>
	internal static class ControlMessageFilter
	{
		public delegate bool Filter(Control control, ref Message m);

		public static event Filter Filters;

		public static bool PreProcess(Control control, ref Message m)
		{
			if (Filters == null)
				return false;
			foreach (Filter filter in Filters.GetInvocationList())
				if (filter(control, ref m))
					return true;
			return false;
		}
	}
}

namespace Devart.SytaTor
{
	/// <summary>A tool window page that shows a data grid; Print is offered while it is active.</summary>
	internal class DataGridHost : UserControl
	{
		private readonly DevExpress.XtraGrid.GridControl grid = new DevExpress.XtraGrid.GridControl { Dock = DockStyle.Fill };

		public DataGridHost()
		{
			Controls.Add(grid);
		}

		public DevExpress.XtraGrid.GridControl Grid
		{
			get { return grid; }
		}
	}
}
