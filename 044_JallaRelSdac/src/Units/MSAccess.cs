using System;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Units;

namespace JallaRel.Sdac.Units
{
	/// <summary>Gives the connect dialog class to use (a form's class reference).</summary>
	public delegate TClass TConnectDialogClassProc();

	/// <summary>Unit MSAccess: its routines and settings, written from their callers.</summary>
	public sealed partial class MSAccess
	{
		public static TConnectDialogClassProc DefConnectDialogClassProc;
		/// <summary>The IDE project's output folder (set at design time): a relative Compact database file is taken from there.</summary>
		public static string CurrentProjectOutputDir = "";
		/// <summary>Updates change only the fields that were modified.</summary>
		public static bool __UseUpdateOptimization = true;
		/// <summary>The field types whose parameters carry a size (a bit per TFieldType).</summary>
		public static readonly ulong FieldTypesWithSize = (1ul << (int)TFieldType.ftString) | (1ul << (int)TFieldType.ftFixedChar) |
			(1ul << (int)TFieldType.ftWideString) | (1ul << (int)TFieldType.ftBytes) | (1ul << (int)TFieldType.ftVarBytes);

		static TParser.__n73a5d83052b67db37e7d5dc5 Parser => TMSParser.ParserFactory.Instance;

		public static string AddWhere(string SQL, string Condition) => DBAccess._AddWhere(SQL, Condition, Parser, false);
		public static string DeleteWhere(string SQL) => DBAccess._SetWhere(SQL, "", Parser, true);
		public static string GetWhere(string SQL) => DBAccess._GetWhere(SQL, Parser, false);
		public static string SetOrderBy(string SQL, string Fields) => DBAccess._SetOrderBy(SQL, Fields, Parser);
		public static string GetOrderBy(string SQL) => DBAccess._GetOrderBy(SQL, Parser);

		public static TFieldType GetFieldType(ushort DataType) => TDataTypesMap.MetaClass.__nb235c1e93c71e7796b98d39c.GetFieldType(DataType);
		public static ushort GetDataType(TFieldType FieldType) => MemDS.GetDataType(FieldType);

		public static TParamType ConvertCRParamTypeToBDE(TParamDirection Value)
		{
			switch (Value)
			{
				case TParamDirection.pdInput: return TParamType.ptInput;
				case TParamDirection.pdOutput: return TParamType.ptOutput;
				case TParamDirection.pdInputOutput: return TParamType.ptInputOutput;
				case TParamDirection.pdResult: return TParamType.ptResult;
				default: return TParamType.ptUnknown;
			}
		}

		/// <summary>The databases of the connection's server (the connection is opened for it if it was closed).</summary>
		public static void GetDatabasesList(TCustomMSConnection Connection, TStrings List)
		{
			List.Clear();
			var Query = new TMSQuery(null);
			try
			{
				Query.Connection = Connection;
				Query.SQL.Text = "SELECT name FROM master.dbo.sysdatabases ORDER BY name";
				Query.Open();
				while (!Query.Eof)
				{
					List.Add(Query.Fields[0].AsString);
					Query.Next();
				}
			}
			finally
			{
				Query.Free();
			}
		}

		/// <summary>The SQL Server instances the network announces (SQL Browser broadcast through the framework's enumerator).</summary>
		public static void GetServerList(TStrings List)
		{
			List.Clear();
			try
			{
				var Table = System.Data.Sql.SqlDataSourceEnumerator.Instance.GetDataSources();
				foreach (System.Data.DataRow Row in Table.Rows)
				{
					string Instance = Convert.ToString(Row["InstanceName"]);
					List.Add(Convert.ToString(Row["ServerName"]) + (string.IsNullOrEmpty(Instance) ? "" : "\\" + Instance));
				}
			}
			catch (Exception E) when (E is NotImplementedException || E is NotSupportedException || E is InvalidOperationException)
			{
			}
		}
	}
}

namespace JallaRel.Sdac.Units
{
	/// <summary>Unit MSCompactConnection: the open modes of a Compact database as its connection string spells them.</summary>
	public sealed partial class MSCompactConnection
	{
		static readonly string[] Modes = { "Read Only", "Read Write", "Exclusive", "Shared Read" };

		public static string InitModeToStr(TMSInitMode Mode) => Modes[(int)Mode];

		public static bool StrToInitMode(string Value, ref TMSInitMode Mode)
		{
			int i = Array.FindIndex(Modes, m => string.Equals(m, Value?.Trim(), StringComparison.OrdinalIgnoreCase));
			if (i < 0)
				return false;
			Mode = (TMSInitMode)i;
			return true;
		}
	}
}
