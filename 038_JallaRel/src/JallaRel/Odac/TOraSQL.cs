/*
 * Oracle command component over TCustomDASQL that runs statements through a TOCICommand.
 * Non-blocking, statement cache and temporary LOB update settings are kept in fields and pushed to
 * the command both when changed and whenever a command is attached, so they survive command
 * replacement. Parameter values move between TOraParam and TOraParamDesc in both directions,
 * carrying table, length, default, result flags and LOB, object and XML values. Connection lookup
 * falls back from the explicit connection to the dataset's and then to a default session. Oracle
 * errors from execution are rethrown, and for code 24344 the session's compilation error text is
 * added to the message.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.Odac
{
	public partial class TOraSQL : TCustomDASQL
	{
		/// <summary>
		/// Type code held as a constant and compared in AssignParamDesc to recognize XML
		/// parameters.
		/// </summary>
		private const TFieldType ftXML = (TFieldType)108;

		/// <summary>
		/// Backing field read by SetICommand, so the setting is reapplied to any newly attached
		/// command.
		/// </summary>
		internal bool FStatementCache;

		internal bool FTemporaryLobUpdate;

		/// <summary>
		/// Typed view of the current command; null until a TOCICommand is attached, in which case
		/// the getters below return 0 and the setters only store their value.
		/// </summary>
		protected internal TOCICommand FICommand;

		internal TOraSession GetSession()
		{
			TOraSession  result;
			result = Connection as TOraSession;
			if ((FDataSet != null) && (result == null))
				result = FDataSet.Connection as TOraSession;
			return result;
		}
		
		internal void SetSession( TOraSession  Value)
		{
			Connection = Value;
		}
		
		internal void SetNonBlocking( System.Boolean  Value)
		{
			FNonBlocking = Value;
			if (FICommand != null)
				FICommand.SetProp(1001, ((System.Object )(Value)));
		}
		
		internal System.Int32  GetRowsProcessed()
		{
			System.Int32  result;
			System.Object  value = null;
			if (FICommand != null)
				{
					// With no command the result is 0 rather than an error.
					FICommand.GetProp(13, ref value);
					result = ((System.Int32 )(value));
				}
			else
				{
					result = 0;
				}
			return result;
		}

		internal new System.String  GetText()
		{
			System.String  result;
			result = SQL.Text;
			return result;
		}

		internal new void SetText(System.String  Value)
		{
			SQL.Text = Value;
		}
		
		internal System.Int32  GetSQLType()
		{
			System.Int32  result;
			result = 0;
			if (FICommand != null)
				result = FICommand.GetSQLType();
			return result;
		}
		
		internal void SetArrayLength(System.Int32  Value)
		{
			// Only parameters that exist now receive the length; parameters added later keep their
			// own.
			System.Int32  count = Params.Count;
			for (System.Int32  i = 0; i < count; i++)
				Params[i].Length = Value;
		}
		
		internal void SetStatementCache( System.Boolean  Value)
		{
			FStatementCache = Value;
			if (FICommand != null)
				FICommand.SetProp(1033, ((System.Object )(Value)));
		}
		
		internal void SetTemporaryLobUpdate( System.Boolean  Value)
		{
			FTemporaryLobUpdate = Value;
			if (FICommand != null)
				FICommand.SetProp(1026, ((System.Object )(Value)));
		}

		internal new TOraParams GetParams()
		{
			TOraParams  result;
			Borland.Vcl.TParams value;
			value = base.Params;
			result = value as TOraParams;
			return result;
		}
		
		internal new void SetParams( TOraParams  Value)
		{
			base.Params = Value;
		}

		protected override void CreateICommand()
		{
			// The base call may already attach a command through the virtual SetICommand; a
			// TOCICommand is created only if none is attached yet.
			base.CreateICommand();
			if (FICommand == null)
				SetICommand(new TOCICommand());
		}

		protected override void SetICommand( JallaRel.Dac.TCRCommand  Value)
		{
			// FICommand is set before the base call, and a command of another type leaves it null,
			// so no Oracle options are sent to it.
			FICommand = Value as TOCICommand;
			base.SetICommand(Value);
			if (FICommand != null)
				{
					FICommand.SetProp(1001, ((System.Object )(FNonBlocking)));
					FICommand.SetProp(1033, ((System.Object )(FStatementCache)));
					FICommand.SetProp(1026, ((System.Object )(FTemporaryLobUpdate)));
				}
		}

		protected override TDAParams CreateParamsObject()
		{
			JallaRel.Dac.TDAParams  result;
			// The command is passed as owner of its parameter collection.
			result = new TOraParams(this);
			return result;
		}

		protected override TDataTypesMap.__n5ec1a0dd4ae8e5508c74ec5e GetDataTypesMap()
		{
			TDataTypesMap.MetaClass  result;
			result = TOraDataTypesMap.MetaClass.Instance;
			return result;
		}

		protected override TCustomDAConnection UsedConnection()
		{
			TCustomDAConnection  result;
			// Order of lookup: explicit connection, the dataset's connection, then the default
			// session when UseDefSession is set; otherwise null.
			if (Connection != null)
				result = Connection;
			else if (FDataSet != null)				
				result = TDBAccessUtils.UsedConnection(TDBAccessUtils.dj.ld, FDataSet);
			else if (Units.Ora.UseDefSession)
				result = Units.Ora.DefSession;
			else
				result = null;
			return result;
		}

		protected override void AssignParam( TParamDesc  ParamDesc,  TDAParam  Param)
		{
			TOraParam  aP;
			TOraParamDesc  aPD;
			base.AssignParam(ParamDesc, Param);
			// Both arguments are expected to be the Oracle subclasses, since the cast results are
			// used without a null check.
			aPD = ParamDesc as TOraParamDesc;
			aP = Param as TOraParam;
			aPD.SetTable(aP.Table);
			aPD.SetLength(aP.Length);
			aPD.SetHasDefault(aP.FHasDefault);
			aPD.SetIsResult(aP.FIsResult);
		}
		
		protected override void AssignParamValue( TParamDesc  ParamDesc,  TDAParam  Param)
		{
			TOraParam  aP;
			TOraParamDesc  aPD;
			aPD = ParamDesc as TOraParamDesc;
			aP = Param as TOraParam;
			aP.FParamDescRef = aPD;
			// Object-type parameters with Length above 1 hand their whole Value to the descriptor;
			// all others use the base assignment.
			if (aP.IsObjectDataType() && (aP.Length > 1))
				aPD.SetValue(aP.Value);
			else
				base.AssignParamValue(ParamDesc, Param);
		}
		
		protected override void AssignParamDesc( TDAParam  Param,  TParamDesc  ParamDesc)
		{
			TOraParam  aP;
			TOraParamDesc  aPD;
			// Reverse of AssignParam: the base copies common fields, then the Oracle flags are
			// read back from the descriptor.
			base.AssignParamDesc(Param, ParamDesc);
			aPD = ParamDesc as TOraParamDesc;
			aP = Param as TOraParam;
			aP.Table = aPD.GetTable();
			aP.National = aPD.GetNational();
			aP.Length = aPD.GetLength();
			aP.FHasDefault = aPD.GetHasDefault();
			aP.FIsResult = aPD.GetIsResult();
			switch (aP.DataType)
			{
				case TFieldType.ftADT:
					if (aPD.GetObject() != null)
					{
						aP.AsObject = aPD.GetObject() as TOraObject;
						// The descriptor's reference is cleared after the object moves to the
						// parameter, so only the parameter holds it.
						aPD.SetObject(null);
					}
					break;
				case TFieldType.ftOraClob:
                    // CLOB Unicode mode follows the connection's UseUnicode option, which requires
                    // UsedConnection to be a TOraSession.
                    aP.AsOraClob.IsUnicode = (UsedConnection() as JallaRel.Odac.TOraSession).Options.UseUnicode;
					break;
			}
			if ((aP.DataType == ftXML) && (aPD.GetObject() != null))
			{
				// XML values are handed over the same way as ADT objects.
				aP.AsXML = aPD.GetObject() as TOraXML;
				aPD.SetObject(null);
			}
		}
		
		protected override TDAParam FindResultParam()
		{
			TDAParam  result;
			// The stored function result is found by the parameter name "Result".
			result = Params.FindParam("Result");
			return result;
		}
		
		protected override System.Boolean NeedRecreateProcCall()
		{
			System.Boolean  result;
			// Always true, so the procedure call text is rebuilt whenever the base asks.
			result = true;
			return result;
		}
		
		protected override void AssignTo( System.MarshalByRefObject  Dest)
		{
			base.AssignTo(Dest);
			// NonBlocking is copied only when the target is also a TOraSQL.
			if (Dest is TOraSQL)
				((TOraSQL)Dest).NonBlocking = NonBlocking;
		}
		
		protected override void InternalExecute( System.Int32  Iters)
		{
			try
			{
				base.InternalExecute(Iters);
			}
			catch (EOraError e)
			{
				// For code 24344 the compilation error for the current SQL text is appended; every
				// other Oracle error is rethrown with the same code, message and component.
				if (e.ErrorCode == 24344)
					throw new EOraError(e.ErrorCode, e.Message + (UsedConnection() as TOraSession).GetCompilationError(SQL.Text), e.Component);
				else
					throw new EOraError(e.ErrorCode, e.Message, e.Component);
			}
		}

		public TOraSQL(Component Owner) : base(Owner)
		{
			// Macros in the SQL are parsed with the Oracle macro parser.
			Macros.SetParserClass(TOraParser.MacroParserClass.Instance);
		}
		
		/// <summary>
		/// Immediately terminates execution of currently running command.
		/// </summary>
		/// <remarks>
		/// Call the BreakExec method to terminate execution of the SQL statement that is currently running.
		/// </remarks>
		public void BreakExec()
		{
			if (FICommand != null)
				FICommand.BreakExec();
		}
		
		/// <summary>
		/// Returns string offset from the beginning of the first error in the SQL statement.
		/// </summary>
		public int ErrorOffset()
		{
			int  result;
			Object  value = null;
			if (FICommand != null)
				{
					// The offset comes from command property 1004; 0 when no command is attached.
					FICommand.GetProp(1004, ref value);
					result = ((int )(value));
				}
			else
				{
					result = 0;
				}
			return result;
		}

		public TOraParam FindParam([In] System.String  Value)
		{
			TOraParam  result;
			result = Params.FindParam(Value);
			return result;
		}
		
		public TOraParam ParamByName([In] System.String  Value)
		{
			TOraParam  result;
			result = Params.ParamByName(Value);
			return result;
		}
		
		/// <summary>Generates a call of the passed stored procedure.</summary>
		/// <param name="Name">Qualified procedure name without parameters list.</param>
		/// <param name="Overload">Number of overloaded procedure to execute.</param>
		public void CreateProcCall(System.String Name, [DefaultParameterValue(0)] System.Int32 Overload)
		{
			// The overload number is joined to the name with a colon, so "PKG.PROC" with Overload
			// 2 becomes "PKG.PROC:2".
			InternalCreateProcCall(Name + ":" + Borland.Vcl.Units.SysUtils.IntToStr(Overload), true, false);
		}

		[Browsable(false)]
		public int RowsProcessed
		{
			get
			{
				return GetRowsProcessed();
			}
		}
		
		[Browsable(false)]
		public int SQLType
		{
			get
			{
				return GetSQLType();
			}
		}

		[Browsable(false)]
		public int ArrayLength
		{
			// Write-only; setting it applies the length to every current parameter through
			// SetArrayLength.
			set
			{
				SetArrayLength(value);
			}
		}
		
		[Browsable(false)]
		public new string Text
		{
			get
			{
				return GetText();
			}
			set
			{
				SetText(value);
			}
		}
		
		[Browsable(true)]
		public new TOraSession Session
		{
			get
			{
				return GetSession();
			}
			set
			{
				SetSession(value);
			}
		}

		public new TOraParams Params
		{
			get
			{
				return GetParams();
			}
			set
			{
				SetParams(value);
			}
		}
		
		public bool stored_Params()
		{
			return false;
		}

		/// <summary>Enables open non-blocking execution.</summary>
		[Browsable(true)]
		[DefaultValue((short)0)]
		public new bool NonBlocking
		{
			get
			{
				return FNonBlocking;
			}
			set
			{
				SetNonBlocking(value);
			}
		}
		
		[DefaultValue((short)0), Browsable(true)]
		public bool StatementCache
		{
			get
			{
				return FStatementCache;
			}
			set
			{
				SetStatementCache(value);
			}
		}
		
		/// <summary>Enables or disables temporary LOBs updating.</summary>
		[Browsable(true)]
		[DefaultValue((short)0)]
		public bool TemporaryLobUpdate
		{
			get
			{
				return FTemporaryLobUpdate;
			}
			set
			{
				SetTemporaryLobUpdate(value);
			}
		}
		
		/// <summary>Allows if automatic checking for parameter is enabled.</summary>
		/// <remarks>
		/// Set the <b>ParamCheck</b> property to <b>True</b> to allow automatic checking for parameters, specified in the <see cref="TOraSQL.SQL"/> property.
		/// </remarks>
		[DefaultValue((short)(-1)), Browsable(true)]
		public new bool ParamCheck
		{
			get
			{
				return base.ParamCheck;
			}
			set
			{
				base.ParamCheck = value;
			}
		}

		/// <summary>List of programs or query.</summary>
		/// <remarks>
		/// Set the <b>SQL</b> property to the <b>TOraSQL</b> command you want to execute.
		/// </remarks>
		[Browsable(true)]
		public new TStrings SQL
		{
			get
			{
				return base.SQL;
			}
			set
			{
				base.SQL = value;
			}
		}

		public new TMacros Macros
		{
			get
			{
				return base.Macros;
			}
			set
			{
				base.Macros = value;
			}
		}
		
		public new bool stored_Macros()
		{
			return base.stored_Macros();
		}

		/// <summary>Enables autocommit mode. If AutoCommit=True then automatic commit is executing after the each command execution.</summary>
		/// <remarks>
		/// The value of the <b>AutoCommit</b> property determines if <see cref="TCustomDAConnection.Commit"/> is
		/// called automatically after executing a command. The default value of <b>AutoCommit</b> is <b>False</b>.
		/// </remarks>
		[Browsable(true)]
		[DefaultValue((short)0)]
		public new bool AutoCommit
		{
			get
			{
				return base.AutoCommit;
			}
			set
			{
				base.AutoCommit = value;
			}
		}
		
		/// <summary>Debug parameter set to <b>True</b> debugs statements in <see cref="TCustomDASQL.SQL"/>.</summary>
		[Browsable(true)]
		[DefaultValue((short)0)]
		public new bool Debug
		{
			get
			{
				return base.Debug;
			}
			set
			{
				base.Debug = value;
			}
		}

		/// <summary>
		/// Synchronized locks on this instance while the event handler is read or replaced.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TAfterExecuteEvent get_AfterExecute()
		{
			return base.get_AfterExecute();
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_AfterExecute(TAfterExecuteEvent Value)
		{
			base.set_AfterExecute(Value);
		}
	}
}
