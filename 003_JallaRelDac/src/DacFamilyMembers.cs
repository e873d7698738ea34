using System;
using System.ComponentModel;
using System.ServiceProcess;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
	// Members the product families call on the DAC core: the data set's parameter and
	// locate-by-names helpers, and the Windows service control of TCRNetManager (the server control of a product).
	public partial class TCustomDADataSet
	{
		public TDAParam ParamByName(string Name) => (TDAParam)Params.ParamByName(Name);

		/// <summary>Locate over the fields named in a ';'-separated list.</summary>
		public bool LocateEx(string KeyFields, object KeyValues, TLocateExOptions Options) =>
			LocateEx(Array.ConvertAll(KeyFields.Split(';'), FieldByName), KeyValues, Options);
	}

	public partial class TDAScriptUtils
	{
		// The class method as the design packages call it, without the class reference.
		public static TCustomDASQL GetCommand(TDAScript Obj) => GetCommand(__n0ba531029d62ee9375458ccf.__nb235c1e93c71e7796b98d39c, Obj);
	}

	public partial class TCRNetManager
	{
		public class __n5d4e14cfe783740196c11f47 : TCRNetManagerClass { public static __n5d4e14cfe783740196c11f47 __nb235c1e93c71e7796b98d39c = new __n5d4e14cfe783740196c11f47(); }

		static string Machine(string Server) => string.IsNullOrEmpty(Server) ? "." : Server;

		static TCRServiceStatus StatusOf(ServiceControllerStatus Status)
		{
			switch (Status)
			{
				case ServiceControllerStatus.StartPending: return TCRServiceStatus.ssStartPending;
				case ServiceControllerStatus.StopPending: return TCRServiceStatus.ssStopPending;
				case ServiceControllerStatus.Running: return TCRServiceStatus.ssRunning;
				case ServiceControllerStatus.ContinuePending: return TCRServiceStatus.ssContinuePending;
				case ServiceControllerStatus.PausePending: return TCRServiceStatus.ssPausePending;
				case ServiceControllerStatus.Paused: return TCRServiceStatus.ssPaused;
				default: return TCRServiceStatus.ssStopped;
			}
		}

		/// <summary>The services of a machine (the local one for an empty name), with their display names and states.</summary>
		public static TCRServiceInfo[] GetServiceNames(TCRNetManagerClass Self, string Server) =>
			Array.ConvertAll(ServiceController.GetServices(Machine(Server)), s => new TCRServiceInfo { ServiceName = s.ServiceName, DisplayName = s.DisplayName, Status = StatusOf(s.Status) });

		public static TCRServiceStatus GetServiceStatus(TCRNetManagerClass Self, string Server, string ServiceName)
		{
			using (var s = new ServiceController(ServiceName, Machine(Server))) return StatusOf(s.Status);
		}

		/// <summary>Starts a service; ParamStr holds its start arguments, separated by spaces.</summary>
		public static void ServiceStart(TCRNetManagerClass Self, string Server, string ServiceName, string ParamStr)
		{
			using (var s = new ServiceController(ServiceName, Machine(Server)))
				s.Start(string.IsNullOrEmpty(ParamStr) ? new string[0] : ParamStr.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
		}

		public static void ServiceStop(TCRNetManagerClass Self, string Server, string ServiceName)
		{
			using (var s = new ServiceController(ServiceName, Machine(Server))) s.Stop();
		}
	}

	// The class methods of TDBAccessUtils as the design package calls them, without the class reference.
	public partial class TDBAccessUtils
	{
		static TDBAccessUtilsClass Cls => __n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c;
		// The class reference under the name the data and table editors pass.
		public static class TAccessKey { public static TDBAccessUtilsClass Default => Cls; }
		public class MetaTDBAccessUtils : TDBAccessUtilsClass { public static new MetaTDBAccessUtils Instance = new MetaTDBAccessUtils(); }
		public static TCustomDAConnection UsedConnection(TCustomDADataSet Obj) => UsedConnection(Cls, Obj);
		public static TDASQLGenerator SQLGenerator(TCustomDADataSet Obj) => SQLGenerator(Cls, Obj);
		public static TStatementTypes GetUpdateSQLStatementTypes(TCustomDADataSet Obj) => GetUpdateSQLStatementTypes(Cls, Obj);
		public static TCRTablesInfo GetTablesInfo(TCustomDADataSet Obj) => GetTablesInfo(Cls, Obj);
		public static void SetDesigning(Component Obj, bool Value, bool SetChildren) => SetDesigning(Cls, Obj, Value, SetChildren);
		public static string GetUpdatingTable(TCustomDADataSet Obj) => GetUpdatingTable(Cls, Obj);
		public static void SetUpdatingTable(TCustomDADataSet Obj, string Value) => SetUpdatingTable(Cls, Obj, Value);
		public static void GetKeyAndDataFields(TCustomDADataSet Obj, out TKeyAndDataFields KeyAndDataFields, bool ForceUseAllKeyFields) =>
			GetKeyAndDataFields(Cls, Obj, out KeyAndDataFields, ForceUseAllKeyFields);
		public static void QuickOpen(TCustomDADataSet Obj, ref TQuickOpenInfo Info) => QuickOpen(Cls, Obj, ref Info);
		public static void Restore(TCustomDADataSet Obj, TQuickOpenInfo Info) => Restore(Cls, Obj, Info);
		public static TCustomDADataSet.MetaTCustomDADataSet GetDataSetClass(TCustomDAUpdateSQL Obj) => Obj.DataSetClass();
		public static TCustomDASQL.MetaTCustomDASQL GetSQLClass(TCustomDAUpdateSQL Obj) => Obj.SQLClass();
		public static TCustomDAConnection UsedConnection(TDAMetaData Obj) => UsedConnection(Cls, Obj);
	}

	public partial class TMemDataSet
	{
		TDataSetField FDataSetField;
		/// <summary>The master's nested-table field this data set shows the rows of.</summary>
		public TDataSetField DataSetField { get => FDataSetField; set { FDataSetField = value; SetDataSetField(value); } }

		/// <summary>The blob of a field of the current record (null when there is no current record or the field holds none).</summary>
		public TBlob GetBlob(string FieldName)
		{
			IntPtr rec = GetActiveRecBuf();
			TField field = FieldByName(FieldName);
			return rec == IntPtr.Zero || field.FieldNo <= 0 ? null : FIRecordSet.GetObject((ushort)field.FieldNo, rec) as TBlob;
		}

		/// <summary>Writes the records (each field as text, null as an absent value) to an XML file; the position is kept.</summary>
		public void SaveToXML(string FileName)
		{
			var table = new System.Data.DataTable(Name == "" ? "DataSet" : Name);
			for (int i = 0; i < Fields.Count; i++) table.Columns.Add(Fields[i].FieldName, typeof(string));
			var keep = GetBookmark();
			DisableControls();
			try
			{
				for (First(); !Eof; Next())
				{
					var row = table.NewRow();
					for (int i = 0; i < Fields.Count; i++) row[i] = Fields[i].IsNull ? (object)DBNull.Value : Fields[i].AsString;
					table.Rows.Add(row);
				}
			}
			finally { GotoBookmark(keep); EnableControls(); }
			table.WriteXml(FileName, System.Data.XmlWriteMode.WriteSchema);
		}
	}

	public partial class TCustomDADataSet
	{
		/// <summary>Adds a condition to the WHERE clause of the SQL text.</summary>
		public void AddWhere(string Condition) => SQL.Text = SQLAddWhere(SQL.Text, Condition);

		/// <summary>Copies the data set's settings (connection, SQL texts, parameters, macros, options ...) to another data set.</summary>
		protected internal override void AssignTo(MarshalByRefObject Dest)
		{
			if (Dest is TCustomDADataSet D)
			{
				D.Connection = Connection;
				D.Transaction = Transaction;
				D.SQL.Text = SQL.Text;
				D.SQLInsert.Text = SQLInsert.Text;
				D.SQLUpdate.Text = SQLUpdate.Text;
				D.SQLDelete.Text = SQLDelete.Text;
				D.SQLLock.Text = SQLLock.Text;
				D.SQLRefresh.Text = SQLRefresh.Text;
				D.Params.Assign(Params);
				D.Macros.Assign(Macros);
				Options.AssignTo(D.Options);
				D.ParamCheck = ParamCheck;
				D.MasterFields = MasterFields;
				D.DetailFields = DetailFields;
				D.FetchRows = FetchRows;
				D.FetchAll = FetchAll;
				D.Debug = Debug;
				D.ReadOnly = ReadOnly;
				D.UniDirectional = UniDirectional;
				D.AutoCommit = AutoCommit;
				D.CachedUpdates = CachedUpdates;
				D.LocalUpdate = LocalUpdate;
				D.DMLRefresh = DMLRefresh;
				D.KeyFields = KeyFields;
				D.UpdatingTable = UpdatingTable;
			}
			else base.AssignTo(Dest);
		}
	}

	/// <summary>Which statement an update object runs (DBAccess).</summary>
	public enum TUpdateObject { uoInsert, uoDelete, uoModify, uoRefresh, uoLock }

	public partial class TCustomDAUpdateSQL
	{
		/// <summary>Copies the update statements and the data set to another update object (the editors' working copy).</summary>
		protected internal override void AssignTo(MarshalByRefObject Dest)
		{
			if (Dest is TCustomDAUpdateSQL D)
			{
				foreach (TStatementType t in Enum.GetValues(typeof(TStatementType)))
				{
					D.GetSQLIndex((sbyte)t).Assign(GetSQLIndex((sbyte)t));
					D.SetObjectIndex((sbyte)t, GetObjectIndex((sbyte)t));
				}
				// The copy knows the data set without taking its UpdateObject link.
				D.FDataSet = FDataSet;
			}
			else base.AssignTo(Dest);
		}

		/// <summary>The components that run each kind of update instead of this object's SQL, if any.</summary>
		public Component InsertObject { get => GetObjectIndex((sbyte)TStatementType.stInsert); set => SetObjectIndex((sbyte)TStatementType.stInsert, value); }
		public Component DeleteObject { get => GetObjectIndex((sbyte)TStatementType.stDelete); set => SetObjectIndex((sbyte)TStatementType.stDelete, value); }
		public Component ModifyObject { get => GetObjectIndex((sbyte)TStatementType.stUpdate); set => SetObjectIndex((sbyte)TStatementType.stUpdate, value); }
		public Component RefreshObject { get => GetObjectIndex((sbyte)TStatementType.stRefresh); set => SetObjectIndex((sbyte)TStatementType.stRefresh, value); }
		public Component LockObject { get => GetObjectIndex((sbyte)TStatementType.stLock); set => SetObjectIndex((sbyte)TStatementType.stLock, value); }
	}

	public partial class TDALoaderUtils
	{
		public static TCustomDAConnection UsedConnection(TDALoader Obj) => UsedConnection(MetaClass.Instance, Obj);
	}

	public partial class TDAMetaData
	{
		/// <summary>The metadata kinds the connection's catalogue reader answers.</summary>
		public void GetMetaDataKinds(TStrings List)
		{
			List.Clear();
			foreach (string Kind in TCRMetaData.Kinds) List.Add(Kind);
		}
	}
}
