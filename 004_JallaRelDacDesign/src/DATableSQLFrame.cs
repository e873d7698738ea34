/*
 * Two editor pages for data access components. The first builds a table-based query from a table
 * name, a filter and order fields. Each control's exit handler writes its value to the component
 * only when it differs. It then regenerates the read-only SQL preview and flags the page as
 * modified. The second edits the component's query text in a memo. That memo can be replaced by a
 * database tools editor when the page activates. Text is copied between the memo and the component
 * on load and on exit.
 */
namespace JallaRel.Dac.Design
{
	using System.Runtime.InteropServices;
	using System.ComponentModel;
	using Borland.Delphi;
	using Borland.Vcl.Units;
	using Borland.Vcl;
	using JallaRel.Dac.Design.Units;

	[TUnitNameAttribute("JallaRel.Dac.Design.DATableSQLFrame")]
	public partial class TDATableSQLFrame : TCRFrame // , IUnknown
	{
		public TLabel Label2;
		public TComboBox cbTableName;
		public TLabel Label4;
		public TEdit edOrderFields;
		public TLabel Label1;
		public TEdit edFilter;
		public TMemo meSQL;
		
		protected internal bool FListGot;
		
		protected internal bool FAllTables;
		
		public void cbTableNameDropDown(object Sender)
		{
			TCustomDAConnection connection;
			// The connection is resolved from the local copy of the data set being edited. With no
			// connection, the list stays unfilled.
			connection = TDBAccessUtils.UsedConnection(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, GetLocalTable());
			if (connection != null)
			{
				try
				{
					// Table names are fetched only once per frame. Later drop-downs reuse the list
					// already loaded.
					if (!FListGot)
					{
						GetTableNames(connection, cbTableName.Items);
						FListGot = true;
					}
				}
				catch (System.Exception)
				{
					// A failure while listing tables is reported through the application's handler
					// rather than propagated out of the drop-down event.
					Forms.Application.HandleException(this);
				}
			}
		}
		
		public void cbTableNameExit(object Sender)
		{
			try
			{
				// The typed text is trimmed and unquoted before it is compared with the stored
				// name, so "  Emp " and "Emp" count as equal. The raw combo text is what gets
				// stored.
				if (string.CompareOrdinal(TDBAccessUtils.UnQuoteName(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, GetLocalTable(), SysUtils.Trim(cbTableName.Text)) ?? "", Editor.DADesignUtilsClass.GetTableName(GetLocalTable()) ?? "") != 0)
				{
					Editor.DADesignUtilsClass.SetTableName(GetLocalTable(), cbTableName.Text);
					InitSQL();
					Modified = true;
				}
			}
			catch (System.Exception)
			{
				// Focus returns to the table combo before the error is re-raised, so the user can
				// correct the name.
				cbTableName.SetFocus();
				throw;
			}
		}
		
		public void edOrderFieldsExit(object Sender)
		{
			if (string.CompareOrdinal(edOrderFields.Text ?? "", Editor.DADesignUtilsClass.GetOrderFields(GetLocalTable()) ?? "") != 0)
			{
				Editor.DADesignUtilsClass.SetOrderFields(GetLocalTable(), edOrderFields.Text);
				InitSQL();
				Modified = true;
			}
		}
		
		public void edFilterExit(object Sender)
		{
			// A null filter on either side is compared as an empty string.
			if (string.CompareOrdinal(edFilter.Text ?? "", GetLocalTable().FilterSQL ?? "") != 0)
			{
				GetLocalTable().FilterSQL = edFilter.Text;
				InitSQL();
				Modified = true;
			}
		}

		protected internal override void DoActivate()
		{
			base.DoActivate();
			// The SQL preview is rebuilt first, then the three inputs are filled from the local
			// component.
			InitSQL();
			cbTableName.Text = Editor.DADesignUtilsClass.GetTableName(GetLocalTable());
			edFilter.Text = GetLocalTable().FilterSQL;
			edOrderFields.Text = Editor.DADesignUtilsClass.GetOrderFields(GetLocalTable());
		}

