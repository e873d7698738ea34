using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.MyDac;
using JallaRel.MyDac.Units;
using System;
using System.ComponentModel;

namespace JallaRel.MyDac.Design
{
	[TUnitName("JallaRel.MyDac.Design.MyServerControlEditor")]
	public partial class TMyServerControlEditorForm : TCRTabEditorForm
	{
		public TMyServerControlEditorForm(Component Owner, TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
			: base(Owner, DADesignUtilsClass)
		{
		}

		public void edSizeChange(Object Sender)
		{
			Modified = true;
		}
		public void cbTableNamesExit(Object Sender)
		{
			ServerControl.TableNames = cbTableNames.Text;
			// The value is read back after assigning, so the box shows what the component kept
			// rather than what was typed.
			cbTableNames.Text = ServerControl.TableNames;
		}
		public void btAnalyzeClick(Object Sender)
		{
			ServerControl.AnalyzeTable();
			LoadColumnStates();
		}
		public void btOptimizeClick(Object Sender)
		{
			ServerControl.OptimizeTable();
			LoadColumnStates();
		}
		public void btCheckClick(Object Sender)
		{
			TMyCheckTypes CheckTypes = 0;
			if (cbCheckQuick.Checked)
				CheckTypes |= TMyCheckTypes.ctQuick;
			if (cbCheckFast.Checked)
				CheckTypes |= TMyCheckTypes.ctFast;
			if (cbCheckChanged.Checked)
				CheckTypes |= TMyCheckTypes.ctChanged;
			if (cbCheckMedium.Checked)
				CheckTypes |= TMyCheckTypes.ctMedium;
			if (cbCheckExtended.Checked)
				CheckTypes |= TMyCheckTypes.ctExtended;
			ServerControl.CheckTable(CheckTypes);
			LoadColumnStates();
		}
		public void cbFullProcessListClick(Object Sender)
		{
			// The process list has to be reopened for the full or short form to take effect.
			PageControlChange(null);
		}
		public void btRepairClick(Object Sender)
		{
			TMyRepairTypes RepairTypes = 0;
			if (cbQuick.Checked)
				RepairTypes |= TMyRepairTypes.rtQuick;
			if (cbExtended.Checked)
				RepairTypes |= TMyRepairTypes.rtExtended;
			if (cbUseFrm.Checked)
				RepairTypes |= TMyRepairTypes.rtUseFrm;
			ServerControl.RepairTable(RepairTypes);
			LoadColumnStates();
		}
		public void cbTableNamesDropDown(Object Sender)
		{
			// Pending text is pushed to the component first so the picker starts from the current
			// entry.
			cbTableNamesExit(null);
			TMyNamesForm f = new TMyNamesForm(null, DADesignUtilsClass);
			try
			{
				f.Connection = ServerControl.Connection;
				f.Names = cbTableNames.Text;
				f.Mode = TNamesMode.nmTables;
				f.ShowModal();
				if (f.ModalResult == TModalResult.mrOk)
				{
					cbTableNames.Text = f.Names;
				}
				cbTableNames.Update();
			}
			finally
			{
				f.Free();
			}
		}
		public void FormClose(Object Sender, ref TCloseAction Action)
		{
			SaveColumnStates();
		}

		public void btKillClick(Object Sender)
		{
			// Any answer other than No proceeds, including closing the dialog without choosing.
			if (Dialogs.MessageDlg(Borland.Delphi.Units.System.LoadResString(typeof(MyConsts), MyConsts.SAreYouSureKill), TMsgDlgType.mtConfirmation, TMsgDlgButtons.mbYes | TMsgDlgButtons.mbNo, 0) != (int)TModalResult.mrNo)
			{
				// Widths are saved before the kill because refreshing the list rebuilds the
				// columns. That rebuild happens through PageControlChange, which reloads them
				// afterwards.
				SaveColumnStates();
				int SaveRecNo = ServerControl.RecNo;
				try
				{
					// The process killed is the one in the current row, read from its "id" field.
					ServerControl.KillProcess(ServerControl.FieldByName("id").AsInteger);
					PageControlChange(null);
				}
				finally
				{
					// The row position is restored even if the kill fails. After a refresh the
					// same number may point to another process.
					ServerControl.RecNo = SaveRecNo;
				}
			}
		}
		public void btRefreshPLClick(Object Sender)
		{
			int SaveRecNo = ServerControl.RecNo;
			ServerControl.Refresh();
			// Refresh can move the cursor, so the row number is put back to keep the selection in
			// place.
			ServerControl.RecNo = SaveRecNo;
		}

		protected internal override void DoInit()
		{
			base.DoInit();
			Modified = false;
			if (ServerControl == null)
			{
				Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyServerControlEditor.pas", 153);
			}
			ServerControl.Close();
			// Long strings stay on only while the editor is open; DoFinish switches them off
			// again.
			ServerControl.Options.LongStrings = true;
			cbTableNames.Text = ServerControl.TableNames;
			DataSource.DataSet = ServerControl;
			if (ServerControl.Connection != null)
			{
				int MajorVersion = 0;
				int MinorVersion = 0;
				int ReleaseVersion = 0;
				MyCall.DecodeVersion(ServerControl.Connection.ClientVersion, out MajorVersion, out MinorVersion, out ReleaseVersion);
				// The USE_FRM repair option is enabled only for client version 4.1 or later, for
				// example 4.1.x or 5.0.x.
				cbUseFrm.Enabled = (((MajorVersion == 4) && (MinorVersion >= 1)) || (MajorVersion > 4));
			}
			// A grid may be swapped for another instance, so each field is passed by ref to
			// receive the replacement.
			ReplaceGrid(ref DBGridTables);
			ReplaceGrid(ref DBGridStatus);
			ReplaceGrid(ref DBGridVariables);
			ReplaceGrid(ref DBGridProcessList);
		}
		
		protected internal override void DoSave()
		{
		}
		protected internal override void DoFinish()
		{
			ServerControl.Close();
			ServerControl.Options.LongStrings = false;
		}

		protected internal void SaveColumnStates()
		{
			TDBGridColumns Columns1 = null;
			TRegistry reg = null;
			int i = 0;
			TDBGrid DBGrid = GetActiveDBGrid();
			// Only an open dataset has built columns worth saving. A closed grid returns early, so
			// its earlier widths are left untouched.
			if (DBGrid == null || DBGrid.DataSource == null || DBGrid.DataSource.DataSet == null || !DBGrid.DataSource.DataSet.Active)
				return;
			Columns1 = DBGrid.Columns;
			reg = new TRegistry();
			try
			{
				if (DBGrid.DataSource.DataSet.Active)
				{
					reg.OpenKey(KeyPath() + '\\' + FolderName + '\\' + DBGrid.Name, true);
					for (i = 0; i <= Columns1.Count - 1; i++)
					{
						// Widths are stored by column position, not by field name. If the column
						// order changes, saved widths land on the wrong columns.
						reg.WriteInteger("ColumnWidth" + SysUtils.IntToStr(i), Columns1[i].Width);
					}
					reg.CloseKey();
				}
			}
			finally
			{
				reg.Free();
			}
		}
		
		protected internal void LoadColumnStates()
		{
			TDBGridColumns Columns1 = null;
			TRegistry reg = null;
			int i = 0;
			TDBGrid DBGrid = GetActiveDBGrid();
			if (DBGrid == null || DBGrid.DataSource == null || DBGrid.DataSource.DataSet == null || !DBGrid.DataSource.DataSet.Active)
				return;
			Columns1 = DBGrid.Columns;
			reg = new TRegistry();
			try
			{
				// Passing false means the key is never created on load, so a missing key leads to
				// the default layouts below.
				if (reg.OpenKey(KeyPath() + '\\' + FolderName + '\\' + DBGrid.Name, false))
				{
					for (i = 0; i <= Columns1.Count - 1; i++)
					{
						if (reg.ValueExists("ColumnWidth" + SysUtils.IntToStr(i)))
							Columns1[i].Width = reg.ReadInteger("ColumnWidth" + SysUtils.IntToStr(i));
					}
					reg.CloseKey();
				}
				else
				{
					// These defaults apply only when no widths were saved for this grid, and only
					// when the column count matches the expected layout. Any other count keeps the
					// grid's own widths.
					if (((DBGrid == DBGridTables)) && (DBGrid.Columns.Count == 4))
					{
						DBGrid.Columns[0].Width = 100;
						// The last column takes whatever width the first three and a 15-pixel
						// margin leave, so the grid fills its client area on first use.
						DBGrid.Columns[3].Width = DBGrid.ClientWidth - DBGrid.Columns[0].Width - DBGrid.Columns[1].Width - DBGrid.Columns[2].Width - 15;
					}
					if ((DBGrid == DBGridStatus) || ((DBGrid == DBGridVariables)))
					{
						if (DBGrid.Columns.Count == 2)
						{
							DBGrid.Columns[0].Width = 200;
							// The value column gets the client width less the 200-pixel name
							// column and a 15-pixel margin. For example, 500 pixels gives 285.
							DBGrid.Columns[1].Width = DBGrid.ClientWidth - DBGrid.Columns[0].Width - 15;
						}
					}

					if (((DBGrid == DBGridProcessList)) && (DBGrid.Columns.Count == 8))
					{
						DBGrid.Columns[0].Width = 50;
						DBGrid.Columns[1].Width = 40;
						DBGrid.Columns[2].Width = 90;
						DBGrid.Columns[3].Width = 60;
						DBGrid.Columns[4].Width = 60;
						DBGrid.Columns[5].Width = 35;
						DBGrid.Columns[6].Width = 50;
						// Column 7 takes whatever width the first seven columns and a 20-pixel
						// margin leave. The first seven sum to 385, so on a 600-pixel client width
						// it gets 195. If less than 100 would be left, it gets a fixed 200
						// instead, and the grid scrolls sideways rather than squeezing the column.
						int RestWidth = DBGrid.ClientWidth - DBGrid.Columns[0].Width - DBGrid.Columns[1].Width - DBGrid.Columns[2].Width - DBGrid.Columns[3].Width - DBGrid.Columns[4].Width - DBGrid.Columns[5].Width - DBGrid.Columns[6].Width - 20;
						if (RestWidth < 100)
							DBGrid.Columns[7].Width = 200;
						else
							DBGrid.Columns[7].Width = RestWidth;
					}
				}
			}
			finally
			{
				reg.Free();
			}
		}
		
		protected internal TDBGrid GetActiveDBGrid()
		{
			TDBGrid Result = null;
			if ( PageControl.ActivePage == shTables)
				Result = DBGridTables;
			else if ( PageControl.ActivePage == shStatus)
				Result = DBGridStatus;
			else if ( PageControl.ActivePage == shVariables)
				Result = DBGridVariables;
			else if ( PageControl.ActivePage == shProcessList)
				Result = DBGridProcessList;
			else
			{
				Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyServerControlEditor.pas", 308);
			}
			return Result;
		}
		
		protected internal override bool SaveState()
		{
			bool Result = false;
			int i = 0;
			TRegistry reg = null;
			Result = base.SaveState();
			reg = new TRegistry();
			try
			{
				// Every checkbox on the form is saved under its component name. Renaming a
				// checkbox loses its stored state.
				reg.OpenKey(KeyPath() + '\\' + FolderName, true);
				for (i = 0; i <= TComponentHelper.get_ComponentCount(this) - 1; i++)
				{
					Component Comp = TComponentHelper.get_Components(this, i);
					if (Comp is TCheckBox)
					{
						reg.WriteBool(TComponentHelper.get_Name(Comp), (Comp as TCheckBox).Checked);
					}
				}
			}
			finally
			{
				reg.Free();
			}
			return Result;
		}
		
		protected internal override bool LoadState()
		{
			bool Result = false;
			int i = 0;
			TRegistry reg = null;
			Result = base.LoadState();
			reg = new TRegistry();
			try
			{
				reg.OpenKey(KeyPath() + '\\' + FolderName, true);
				for (i = 0; i <= TComponentHelper.get_ComponentCount(this) - 1; i++)
				{
					Component Comp = TComponentHelper.get_Components(this, i);
					// Only names with a stored value are restored, so new checkboxes keep their
					// designed state.
					if (reg.ValueExists(TComponentHelper.get_Name(Comp)) && (Comp is TCheckBox))
					{
						(Comp as TCheckBox).Checked = reg.ReadBool(TComponentHelper.get_Name(Comp));
					}
				}
			}
			finally
			{
				reg.Free();
			}
			return Result;
		}

		protected internal override Component GetComponent()
		{
			Component Result = null;
			Result = FServerControl;
			return Result;
		}
		protected internal override void SetComponent(Component Value)
		{
			FServerControl = (TMyServerControl)Value;
		}
		protected internal override void DoPageControlChanging(object Sender, ref bool AllowChange)
		{
			// Widths of the page being left are saved before its dataset is closed by the page
			// switch.
			SaveColumnStates();
		}
		protected internal override void DoPageControlChange(object Sender)
		{
			// One component serves every page, so it is closed before the query for the new page
			// runs. The Tables page opens nothing here.
			ServerControl.Close();
			if (PageControl.ActivePage == shStatus)
				ServerControl.ShowStatus();
			else if (PageControl.ActivePage == shVariables)
				ServerControl.ShowVariables();
			else if (PageControl.ActivePage == shProcessList)
				ServerControl.ShowProcessList(cbFullProcessList.Checked);
			LoadColumnStates();
		}


		[Browsable(false)]
		public TMyServerControl ServerControl
		{
			get
			{
				TMyServerControl Result = null;
				Result = FServerControl;
				return Result;
			}
			set
			{
				FServerControl = value;
			}
		}
		
		public void ActivateServerControlSheet()
		{
			PageControl.ActivePage = shTables;
		}
		
		private static void ReplaceGrid(ref TDBGrid DBGrid)
		{
			TCustomDBGrid localDBGrid = DBGrid;
			if (CREditor.ReplaceGridToCRGrid(ref localDBGrid))
			{
				DBGrid = localDBGrid as TDBGrid;
				// The trailing bracket in the set strings is kept as written. It is part of the
				// text handed to SetPropValue.
				TypInfo.SetPropValue(DBGrid, "Options", "dgTitles,dgIndicator,dgColumnResize,dgColLines,dgRowLines,dgTabs,dgConfirmDelete,dgCancelOnExit]");
				TypInfo.SetPropValue(DBGrid, "OptionsEx", "dgeRecordCount,dgeSearchBar,dgeLocalFilter]");
			}			
		}		
		
	}
#if MYDAC_DESIGN_SHELLS // empty repeats of MyMenu.cs's classes, which are built
	[TUnitName("JallaRel.MyDac.Design.MyMenu")]
	public class TMyMenu : TDAProductMenu
	{
	}
	[TUnitName("JallaRel.MyDac.Design.MyAbout")]
	public class TMydacAboutForm : TForm
	{
		public TMydacAboutForm(Component AOwner)
			: base(AOwner)
		{
		}
	}
	[TUnitName("JallaRel.MyDac.Design.MyDesign")]
	public class TMyDesignNotification : TDADesignNotification
	{
	}
	[TUnitName("JallaRel.MyDac.Design.MyDesign")]
	public class TMyConnectionList : TDAConnectionList
	{
	}
#endif
}
