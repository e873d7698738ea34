/*
 * Keeps a process-wide list of known character set names for a connection editor. The static
 * constructor registers Finalization to run at module unload, then fills the list with defaults
 * through Initialize. GetCharsetList copies that list into the caller's strings. Before copying,
 * it adds names read from the connected database's RDB$CHARACTER_SETS table, but only when the
 * server or database differs from the last one loaded.
 */
using System;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Classes;
using Borland.Vcl.Controls;
using Borland.Vcl.Design;
using Borland.Vcl.Forms;
using Borland.Vcl.Registry;
using Borland.Vcl.Types;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;
using JallaRel.IbDac;
using JallaRel.IbDac.Design.Units;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac.Design.Units
{
	public sealed class IBCConnectionEditor
	{
		#region Initialization

		static IBCConnectionEditor()
		{
			// Registered before Initialize runs, so the list created there is freed by
			// Finalization when the module is unloaded.
			Borland.Delphi._FinalizeHandler finalizeHandler = new Borland.Delphi._FinalizeHandler(Finalization);
			Borland.Delphi.Units.System.RegisterModuleFinalize(finalizeHandler);
			Initialize();
		}

		#endregion

		#region Interface

		#region Constants declarations

		#region TIBCConnectionEditorForm

		public const ushort WM_SETDATABASETEXT = 1025;

		#endregion

		#endregion
		#region Variables declarations

		/// <summary>
		/// Server and database of the last successful load; they stay unchanged if the query fails,
		/// so the next call tries again.
		/// </summary>
		internal static string LastServer;
		internal static string LastDatabase;
		internal static TStringList KnownCharsetList;

		#endregion

		#region Functions & procedures declarations

		public static void GetCharsetList(TIBCConnection Connection, TStrings List)
		{
			TIBCQuery QSysCharset = null;
			if (Connection == null)
				Borland.Delphi.Units.System.Assert(Connection != null, "Assertion failure", "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCConnectionEditor.pas", 120);
			if (Connection.Connected)
			{
				if ((LastServer != Connection.Server) || (LastDatabase != Connection.Database))
				{
					try 
					{
						QSysCharset = new TIBCQuery(null);
						QSysCharset.Connection = Connection;
						QSysCharset.SQL.Text = "SELECT RDB$CHARACTER_SET_NAME FROM RDB$CHARACTER_SETS";
						QSysCharset.FetchAll = true;
						QSysCharset.Open();
						// Sorting before adding lets dupIgnore drop names already in the list, for
						// example ASCII from the defaults.
						KnownCharsetList.Sorted = true;
						while (!(QSysCharset.Eof))
						{
							KnownCharsetList.Add(QSysCharset.Fields[0].AsString);
							QSysCharset.Next();
						}
						KnownCharsetList.Sorted = false;
						// Unsorting first lets Move put NONE back at index 0 after sorting placed
						// it alphabetically.
						KnownCharsetList.Move(KnownCharsetList.IndexOf("NONE"), 0);
						LastServer = Connection.Server;
						LastDatabase = Connection.Database;
					}
					finally
					{
						QSysCharset.Free();
					}
				}
			}
			// Runs even when not connected, returning the defaults or the names from the last
			// load.
			List.Assign(KnownCharsetList);
		}

		public static void Finalization()
		{
			KnownCharsetList.Free();
		}

		public static void Initialize()
		{
			KnownCharsetList = new TStringList();
			KnownCharsetList.Duplicates = TDuplicates.dupIgnore;
			KnownCharsetList.Text = "NONE\rASCII\rBIG_5\rCYRL\rDOS437\rDOS737\rDOS775\rDOS850\rDOS852\rDOS857\rDOS858\rDOS860\rDOS861\rDOS862\rDOS863\rDOS864\rDOS865\rDOS866\rDOS869\rEUCJ_0208\rGB_2312\rISO8859_1\rISO8859_13\rISO8859_15\rISO8859_2\rISO8859_3\rISO8859_4\rISO8859_5\rISO8859_6\rISO8859_7\rISO8859_8\rISO8859_9\rKOI8R\rKOI8U\rKSC_5601\rNEXT\rOCTETS\rSJIS_0208\rUNICODE_FSS\rUTF8\rWIN1250\rWIN1251\rWIN1252\rWIN1253\rWIN1254\rWIN1255\rWIN1256\rWIN1257\rWIN1258\r";
		}

		#endregion
		#endregion
	}
}