		protected internal void InitSQL()
		{
			// The memo is cleared first, so it stays empty when no table is set or preparation
			// fails.
			meSQL.Lines.Text = "";
			try
			{
				if (!string.IsNullOrEmpty(Editor.DADesignUtilsClass.GetTableName(GetLocalTable())))
				{
					Editor.DADesignUtilsClass.PrepareSQL(GetLocalTable());
					meSQL.Lines.Text = GetLocalTable().FinalSQL;
				}
			}
			catch (System.Exception E)
			{
				// Only EOutOfResources is swallowed here. Every other exception reaches the
				// caller.
				if (!(E is EOutOfResources))
				{
					throw;
				}
			}
		}

		protected internal TCustomDADataSet GetLocalTable()
		{
			TCustomDADataSet result;
			// Throws an invalid cast when the editor's local component is not a TCustomDADataSet.
			result = (TCustomDADataSet)(Editor.LocalComponent);
			return result;
		}

		protected internal virtual void GetTableNames(TCustomDAConnection Connection, TStrings Items)
		{
			Connection.GetTableNames(Items, FAllTables);
		}

		public TDATableSQLFrame(Component Owner) : base(Owner)
		{
		}
	}
	[TUnitNameAttribute("JallaRel.Dac.Design.DASQLFrame")]
	public partial class TDASQLFrame : TCRFrame // , IUnknown
	{
		public TMemo meSQL;
		public TPanel Panel1;
		
		public void meSQLExit(object Sender)
		{
			// Trailing whitespace is ignored when deciding whether the memo differs from the
			// component.
			if (string.CompareOrdinal(SysUtils.TrimRight(LocalComponentSQL.Text) ?? "", SysUtils.TrimRight(SQLText) ?? "") != 0)
			{
				SaveMemo();
				Modified = true;
			}
		}

		protected internal string GetSQLText()
		{
			string result;
			result = CREditor.GetMemoText(meSQL);
			return result;
		}

		protected internal void SetSQLText([In] string Value)
		{
			// Writing is skipped when the texts differ only in leading or trailing whitespace, so
			// the memo's existing text is kept.
			if (string.CompareOrdinal(SysUtils.Trim(SQLText) ?? "", SysUtils.Trim(Value) ?? "") != 0)
				CREditor.SetMemoText(meSQL, Value);
		}

		protected internal virtual void LoadMemo()
		{
			SQLText = LocalComponentSQL.Text;
		}

		protected internal virtual void SaveMemo()
		{
			// The component receives the memo text with whitespace trimmed at both ends.
			LocalComponentSQL.Text = SysUtils.Trim(SQLText);
		}

		protected internal override void DoActivate()
		{
			// The memo may be swapped for another control through the ref argument before the text
			// is loaded into it.
			DBToolsClient.DBTools.ReplaceMemo(ref meSQL, Editor.DADesignUtilsClass, Editor.Component);
			LoadMemo();
		}

		protected internal virtual TStrings GetLocalComponentSQL()
		{
			TStrings result;
			result = Editor.DADesignUtilsClass.GetSQL(Editor.LocalComponent, TStatementType.stQuery);
			return result;
		}

		protected internal virtual void SetLocalComponentSQL(TStrings Value)
		{
			Editor.DADesignUtilsClass.SetSQL(Editor.LocalComponent, Value, TStatementType.stQuery);
		}

		protected internal string SQLText
		{
			get
			{
				string result;
				result = GetSQLText();
				return result;
			}
			[param: In]
            set
			{
				SetSQLText(value);
			}
		}
		
		protected internal TStrings LocalComponentSQL
		{
			get
			{
				TStrings result;
				result = GetLocalComponentSQL();
				return result;
			}
			set
			{
				SetLocalComponentSQL(value);
			}
		}
		
		public override TWinControl ActiveControl()
		{
			TWinControl result;
			// Focus goes to the database tools editor frame when one hosts the memo, and to the
			// memo itself otherwise.
			if (DBToolsClient.DBTools.HasDACSqlEditorFrame(meSQL))
				result = DBToolsClient.DBTools.GetDACSqlEditorFrame(meSQL);
			else
				result = meSQL;
			return result;
		}

		public TDASQLFrame(Component AOwner) : base(AOwner)
		{
		}
	}
}
