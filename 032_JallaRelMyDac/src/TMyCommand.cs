/*
 * Wraps a native TMySQLCommand behind the generic SQL component. CreateICommand and SetICommand
 * create or attach the native command, then push the current timeout and a read-params callback
 * into it. SQL is parsed for ':' parameters, and each placeholder position is passed to the native
 * command. Prepare and Execute(int) bracket their work between BeginConnection and EndConnection.
 * After a successful run, the connection's last insert id is cached in InsertId.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.MyDac
{
	[TUnitName("JallaRel.MyDac.MyAccess")]
	public partial class TMyCommand : TCustomDASQL
	{
		/// <summary>
		/// The native command; AssembleSQL, ReadParams, InternalExecute and ParseSQLParam
		/// dereference it unchecked, so they need it to be set first.
		/// </summary>
		protected internal TMySQLCommand FICommand = null;
		protected internal long FInsertId = 0;
		/// <summary>
		/// Kept here so the value survives until a native command exists; SetICommand then copies
		/// it across.
		/// </summary>
		protected internal int FCommandTimeout = 0;

		internal TCustomMyConnection GetConnection() { TCustomMyConnection Result = base.Connection as TCustomMyConnection; return Result; }
		internal void SetConnection(TCustomMyConnection Value) { base.Connection = (TCustomDAConnection)Value; }
		protected override void CreateICommand()
		{
		 base.CreateICommand();
		 // A TMySQLCommand is created only when no native command is attached after the base step.
		 if (FICommand == null)
		 {
		   SetICommand(new TMySQLCommand());
		 }
		}
		protected override void SetICommand(TCRCommand Value)
		{
		 // A command that is not a TMySQLCommand leaves FICommand null but is still handed to the
		 // base.
		 FICommand = Value as TMySQLCommand;
		 if (FICommand != null)
		 {
		   FICommand.SetProp((int)(MySQLCommandProp.pnCommandTimeout), CommandTimeout);
		   // ReadParams below is installed as the native callback, so the native command decides
		   // when parameters are read.
		   FICommand.set_ReadParams( new TReadParamsProc(ReadParams));
		 }
		 base.SetICommand(Value);
		}
		protected override void InternalExecute(int Iters)
		{
		 base.InternalExecute(Iters);
		 FICommand.SetCursorState(TCursorState.csInactive);
		}
		protected override void AssignTo(MarshalByRefObject Dest)
		{
		 base.AssignTo(Dest);
		 // AfterExecute is copied only when the destination is also a TMyCommand.
		 if (Dest is TMyCommand)
		 {
		   (Dest as TMyCommand).set_AfterExecute(get_AfterExecute());
		 }
		}
		protected override string ParseSQL([In] string SQL, TDAParams Params, [DefaultParameterValue("")] string RenamePrefix)
		{
			string Result;
		 // SQL with no colon cannot contain a parameter and skips the parser: "SELECT 1" comes
		 // back unchanged, while "SELECT :id" is parsed.
		 if (SQL.IndexOf(':') == -1)
		   Result = SQL;
		 else
		   Result = base.ParseSQL(SQL, Params, RenamePrefix);
		 return Result;
		}
		protected override void ParseSQLParam(StringBuilder ParsedSQL, TParser Parser, TDAParams Params, [In] char LeftQuote, [In] char RightQuote, string RenamePrefix)
		{
			int
			 StartPos = 0, OldCount = 0;
		 if (Params == null)
		   base.ParseSQLParam(ParsedSQL, Parser, Params, LeftQuote, RightQuote, RenamePrefix);
		 else
		 {
		   OldCount = Params.Count;
		   StartPos = ParsedSQL.Length;
		   base.ParseSQLParam(ParsedSQL, Parser, Params, LeftQuote, RightQuote, RenamePrefix);
		   // When the base step adds exactly one parameter, it must have written exactly one
		   // placeholder character. For example, if ParsedSQL grows from 20 to 21 characters,
		   // pnParamNamePos is set to 21, the one-based position of that character.
		   if (Params.Count == OldCount + 1)
		   {
		     if (ParsedSQL.Length != StartPos + 1)
		       throw new InvalidOperationException("Assertion failure");
		     FICommand.SetProp((int)(MySQLCommandProp.pnParamNamePos), StartPos + 1);
		   }
		 }
		}
		protected override TParser CreateParser([In] string Text)
		{
			return new TMyParser(Text);
		}
		protected override void AssembleSQL()
		{
			const int csDesigningFlag = 16;
			// Bit 16 of ComponentState is the designing flag, so parameters are also checked at
			// design time; pnParamCheck is reset in finally even if assembly throws.
			if (ParamCheck || ((int)(TComponentHelper.get_ComponentState(this)) & csDesigningFlag) != 0)
		 {
		   FICommand.SetProp((int)(MySQLCommandProp.pnParamCheck), true);
		   try
		   {
		     base.AssembleSQL();
		   }
		   finally
		   {
		     FICommand.SetProp((int)(MySQLCommandProp.pnParamCheck), false);
		   }
		 }
		 else
		 {
		   // Without a parameter check, FNativeSQL first gets the raw text and is then replaced by
		   // the parameterless parse result, which goes straight to the native command with no
		   // parameters collected.
		   FNativeSQL = SQL.Text;
		   FNativeSQL = base.ParseSQL((TDAParams)null);
		   FICommand.SetSQL(FNativeSQL);
		 }
		}
		protected override void ReadParams()
		{
			object
			 Value = null;
		 FICommand.GetProp((int)(MySQLCommandProp.pnReadParams), ref Value);
		 // The base parameter read runs only when the native command reports pnReadParams as true.
		 if (Convert.ToBoolean(Value))
		   base.ReadParams();
		}
		protected internal void SetCommandTimeout([In] int Value)
		{
			// Setting the same value does nothing, and the native command is updated only if it
			// already exists.
			if (FCommandTimeout != Value)
		 {
		   FCommandTimeout = Value;
		   if (FICommand != null)
		     FICommand.SetProp((int)(MySQLCommandProp.pnCommandTimeout), FCommandTimeout);
		 }
		}
		protected override void DoAfterExecute(bool Result)
		{
		 object
		   InsertID = null;
		 // The insert id is fetched only on success and before the base after-execute step, so
		 // anything that step triggers already sees the new value; a failed run keeps the previous
		 // id.
		 if (Result)
		 {
		   Connection.IConnection().GetProp((int)(MySQLConnectionProp.pnInsertID), ref InsertID);
		   FInsertId = Convert.ToInt64(InsertID);
		 }
		 base.DoAfterExecute(Result);
		}
		public TMyCommand(Component Owner) : base(Owner)
		{
			FAutoCommit = true;
		 Macros.SetParserClass(TMyParser.bq.kw);
		 // Goes through the setter, but because FCommandTimeout already starts at 0, the
		 // unchanged-value check makes this a no-op.
		 CommandTimeout = 0;
		}
		public override void Prepare()
		{
			// The connection is begun before the prepare-support check and always ended in
			// finally, even if the check or Prepare throws.
			BeginConnection(true);
		 try
		 {
		   Connection.CheckPrepareSupport();
		   base.Prepare();
		 }
		 finally
		 {
		   EndConnection();
		 }
		}
		public override void Execute()
		{
			base.Execute();
		}
		public override void Execute(int Iters)
		{
			// Same bracketing as Prepare; EndConnection runs even when execution fails.
			BeginConnection(true);
		 try
		 {
		   base.Execute(Iters);
		 }
		 finally
		 {
		   EndConnection();
		 }
		}
		public void BreakExec()
		{
			// Interrupting requires a native command and throws InvalidOperationException when
			// none is attached.
			if (FICommand == null)
			  throw new InvalidOperationException("Assertion failure");
		 FICommand.BreakExec();
		}
		[Browsable(false)]
		public bool AutoCommit { get { bool Result = (bool)base.AutoCommit; return Result; } set { base.AutoCommit = value; } }
		[Browsable(false)]
		public long InsertId { get { long Result = (long)FInsertId; return Result; } }
		[Browsable(true)]
		public TCustomMyConnection Connection { get { TCustomMyConnection Result = (TCustomMyConnection)GetConnection(); return Result; } set { SetConnection(value); } }
		[DefaultValue(0)]
		[Browsable(true)]
		public int CommandTimeout { get { int Result = (int)FCommandTimeout; return Result; } set { SetCommandTimeout(value); } }
		[DefaultValue((short)(-1))]
		[Browsable(true)]
		public bool ParamCheck { get { bool Result = (bool)base.ParamCheck; return Result; } set { base.ParamCheck = value; } }
		[Browsable(true)]
		public TStrings SQL { get { TStrings Result = (TStrings)base.SQL; return Result; } set { base.SQL = value; } }
		[SpecialName]
		public TDAParams get_Params() { TDAParams Result = (TDAParams)base.Params; return Result; }
		[SpecialName]
		public void set_Params(TDAParams Value) { base.Params = Value; }
		public bool stored_Params() { bool Result = (bool)base.stored_Params(); return Result; }
		[SpecialName]
		public TMacros get_Macros() { TMacros Result = (TMacros)base.Macros; return Result; }
		[SpecialName]
		public void set_Macros(TMacros Value) { base.Macros = Value; }
		public bool stored_Macros() { bool Result = (bool)base.stored_Macros(); return Result; }
		[DefaultValue((short)(0))]
		[Browsable(true)]
		public bool Debug { get { bool Result = (bool)base.Debug; return Result; } set { base.Debug = value; } }
		[MethodImpl(MethodImplOptions.Synchronized)]
		[SpecialName]
		public TAfterExecuteEvent get_AfterExecute() { TAfterExecuteEvent Result = (TAfterExecuteEvent)base.get_AfterExecute(); return Result; }
		[MethodImpl(MethodImplOptions.Synchronized)]
		[SpecialName]
		public void set_AfterExecute(TAfterExecuteEvent Value) { base.set_AfterExecute(Value); }
		/// <summary>
		/// Forces the MyAccess unit's static initialisation to run before this type is used.
		/// </summary>
		static TMyCommand()
		{
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MyAccess).TypeHandle);
		}
	}
}
