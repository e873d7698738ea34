using System;
using System.ComponentModel;
using System.ServiceProcess;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
	// Members the product families call on the DAC core (asked for in this round): the data set's parameter and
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
}
