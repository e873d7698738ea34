/*
 * Represents a MySQL user-defined function loaded from a shared library and registered in
 * mysql.func. The object has no owner; it is named by its bare function name and placed under the
 * connection's current database in the tree path. Rows are read by column position, and DDL is
 * produced as CREATE [AGGREGATE] FUNCTION ... RETURNS ... SONAME, with drop-and-create used for
 * any change.
 */
using System;
using System.Data;
using System.ComponentModel;

using JallaRel.Common;
using JallaRel.Common.Core;

using System.Text;

namespace JallaRel.DbTools.DbObjects.MySql
{
	public class MySqlUdf : DbObject
	{
		private bool isAggregate = false;
		private UdfReturnType returns;
		private string libraryName = "";
		private bool loaded = false;

		#region Constructors
		public MySqlUdf(string name, IDataConnectionSupport connectionSupport) :
			base(name, "", connectionSupport)
		{
			this.ObjectType = "Udf";
		}

		public MySqlUdf(IDataReader reader, IDataConnectionSupport connectionSupport) :
			this("", connectionSupport)
		{
			this.InitializeFromReader(reader);
		}
		#endregion

		public bool Aggregate
		{
			get { return isAggregate; }
			set { isAggregate = value; }
		}

		public UdfReturnType Returns
		{
			get { return returns; }
			set { returns = value; }
		}

		public string LibraryName
		{
			get { return libraryName; }
			set 
			{ 
				// A null library name is stored as "", so GetDdlText never writes a null SONAME.
				if (value == null)
					libraryName = "";
				else
					libraryName = value;
			}
		}

		[Browsable(false)]
		public override string Owner
		{
			get
			{
				return base.Owner;
			}
		}

		[Browsable(false)]
		public override bool CanRename
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The name is validated without owner or parent, since a UDF is not schema-qualified.
		/// </summary>
		public override string FullName
		{
			get
			{
				return MySqlNameConverter.Instance.Validate(Name, Utils.ValidateOptions.NoOwner | Utils.ValidateOptions.NoParent);
			}
		}
		
		public override string GetPath(SchemaType schemaType)
		{
			string database = ConnectionSupport.Database;
			// When the connection has no current database, the path is placed under the first name
			// returned by GetDatabaseNames.
			if (JallaRel.DbTools.Utils.MiscUtils.IsEmpty(database))
				database = ConnectionSupport.GetDatabaseNames(false)[0];

			return String.Format("{1}{0}{2}{0}{3}",
				'\u0001',
				database,
				GlossaryRes.Udfs,
				Name); 
		}

		public override void CopyTo(DbObject o)
		{
			MySqlUdf dest = (MySqlUdf)o;
			dest.Name = Name;
			dest.isAggregate = isAggregate;
			dest.returns = returns;
			dest.libraryName = libraryName;
		}

		protected override void DoDescribe(bool force)
		{
			if (!force && loaded)
				return;

			ServiceManager.Wait.Start();
			IDataReader reader = null;
			try
			{
				reader = QueryHelper.ExecuteReader(ConnectionSupport, "SELECT * FROM mysql.func WHERE name = '" + MySqlNameConverter.Instance.DoubleStringQuote(Name) + "'");
				if (reader.Read())
					this.InitializeFromReader(reader);
				else
					throw new NotExistedException(Name);
			}
			finally
			{
				if (reader != null)
					if (!reader.IsClosed)
						reader.Close();
				ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Columns are read by position, not by name: 0 is the name, 1 is the return type as a byte
		/// cast to UdfReturnType, 2 is the library, and 3 is the type, where only "aggregate" sets
		/// Aggregate.
		/// </summary>
		public override void InitializeFromReader(IDataReader reader)
		{
			Name = reader.GetString(0);
			returns = (UdfReturnType) reader.GetByte(1);
			libraryName = reader.GetString(2);
			isAggregate = reader.GetString(3) == "aggregate";
			loaded = true;
		}


		public override DbObjectState GetObjectState()
		{
			IDataReader reader = null;
			DbObjectState result = DbObjectState.Unknown;
			try
			{
				string sqlText = "SELECT * FROM mysql.func WHERE name = '" + MySqlNameConverter.Instance.DoubleStringQuote(Name) + "'";
				
				reader = QueryHelper.ExecuteReader(ConnectionSupport, sqlText);
				// Returning from inside try still runs finally, so the reader is closed on this
				// path too.
				if (reader.Read())
					return DbObjectState.Exists;
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}
			
			
			return result;
		}

		public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
		{
			// If Equals reports any difference, the original's DROP FUNCTION is returned followed
			// by a new CREATE; equal objects give an empty string.
			if (!Equals(originalObject))
				return originalObject.GetDropText(options) + Environment.NewLine + GetDdlText(options);

			return string.Empty;
		}

		public override string GetDdlText(IOptionGroup options)
		{
			// Example: an aggregate function returning the REAL member gives "CREATE AGGREGATE
			// FUNCTION <name>", then "  RETURNS REAL", then "  SONAME \"<library>\";". The return
			// type is written as its enum member name.
			string commandText = "CREATE " + (isAggregate ? "AGGREGATE " : string.Empty) + "FUNCTION " +
				MySqlNameConverter.Instance.Validate(Name, JallaRel.DbTools.Utils.ValidateOptions.NoOwner | JallaRel.DbTools.Utils.ValidateOptions.NoParent) +
				Environment.NewLine + "  RETURNS " + returns.ToString() +
				Environment.NewLine + "  SONAME \"" + libraryName + "\";";

			return commandText;
		}

		public override string GetDropText(IOptionGroup options)
		{
			return "DROP FUNCTION " + MySqlNameConverter.Instance.Validate(Name, JallaRel.DbTools.Utils.ValidateOptions.NoOwner | JallaRel.DbTools.Utils.ValidateOptions.NoParent) + ";";
		}

		public override object Clone()
		{
			MySqlUdf newUdf = new MySqlUdf(Name, ConnectionSupport);
			CopyTo(newUdf);

			return newUdf;
		}

	}
}
