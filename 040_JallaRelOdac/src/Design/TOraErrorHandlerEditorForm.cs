/*
 * Provides the design-time editor for a TOraErrorHandler. It shows the handler's table in a grid,
 * can create that table, and can write a CREATE TABLE plus INSERT script into a memo. DoInit
 * builds FQuery, a TSmartQuery that reads the table and binds it to DataSource, and makes it match
 * the handler's Active state. The button handlers then open and close both objects together.
 * DoFinish commits the session and frees FQuery. FErrorHandler must be assigned through
 * SetComponent or ErrorHandler before DoInit, because DoInit reads its Session, TableName and
 * names.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.Odac;
using JallaRel.Odac.Design.Units;
namespace JallaRel.Odac.Design
{
#pragma warning disable 1591
#pragma warning disable 169
#pragma warning disable 649
    [Borland.Delphi.TUnitName("JallaRel.Odac.Design.OraErrorHandlerEditor")]
    public partial class TOraErrorHandlerEditorForm : TCREditorForm
    {
        /// <summary>
        /// The table definition matches the one btCreateTableClick executes. The INSERTs fill only
        /// ErrorCode, Constraint and Message, so SenderName and ErrorClass stay null in the script.
        /// DisableControls stops the grid from following each row step, and the finally block
        /// re-enables it even if reading fails.
        /// </summary>
        public void btGenarateScriptClick(object Sender) {
			int I;
			string S;
			string Msg;
			CheckTableName();
			FQuery.DisableControls();
			try
			{
				// Both are opened here, so the script reads the current rows even if the editor
				// was closed.
				FQuery.Active = true;
				FErrorHandler.Active = true;
				Memo.Lines.Clear();
				Memo.Lines.Add("CREATE TABLE " + FErrorHandler.TableName + " (");
				Memo.Lines.Add("  ErrorCode INTEGER,");
				Memo.Lines.Add("  Constraint VARCHAR2(30),");
				Memo.Lines.Add("  Message VARCHAR2(100),");
				Memo.Lines.Add("  SenderName VARCHAR2(30),");
				Memo.Lines.Add("  ErrorClass VARCHAR2(20) );");
				Memo.Lines.Add("");
				FQuery.First();
				while (!FQuery.Eof)
				{
					Memo.Lines.Add("INSERT INTO " + FErrorHandler.TableName + "(ErrorCode, Constraint, Message) VALUES");
					Msg = FQuery.FieldByName("Message").AsString;
					S = "";
					{
						// Each single quote in Message is doubled, so "don't" becomes "don''t"
						// inside the literal. A null Message gives lastChar 0, and S stays empty.
						int lastChar = (Msg == null) ? 0 : Msg.Length;
						for (I = 1; I <= lastChar; I++)
							if (Msg[I - 1] == '\'')
								S = S + "''";
							else
								S = S + Msg[I - 1];
					}

					// Constraint is placed between the quotes as read; only Message goes through
					// the quote doubling above.
					Memo.Lines.Add("  (" + Borland.Vcl.Units.SysUtils.IntToStr(FQuery.FieldByName("ErrorCode").AsInteger) + ", '"
      						+ FQuery.FieldByName("Constraint").AsString + "', '" + S + "');");
					FQuery.Next();
				}
				// Rewinds so the grid is back on the first row once controls are re-enabled.
				FQuery.First();
			}
			finally
			{
				FQuery.EnableControls();
			}
			// Shows the memo page; btCloseMemoClick returns to shGrid.
			PageControl.ActivePage = shMemo;
		}

		/// <summary>
		/// Runs the same table definition on the handler's session through a temporary TOraSQL,
		/// without the trailing semicolon used in the script. It then opens the query and the
		/// handler so the grid shows the new table. The TOraSQL is freed in finally even if Execute
		/// raises.
		/// </summary>
		public void btCreateTableClick(object Sender) {
			TOraSQL SQL;
			CheckTableName();
			SQL = new TOraSQL(this);
			try
			{
				SQL.Session = FErrorHandler.Session;
				SQL.Debug = true;
				SQL.SQL.Clear();
				SQL.SQL.Add("CREATE TABLE " + FErrorHandler.TableName + " (");
				SQL.SQL.Add("  ErrorCode INTEGER,");
				SQL.SQL.Add("  Constraint VARCHAR2(30),");
				SQL.SQL.Add("  Message VARCHAR2(100),");
				SQL.SQL.Add("  SenderName VARCHAR2(30),");
				SQL.SQL.Add("  ErrorClass VARCHAR2(20))");
				SQL.Execute();
				FQuery.Active = true;
				FErrorHandler.Active = true;
			}
			finally
			{
				SQL.Free();
			}
		}

		/// <summary>
		/// The button caption names the action the next click performs, and FQuery always follows
		/// the handler's new state.
		/// </summary>
		public void btActiveClick(object Sender) {
			FErrorHandler.Active = !FErrorHandler.Active;
			if (!FErrorHandler.Active)
				btActive.Caption = "Open";
			else
				btActive.Caption = "Close";
			FQuery.Active = FErrorHandler.Active;
		}

		public void btCloseMemoClick(object Sender) {
			PageControl.ActivePage = shGrid;
		}

		public void FormCreate(object Sender) {
			BtnPanel.Visible = false;
		}

		/// <summary>
		/// Called first by both table actions, so an empty or null TableName raises before any SQL
		/// is built.
		/// </summary>
		internal void CheckTableName()
		{
			if (string.IsNullOrEmpty(FErrorHandler.TableName))
				throw new System.Exception("TableName must be defined");
		}

		internal void SetErrorHandler(TOraErrorHandler Value)
		{
			FErrorHandler = Value;
		}

		/// <summary>
		/// FQuery is created with no owner, so DoFinish frees it. Its SQL text is built once here
		/// from TableName, and RowId is selected alongside the columns. Refresh options are cleared
		/// and LockMode is lmNone.
		/// </summary>
		protected internal override void DoInit()
		{
			base.DoInit();
			Caption = TComponentHelper.get_Name(TComponentHelper.get_Owner(FErrorHandler)) + "." + TComponentHelper.get_Name(FErrorHandler);
			FQuery = new TSmartQuery(null);
			FQuery.Session = FErrorHandler.Session;
			FQuery.RefreshOptions = default(TRefreshOptions);
			FQuery.LockMode = TLockMode.lmNone;
			DataSource.DataSet = FQuery;
			FQuery.SQL.Text = "SELECT T.*,RowId FROM " + FErrorHandler.TableName + " T";
			if (!FErrorHandler.Active)
				btActive.Caption = "Open";
			else
				btActive.Caption = "Close";
			FQuery.Active = FErrorHandler.Active;
		}

		protected internal override void DoSave()
		{
		}

		/// <summary>
		/// Edits made through the grid are committed only when the handler has a session. DoSave
		/// does nothing.
		/// </summary>
		protected internal override void DoFinish()
		{
			if (FErrorHandler.Session != null)
				FErrorHandler.Session.Commit();
			FQuery.Free();
		}

		protected internal override Component GetComponent()
		{
			Component Result = FErrorHandler;
			return Result;
		}

		/// <summary>
		/// A value that is not a TOraErrorHandler fails the cast with InvalidCastException.
		/// </summary>
		protected internal override void SetComponent(Component Value)
		{
			FErrorHandler = ((TOraErrorHandler)(Value));
		}

		/// <summary>
		/// Write-only; it sets FErrorHandler through SetErrorHandler.
		/// </summary>
		[Browsable(false)]
		public TOraErrorHandler ErrorHandler
		{
			set
			{
				SetErrorHandler(value);
			}
		}
		public TOraErrorHandlerEditorForm(Component Owner, [TAliasType(typeof(TCRDesignUtilsAlias.h))] TCRDesignUtilsAlias.h CRDesignUtilsClass)
			: base(Owner, CRDesignUtilsClass)
		{
		}

		[Borland.Delphi.TIdentifier("CreateNew")]
		public TOraErrorHandlerEditorForm(Component AOwner, [DefaultParameterValue((int)0)] int Dummy, [In, DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.bsNone)] TCustomForm.__n0be0df517a220723ab663310 CreateNew)
			: base(AOwner, Dummy, CreateNew)
		{
		}


		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class __TOraErrorHandlerEditorFormClass : TCREditorForm.TCREditorFormClass
		{
			public __TOraErrorHandlerEditorFormClass() 
			{
				FInstanceTypeHandle = typeof(TOraErrorHandlerEditorForm).TypeHandle;
				FClassParent = TCREditorForm.TCREditorFormClass.Instance;
			}

			/// <summary>
			/// Creates the single TypeInstance and forces the form's static constructor to run.
			/// </summary>
			static __TOraErrorHandlerEditorFormClass()
			{
				TypeInstance = new TOraErrorHandlerEditorForm.__TOraErrorHandlerEditorFormClass();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraErrorHandlerEditorForm).TypeHandle);
			}

			/// <summary>
			/// Factory used through the class object; each overload forwards to the matching form
			/// constructor.
			/// </summary>
			public override object __n44d8890f883820620ec58307(Component Owner, [TAliasType(typeof(TCRDesignUtilsAlias.h))] TCRDesignUtilsAlias.h CRDesignUtilsClass)
			{
				object Result = new TOraErrorHandlerEditorForm(Owner, CRDesignUtilsClass);
				return Result;
			}


			public override object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue((int)0)] int Dummy, [In, DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.bsNone)] TCustomForm.__n0be0df517a220723ab663310 CreateNew)
			{
				object Result = new TOraErrorHandlerEditorForm(AOwner, Dummy, CreateNew);
				return Result;
			}
		}
#pragma warning restore 1591
	}
}
