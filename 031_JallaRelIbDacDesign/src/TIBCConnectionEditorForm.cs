/*
 * Design-time editor form for an InterBase/Firebird connection. It copies the connection's
 * database, protocol, role, charset and params into controls. Each change handler writes the
 * edited value back to Connection and refreshes the state display through ShowState. Known servers
 * and their databases are kept under registry subkeys matching "Server" plus digits, holding
 * "Database" plus digits values; GetServerList and GetDatabaseList read them and AddServerToList
 * rewrites them. GetServerList fills FProtocols alongside the server list, and edServerChange
 * reads it. Picking the "<Browse...>" entry opens a file dialog and passes the chosen path back
 * through a posted window message.
 */
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.Dac.Units;
using JallaRel.IbDac.Units;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.IbDac.Design
{
	/// <summary>
	/// This is the IbDac connection form class.
	/// </summary>
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.Design.IBCConnectionEditor")]
	public partial class TIBCConnectionEditorForm : TDAConnectionEditorForm
	{
		/// <summary>
		/// Message posted to set the database text.
		/// </summary>
		public const int WM_SETDATABASETEXT = 1025;

		/// <summary>
		/// Turns the ofFileMustExist ordinal into its bit in the TOpenOptions set, so it can be
		/// OR-ed into a dialog's existing options without clearing the others.
		/// </summary>
		private const TOpenOptions FileMustExistOption = (TOpenOptions)(1 << (int)TOpenOption.ofFileMustExist);

		/// <summary>
		/// Ordinal, case-sensitive comparison that treats null as an empty string and returns 0 on
		/// a match; callers that want case-insensitive matching upper-case both sides first.
		/// </summary>
		private static int CompareStrings(string S1, string S2)
		{
			return System.String.CompareOrdinal(S1 ?? "", S2 ?? "");
		}

		/// <summary>
		/// Database event handler.
		/// </summary>
		public void edDatabaseChange(object Sender)
		{
			// Does nothing while FInDoInit is true; otherwise every path ends in ShowState through
			// the finally block.
			if (!FInDoInit)
			{
				try
				{
					// "<Browse...>" is the sentinel entry that GetDatabaseList appends as the last
					// item of the drop-down.
					if (CompareStrings(edDatabase.Text, "<Browse...>") == 0)
					{
						TOpenDialog DatabaseDialog = null;
						try
						{
							DatabaseDialog = new TOpenDialog(null);
							DatabaseDialog.Filter =
								"Database Files (*.gdb;*.fdb;*.ib)|*.gdb;*.fdb;*.ib" +
								"|InterBase Database Files (*.gdb)|*.gdb" +
								"|Firebird Database Files (*.fdb)|*.fdb" +
								"|InterBase 7 Database Files (*.ib)|*.ib" +
								"|All Files (*.*)|*.*";
							DatabaseDialog.Options = DatabaseDialog.Options | FileMustExistOption;
							if (DatabaseDialog.Execute())
							{
								Connection.Connected = false;
								// The path is not written straight into the combo box. It is
								// stored and a message is posted, so WMSetDataBaseText sets the
								// text after this change notification has returned.
								FDataBaseText = DatabaseDialog.FileName;
								Windows.PostMessage(Handle, WM_SETDATABASETEXT, IntPtr.Zero, IntPtr.Zero);
							}
							else
							{
								// On cancel the previous selection is restored. If the previous
								// value was typed text not in the list (index -1), it is re-posted
								// the same way a chosen file would be.
								edDatabase.ItemIndex = FCurrItemIndex;
								if ((FCurrItemIndex == -1) && (CompareStrings(FCurrItemText, "") != 0))
								{
									FDataBaseText = FCurrItemText;
									Windows.PostMessage(Handle, WM_SETDATABASETEXT, IntPtr.Zero, IntPtr.Zero);
								}
							}
						}
						finally
						{
							DatabaseDialog.Free();
						}
					}
					else
					{
						// Remembers the current choice so a later cancelled browse can restore it;
						// IndexOf gives -1 for text typed by hand.
						FCurrItemIndex = edDatabase.Items.IndexOf(edDatabase.Text);
						FCurrItemText = edDatabase.Text;
					}
					// When the browse entry was used, this briefly assigns the combo's current
					// text; the posted message later overwrites Connection.Database with the final
					// value.
					Connection.Database = edDatabase.Text;
				}
				finally
					{
					ShowState(false);
				}
			}
		}

		/// <summary>
		/// Database event handler.
		/// </summary>
		public void edDatabaseDropDown(object Sender)
		{
			JallaRel.Dac.Units.DacVcl.StartWait();
			try
			{
				// Saved before the list is rebuilt, because the rebuilt list may no longer contain
				// the typed text and edDatabaseChange needs it on cancel.
				FCurrItemText = edDatabase.Text;
				GetDatabaseList(edDatabase.Items);
				// Caps the visible rows at 20: 5 items show 5 rows, 30 items show 20 with a scroll
				// bar.
				if (edDatabase.Items.Count < 20)
				{
					edDatabase.DropDownCount = edDatabase.Items.Count;
				}
				else
				{
					edDatabase.DropDownCount = 20;
				}
			}
			finally
				{
				JallaRel.Dac.Units.DacVcl.StopWait();
			}
		}

		/// <summary>
		/// Protocol event handler.
		/// </summary>
		public void edProtocolChange(object Sender)
		{
			if (!FInDoInit)
			{
				try
				{
					if (CompareStrings(edProtocol.Text, "") != 0)
					{
						// Maps the selected name back to its enum ordinal. The list is filled by
						// GetProtocolList in ordinal order, so names and values line up.
						Connection.Options.Protocol = (TIBCProtocol)(byte)TypInfo.GetEnumValue(typeof(TIBCProtocol), edProtocol.Text);
					}
				}
				finally
					{
					ShowState(false);
				}
			}
		}

		/// <summary>
		/// Role event handler.
		/// </summary>
		public void edRoleChange(object Sender)
		{
			if (!FInDoInit)
			{
				try
				{
					Connection.Options.Role = edRole.Text;
				}
				finally
					{
					ShowState(false);
				}
			}
		}

		/// <summary>
		/// Charset event handler.
		/// </summary>
		public void edCharsetChange(object Sender)
		{
			if (!FInDoInit)
			{
				try
				{
					// Disconnects only when the charset really differs, so selecting the same
					// value again keeps an open connection.
					if (CompareStrings(Connection.Options.Charset, edCharset.Text) != 0)
					{
						Connection.Disconnect();
						Connection.Options.Charset = edCharset.Text;
					}
				}
				finally
					{
					ShowState(false);
				}
			}
		}

		/// <summary>
		/// Params event handler.
		/// </summary>
		public void meParamsExit(object Sender)
		{
			if (!FInDoInit)
			{
				try
				{
					// Params are copied only when the memo loses focus; DoSave copies them again
					// in case the form is saved without leaving the memo.
					Connection.Params.Text = meParams.Text;
				}
				finally
					{
					ShowState(false);
				}
			}
		}

		/// <summary>
		/// Client library event handler.
		/// </summary>
		public void btClientLibraryClick(object Sender)
		{
			TOpenDialog FileDialog = new TOpenDialog(null);
			try
			{
				FileDialog.Filter = "Dynamic link library (*.dll)|*.dll|All Files (*.*)|*.*";
				FileDialog.Options = FileDialog.Options | FileMustExistOption;
				if (FileDialog.Execute())
				{
					// Disconnects before the library path changes so the next connect uses the new
					// setting.
					Connection.Connected = false;
					edClientLibrary.SetFocus();
					edClientLibrary.Text = FileDialog.FileName;
					edClientLibrary.SelectAll();
				}
			}
			finally
				{
				FileDialog.Free();
			}
		}

		/// <summary>
		/// Server event handler.
		/// </summary>
		public void edServerChange(object Sender)
		{
			base.edServerChange(Sender);
			try
			{
				// An empty server selects protocol index 0. A server name not found in the list
				// leaves the protocol as it was.
				if (CompareStrings(edServer.Text, "") == 0)
				{
					edProtocol.ItemIndex = 0;
				}
				else
				{
					int Index = edServer.Items.IndexOf(edServer.Text);
					if (Index != -1)
					{
						// Relies on FProtocols entries matching server positions in edServer.Items
						// as filled by GetServerList.
						edProtocol.ItemIndex = FProtocols[Index];
					}
				}
			}
			finally
				{
				ShowState(false);
			}
		}

		/// <summary>
		/// ClientLibrary event handler.
		/// </summary>
		public void edClientLibraryChange(object Sender)
		{
			Connection.Connected = false;
		}
		
		/// <summary>
		/// Charset event handler.
		/// </summary>
		public void edCharsetDropDown(object Sender)
		{
			// Charset names are fetched each time the list drops down, using the edited
			// connection.
			JallaRel.IbDac.Design.Units.IBCConnectionEditor.GetCharsetList(GetConnection(), edCharset.Items);
		}

		/// <summary>
		/// WMSetDataBaseText event handler gets message WM_SETDATABASETEXT.
		/// </summary>
		[MessageMethod(WM_SETDATABASETEXT)]
		public virtual void WMSetDataBaseText(ref TMessage Message)
		{
			// Runs after edDatabaseChange has finished. It sets the text, pushes it to the
			// connection and selects it so the user can overwrite it at once.
			edDatabase.SetFocus();
			edDatabase.Text = FDataBaseText;
			Connection.Database = edDatabase.Text;
			edDatabase.SelectAll();
		}

		/// <summary>
		/// Return connection for edit.
		/// </summary>
		protected internal TIBCConnection GetConnection()
		{
			// FConnection is held by the base form; this cast assumes only a TIBCConnection was
			// stored through SetConnection.
			return (TIBCConnection)FConnection;
		}
		
		/// <summary>
		/// Set connection for edit.
		/// </summary>
		protected internal void SetConnection(TIBCConnection Value)
		{
			FConnection = Value;
		}
		
		/// <summary>
		/// DoInit event handler.
		/// </summary>
		protected internal override void DoInit()
		{
			// ConnToControls selects the protocol by finding its name in these items, so the list
			// must already hold the names; an empty list would give index -1.
			GetProtocolList(edProtocol.Items);
			base.DoInit();
			lbVersion.Caption = "2.20.0.12";
			FCurrItemIndex = -1;
			FCurrItemText = "";
			// The hidden client-library row's space is given to the params group with its bottom
			// kept fixed. With top 200, height 100 and library top 150, the group becomes top 150,
			// height 150, still ending at 300.
			gbParams.Height = (gbParams.Height + gbParams.Top) - edClientLibrary.Top;
			gbParams.Top = edClientLibrary.Top;
			lbClientLibrary.Visible = false;
			edClientLibrary.Visible = false;
			btClientLibrary.Visible = false;
		}
		
		/// <summary>
		/// DoActivate event handler.
		/// </summary>
		protected internal override void DoActivate()
		{
			base.DoActivate();
			// InitialProperty names the property the editor was opened for. "Params" opens the
			// options page with the memo focused, empty opens normally, and any other value raises
			// an assertion naming it.
			if (CompareStrings(InitialProperty, "Params") == 0)
			{
				PageControl.ActivePage = shOptions;
				meParams.SetFocus();
			}
			else if (CompareStrings(InitialProperty, "") != 0)
			{
				throw new EAssertionFailed(SysUtils.Format("%s (%s, line %d)", new object[]{InitialProperty, "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCConnectionEditor.pas", 171}));
			}
		}
		
		/// <summary>
		/// DoSave event handler.
		/// </summary>
		protected internal override void DoSave()
		{
			base.DoSave();
			Connection.Params.Text = meParams.Text;
		}
		
		/// <summary>
		/// FillInfo event handler.
		/// </summary>
		protected internal override void FillInfo()
		{
			meInfo.Lines.BeginUpdate();
			try
			{
				meInfo.Clear();
				string S = "Server Version: ";
				if (Connection.Connected)
				{
					// Prefers the Firebird version string when the server reports one and falls
					// back to the general version otherwise.
					if (CompareStrings(Connection.DatabaseInfo.FBVersion, "") != 0)
					{
						S += Connection.DatabaseInfo.FBVersion;
					}
					else
					{
						S += Connection.DatabaseInfo.Version;
					}
				}
				// When disconnected, each server-dependent line is still added with its label and
				// no value, so the memo always shows the same rows.
				meInfo.Lines.Add(S);
				
				S = "Client Version: " + JallaRel.IbDac.Units.IBCCall.GDSVersionSt;
				meInfo.Lines.Add(S);
				
				S = "ODS Version: ";
				if (Connection.Connected)
				{
					// ODS version is shown as major.minor, for example 11 and 2 become "11.2".
					S += (SysUtils.IntToStr(Connection.DatabaseInfo.ODSMajorVersion) + "." + SysUtils.IntToStr(Connection.DatabaseInfo.ODSMinorVersion));
				}
				meInfo.Lines.Add(S);
				
				S = "Client Library: gds32.dll";
				meInfo.Lines.Add(S);
				
				S = "Database SQL Dialect: ";
				if (Connection.Connected)
				{
					S += SysUtils.IntToStr(Connection.DatabaseInfo.DBSQLDialect);
				}
				meInfo.Lines.Add(S);
				
				// Puts the caret at the start of the memo after all lines have been added.
				meInfo.SelStart = 0;
			}
			finally
			{
				meInfo.Lines.EndUpdate();
			}
		}
		
		/// <summary>
		/// Copies the connection settings to the controls.
		/// </summary>
		protected internal override void ConnToControls()
		{
			base.ConnToControls();
			
			edDatabase.Text = Connection.Database;
			// The enum value is turned into its name and looked up among the list items, giving
			// the same index as its ordinal.
			edProtocol.ItemIndex = edProtocol.Items.IndexOf(TypInfo.GetEnumName(typeof(TIBCProtocol), (int)Connection.Options.Protocol));
			edRole.Text = Connection.Options.Role;
			edCharset.Text = Connection.Options.Charset;
			meParams.Text = Connection.Params.Text;
			try
			{
				// Any failure loading the client library is swallowed so the editor still opens
				// when the library cannot be loaded.
				JallaRel.IbDac.Units.IBCCall.LoadGDS();
			}
				#pragma warning disable 168
			catch (System.Exception E)
				#pragma warning restore 168
			{
			}
			// OnChange is detached while the text is set, so edClientLibraryChange does not
			// disconnect the connection just because the form is filling its controls.
			TNotifyEvent SavedOnChange = edClientLibrary.OnChange;
			edClientLibrary.OnChange = null;
			try
			{
				edClientLibrary.Text ="gds32.dll";
			}
			finally
			{
				edClientLibrary.OnChange = SavedOnChange;
			}
		}
		
		/// <summary>
		/// Fills the list with the servers stored in the registry.
		/// </summary>
		protected internal override void GetServerList(TStrings List)
		{
			List.Clear();
			// FProtocols is rebuilt alongside the list. An entry is appended only for a server
			// that was newly added and has an integer "Protocol" value.
			FProtocols = new int[0];
			if (FRegistry != null)
			{
				TStringList KeyList = new TStringList();
				string KeyName = FRegistry.CurrentPath;
				try
				{
					FRegistry.GetKeyNames(KeyList);
					KeyList.Sort();
					for (int I = 0; I <= KeyList.Count - 1; I++)
					{
						if (IsValidKeyValue(KeyList[I], "Server"))
						{
							FRegistry.CloseKey();
							FRegistry.OpenKey(KeyName + "\\" + KeyList[I], false);
							if (FRegistry.ValueExists("Server") && (FRegistry.GetDataType("Server") == TRegDataType.rdString))
							{
								string Value = SysUtils.Trim(FRegistry.ReadString("Server"));
								// Blank and duplicate server names are skipped, and only skipped
								// names get no protocol entry.
								bool Added = (CompareStrings(Value, "") != 0) && (List.IndexOf(Value) == -1);
								if (Added)
								{
									List.Add(Value);
								}
								if (Added && FRegistry.ValueExists("Protocol") && (FRegistry.GetDataType("Protocol") == TRegDataType.rdInteger))
								{
									int[] Protocols = new int[((FProtocols != null) ? FProtocols.Length : 0) + 1];
									if (FProtocols != null)
									{
										System.Array.Copy(FProtocols, Protocols, FProtocols.Length);
									}
									FProtocols = Protocols;
									FProtocols[((FProtocols != null) ? FProtocols.Length :0) - 1] = FRegistry.ReadInteger("Protocol");
								}
							}
						}
					}
				}
				finally
				{
					KeyList.Free();
					FRegistry.CloseKey();
					// The registry is reopened at the starting path even on failure, because the
					// loop leaves it positioned in a subkey.
					FRegistry.OpenKey(KeyName, false);
				}
			}
		}
		
		/// <summary>
		/// Stores the current server and database in the registry.
		/// </summary>
		protected internal override void AddServerToList()
		{
			if (FRegistry != null)
			{
				int I;
				TStringList KeyList = null;
				TStringList ValueList = null;
				TStringList DatabaseList = null;
				string ServerName;
				string ValueName;
				string CurrentServer;
				string CurrentDatabase;
				
				string KeyName = FRegistry.CurrentPath;
				CurrentServer = Connection.Server;
				CurrentDatabase = Connection.Database;
				try
				{
				KeyList = new TStringList();
				FRegistry.GetKeyNames(KeyList);
				KeyList.Sort();
				for (I = 0; I <= KeyList.Count - 1; I++)
				{
					if (IsValidKeyValue(KeyList[I], "Server"))
					{
						FRegistry.CloseKey();
						FRegistry.OpenKey(KeyName + "\\" + KeyList[I], false);
						if (CompareStrings(SysUtils.AnsiUpperCase(FRegistry.ReadString("Server")), SysUtils.AnsiUpperCase(CurrentServer)) == 0)
						{
							FRegistry.CloseKey();
							// A key for the same server, compared case-insensitively, is renamed
							// to "Server 0", so the current server sorts first when keys are
							// renumbered below.
							FRegistry.MoveKey(KeyName + "\\" + KeyList[I], KeyName + "\\" + "Server 0", true);
							break;
						}
					}
				}
				
				FRegistry.CloseKey();
				FRegistry.OpenKey(KeyName + "\\" + "Server 0", true);
				
				FRegistry.WriteString("Server", CurrentServer);
				// The protocol's item index is stored; it equals the enum ordinal because of how
				// GetProtocolList fills the list.
				FRegistry.WriteInteger("Protocol", edProtocol.ItemIndex);
				
				ValueList = new TStringList();
				FRegistry.GetValueNames(ValueList);
				ValueList.Sort();

				DatabaseList = new TStringList();
				// The current database goes first, then the stored ones in sorted value-name
				// order. Blank and duplicate entries are dropped and every old value is deleted
				// before rewriting.
				DatabaseList.Add(CurrentDatabase);
				for (I = 0; I <= ValueList.Count - 1; I++)
				{
					if (IsValidKeyValue(ValueList[I], "Database") && (FRegistry.GetDataType(ValueList[I]) == TRegDataType.rdString))
					{
						ServerName = SysUtils.Trim(FRegistry.ReadString(ValueList[I]));
						if ((CompareStrings(ServerName, "") != 0) && (DatabaseList.IndexOf(ServerName) == -1))
						{
							DatabaseList.Add(ServerName);
						}
						FRegistry.DeleteValue(ValueList[I]);
					}
				}
				for (I = 0; I <= DatabaseList.Count - 1; I++)
				{
					// Databases are written as "Database 1", "Database 2" and so on, in list
					// order.
					ValueName = SysUtils.Format("Database %d", new object[]{I + 1});
					FRegistry.WriteString(ValueName, DatabaseList[I]);
				}
				
				FRegistry.CloseKey();
				FRegistry.OpenKey(KeyName, false);
				
				FRegistry.GetKeyNames(KeyList);
				KeyList.Sort();
				I = 0;
				while (I < KeyList.Count)
				{
					// Removes names that are not server keys so only those get renumbered.
					if (!IsValidKeyValue(KeyList[I], "Server"))
					{
						KeyList.Delete(I);
					}
					else
					{
						I++;
					}
				}
				
				// Renaming runs from last to first so each target name is already vacated. With
				// Server 0, 1 and 2, the order is 2 to 3, then 1 to 2, then 0 to 1, and no key is
				// overwritten.
				for (I = KeyList.Count - 1; I >= 0; I--)
				{
					FRegistry.MoveKey(KeyList[I], SysUtils.Format("Server %d", new object[]{I + 1}), true);
				}
				}
				finally
				{
					DatabaseList.Free();
					ValueList.Free();
					KeyList.Free();
				
					FRegistry.CloseKey();
					FRegistry.OpenKey(KeyName, false);
				}
			}
		}
		
		/// <summary>
		/// Checks that a key or value name is the given name followed by spaces and digits.
		/// </summary>
		protected internal bool IsValidKeyValue(string Value, string Name)
		{
			bool Result;
			int I = Borland.Delphi.Units.System.Pos(SysUtils.AnsiUpperCase(Name), SysUtils.AnsiUpperCase(Value));
			if (I != 0)
			{
				I += Name.Length - 1;
				if (I < Value.Length)
				{
					I++;
				}
				while ((Value[I - 1] == ' ' || (Value[I - 1] >= '0' && Value[I - 1] <= '9')) && I != Value.Length)
				{
					I++;
				}
				Result = I == Value.Length;
			}
			else
				Result = false;
			return Result;
		}
		
		/// <summary>
		/// Fills the list with the databases stored in the registry for the current server.
		/// </summary>
		protected internal void GetDatabaseList(TStrings List)
		{
			List.Clear();
			// Matching is case-insensitive: both the stored "Server" value and the current server
			// are upper-cased.
			string ServerName = Borland.Vcl.Units.SysUtils.AnsiUpperCase(Connection.Server);
			if (FRegistry != null)
			{
				TStringList KeyList = new TStringList();
				TStringList ValueList = new TStringList();
				string KeyName = FRegistry.CurrentPath;
				try
				{
					FRegistry.GetKeyNames(KeyList);
					KeyList.Sort();
					for (int I = 0; I <= KeyList.Count - 1; I++)
					{
						FRegistry.CloseKey();
						FRegistry.OpenKey(KeyName + "\\" + KeyList[I], false);
						if (CompareStrings(SysUtils.AnsiUpperCase(FRegistry.ReadString("Server")), ServerName) == 0)
						{
							FRegistry.GetValueNames(ValueList);
							ValueList.Sort();
							for (int J = 0; J <= ValueList.Count - 1; J++)
							{
								if (IsValidKeyValue(ValueList[J], "Database") && (FRegistry.GetDataType(ValueList[J]) == TRegDataType.rdString))
								{
									string DatabaseName = SysUtils.Trim(FRegistry.ReadString(ValueList[J]));
									if ((CompareStrings(DatabaseName, "") != 0) && (List.IndexOf(DatabaseName) == -1))
									{
										List.Add(DatabaseName);
									}
								}
							}
						}
					}
				}
				finally
				{
					KeyList.Free();
					ValueList.Free();
					FRegistry.CloseKey();
					FRegistry.OpenKey(KeyName, false);
					// Appended in the finally block, so the browse sentinel is always the last
					// entry whenever a registry is present.
					List.Add("<Browse...>");
				}
			}
		}
		
		/// <summary>
		/// Fills the list with the protocol names.
		/// </summary>
		protected internal void GetProtocolList(TStrings List)
		{
			List.Clear();
			// Adds the names of ordinals 0 to 2, so each item's index equals its enum value.
			for (int	I = 0; I <= 2; I++)
			{
				string S = TypInfo.GetEnumName(typeof(TIBCProtocol), I);
				List.Add(S);
			}
		}
		
		/// <summary>
		/// Hidden from the designer's property grid; reads and writes go through GetConnection and
		/// SetConnection.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public TIBCConnection Connection
		{
			get
			{
				return GetConnection();
			}
			set
			{
				SetConnection(value);
			}
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public TIBCConnectionEditorForm(System.ComponentModel.Component Owner, [TAliasType(typeof(JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass) : base(Owner, DADesignUtilsClass)
		{
		}

		/// <summary>
		/// CreateNew constructor.
		/// </summary>
		[Borland.Delphi.TIdentifierAttribute("CreateNew")]
		public TIBCConnectionEditorForm(System.ComponentModel.Component AOwner, [DefaultParameterValue(default(int))] int Dummy, [DefaultParameterValue(default(Borland.Vcl.TCustomForm.__n0be0df517a220723ab663310)), In] Borland.Vcl.TCustomForm.__n0be0df517a220723ab663310 CreateNewMarker) : base(AOwner, Dummy, CreateNewMarker)
		{
		}
	}
}
