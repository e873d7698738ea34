using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// SQL text owned by another program (a design-time component) that the tools edit or run.
	/// </summary>
	public interface ISqlSource
	{
		string Name { get; }
		string ConnectionString { get; }
		string DesignerName { get; }
		string Sql { get; set; }
		int ParameterCount { get; set; }

		void GetParameter(int index, out CommandParameterInfo info);
		void SetParameter(int index, CommandParameterInfo info);
		void Close();
	}

	/// <summary>
	/// Tells an editor window that the ISqlSource it shows changed outside the tools.
	/// </summary>
	public interface ISqlSourceNotifier
	{
		void OnSqlSourceChanged();
		void OnSqlSourceDeleted();
		void OnSqlSourceRenamed(string prevName);
	}

	/// <summary>
	/// A SQL editor placed in another program's window.
	/// </summary>
	public interface ISqlEditor
	{
		IntPtr Handle { get; }
		string Text { get; set; }
		bool Modified { get; set; }
		bool ReadOnly { get; set; }

		void SetConnection(string connectionString);
	}

	/// <summary>
	/// The security manager window: users, roles and their privileges of one connection.
	/// </summary>
	public interface ISecurityManager
	{
		IHierarchy SecurityHierarchy { get; }
		INode SelectedNode { get; }

		void OpenDbObject(IDbObject dbObject);
		void AddNewObject(string objectType);
		INode SelectPath(string fullPath);
	}

	/// <summary>
	/// The debugger's watch expressions.
	/// </summary>
	public interface IWatchCollection : System.Collections.ICollection
	{
		Watch this[int index] { get; }

		void Add(string expression);
		int Add(Watch watch);
		void Remove(Watch value);
	}
}
