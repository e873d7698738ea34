/*
 * Runs SQL statements and stored procedures through a TOLEDBCommand. Before preparing, WriteParams
 * copies Params into the command's descriptors by position, and WriteParamValue converts each
 * value. ReadParams copies output values back only when the command holds a flag property.
 * CommandTimeout and NonBlocking are kept in fields and pushed to the command whenever one is
 * attached. CreateProcCall builds the call text for a procedure and merges its descriptors into
 * Params. The ExecuteForXML overloads attach a stream to the command for one Execute and then
 * detach it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;

namespace JallaRel.Sdac
{
	public partial class TMSSQL : TCustomDASQL
	{
		protected internal TOLEDBCommand FICommand;

		protected internal int FCommandTimeout;

		protected internal bool FNonBlocking;

		internal TCustomMSConnection GetConnection()
		{
			TCustomMSConnection result = default(TCustomMSConnection);
			// Returns null if the base connection is not a TCustomMSConnection.
			result = base.Connection as TCustomMSConnection;
			return result;
		}

		internal void SetConnection(TCustomMSConnection Value)
		{
			base.Connection = Value;
		}

		internal TMSParams GetParams()
		{
			TMSParams result = default(TMSParams);
			result = base.Params as TMSParams;
			return result;
		}

		internal void SetParams(TMSParams Value)
		{
			base.Params = Value;
		}

		protected internal bool GetPermitPrepare()
		{
			bool result = default(bool);
			// Always false, and SetPermitPrepare ignores its argument, so PermitPrepare has no
			// effect.
			result = false;
			return result;
		}

		protected internal void SetPermitPrepare(bool Value)
		{
		}

		protected override void CreateICommand()
		{
			base.CreateICommand();
			// Creates a TOLEDBCommand only when the base call has not already attached one.
			if (FICommand == null)
			{
				SetICommand(new TOLEDBCommand());
			}
		}

		protected override void SetICommand(TCRCommand Value)
		{
			// Settings made before a command existed are applied here: the timeout and the
			// ReadParams callback are set before the base class sees the command.
			FICommand = Value as TOLEDBCommand;
			if (FICommand != null)
			{
				FICommand.SetProp(1015, CommandTimeout);
				FICommand.set_ReadParams(ReadParams);
			}
			base.SetICommand(Value);
		}

		protected override void InternalPrepare()
		{
			// Empty SQL raises a database error before any parameters are written.
			if (SQL.Count == 0)
			{
				Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.Dac.Units.DAConsts), JallaRel.Dac.Units.DAConsts.SEmptySQLStatement)
					, this);
			}
			WriteParams(true);
			base.InternalPrepare();
		}

		protected override void InternalExecute(int Iters)
		{
			base.InternalExecute(Iters);
			// After each execution the command's cursor is set to inactive.
			FICommand.SetCursorState(TCursorState.csInactive);
		}

		protected override void AssignTo(MarshalByRefObject Dest)
		{
			base.AssignTo(Dest);
			if (Dest is TMSSQL)
			{
				((TMSSQL)Dest).Params.Assign(Params);
				((TMSSQL)Dest).NonBlocking = NonBlocking;
				((TMSSQL)Dest).AfterExecute = AfterExecute;
			}
		}

		protected override string ParseSQL(string SQL, TDAParams Params, 
			[DefaultParameterValue("")]
			string RenamePrefix)
		{
			string Result = default(string);
			// SQL without a colon is returned unchanged, so the parser runs only when parameter
			// markers could be present.
			if (SQL.IndexOf(':') == -1)
			{
				Result = SQL;
			}
			else
			{
				Result = base.ParseSQL(SQL, Params, RenamePrefix);
			}
			return Result;
		}

		protected override TParser CreateParser(string Text)
		{
			TParser result = default(TParser);
			result = new TMSParser(Text);
			return result;
		}

		protected override void AssembleSQL()
		{
			// With ParamCheck on, or at design time, the base assembly runs. Otherwise the SQL
			// goes to the command with a null parameter collection.
			if (ParamCheck || ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning
				) != 0))
			{
				base.AssembleSQL();
			}
			else
			{
				FNativeSQL = SQL.Text;
				FNativeSQL = base.ParseSQL((TDAParams)null);
				FICommand.SetSQL(FNativeSQL);
			}
		}

		protected override TDAParams CreateParamsObject()
		{
			TDAParams result = default(TDAParams);
			result = new TMSParams(this);
			return result;
		}

		protected override void CreateParams()
		{
			// Clear and the Adds happen inside BeginUpdate/EndUpdate, and the finally always ends
			// the update even if reading a descriptor throws.
			Params.BeginUpdate();
			try
			{
				Params.Clear();
				// Rebuilds Params from the command's descriptors. Each one supplies the name, the
				// mapped field type and the direction.
				for (int I = 0; I <= FICommand.GetParamCount() - 1; I++)
				{
					TOLEDBParamDesc ParamDesc = FICommand.GetParam(I);
					TDAParam Param = (TDAParam)Params.Add();
					Param.Name = ParamDesc.GetName();
					Param.DataType = Units.MSAccess.GetFieldType(ParamDesc.GetDataType());
					Param.ParamType = (TParamType)ParamDesc.GetParamType();
				}
			}
			finally
			{
				Params.EndUpdate();
			}
		}

		protected override void WriteParams(
			[DefaultParameterValue(true)]
			bool WriteValue)
		{
			TOLEDBParamDesc ParamDesc = default(TOLEDBParamDesc);
			ushort dt = 0;
			for (int I = 0; I <= Params.Count - 1; I++)
			{
				TMSParam Param = Params[I];
				// Reuses the descriptor at the same position, or appends one when Params has more
				// entries than the command. The loop at the end deletes the extras, so both lists
				// finish the same length.
				if (I < FICommand.GetParamCount())
				{
					ParamDesc = FICommand.GetParam(I);
				}
				else
				{
					ParamDesc = FICommand.AddParam() as TOLEDBParamDesc;
				}
				ParamDesc.SetName(Param.Name);
				TFieldType Fieldtype = Param.DataType;
				// A result of 0 means Units.MSAccess has no mapping for this field type, and the
				// switch below picks a code instead. ftUnknown keeps 0, and any type not listed
				// gets 1.
				dt = Units.MSAccess.GetDataType(Fieldtype);
				if (dt == 0)
				{
					switch (Fieldtype)
					{
						case TFieldType.ftUnknown:
						{
							dt = 0;
							break;
						}
						case TFieldType.ftBCD:
						{
							dt = 27;
							break;
						}
						case TFieldType.ftWideString:
						{
							dt = 25;
							break;
						}
						case TFieldType.ftGuid:
						{
							dt = 29;
							break;
						}
						default:
						{
							dt = 1;
							break;
						}
					}
				}
				if (Param == null)
				{
					throw new Exception("Param must be TMSParam");
				}
				int Sz = Param.Size;
				ParamDesc.SetSize(Sz);
				ParamDesc.SetDataType(dt);
				ParamDesc.SetParamType((JallaRel.Dac.TParamDirection)Param.ParamType);
				ParamDesc.SetOLEDBType(Param.OLEDBType);
				// CreateProcCall passes false, so only the name, type, size and direction are
				// written, not the value.
				if (WriteValue)
				{
					WriteParamValue(Param, ParamDesc, dt);
				}
			}
			// Deletes from the end. For example, 2 Params and 4 descriptors removes descriptors 3
			// and then 2.
			while (Params.Count < FICommand.GetParamCount())
			{
				FICommand.DeleteParam(FICommand.GetParamCount() - 1);
			}
		}

		protected override void ReadParams()
		{
			object RS = default(object);
			if (FICommand == null)
			{
				throw new Exception("Assertion failure");
			}
			// Output values are read only when both command interfaces are null and property 1029
			// is true. The flag is then reset, so each set of values is read once.
			if (FICommand.IUnknownIsNull() && FICommand.IMultipleResultsIsNull())
			{
				FICommand.GetProp(1029, ref RS);
				if ((bool)RS)
				{
					base.ReadParams();
					FICommand.SetProp(1029, false);
				}
			}
		}

		protected internal void SetCommandTimeout(int Value)
		{
			// Changing the timeout before a command exists only stores it, and SetICommand applies
			// it later.
			if (FCommandTimeout != Value)
			{
				FCommandTimeout = Value;
				if (FICommand != null)
				{
					FICommand.SetProp(1015, FCommandTimeout);
				}
			}
		}

		protected internal void SetNonBlocking(bool Value)
		{
			if (FNonBlocking != Value)
			{
				FNonBlocking = Value;
				if (FICommand != null)
				{
					FICommand.SetProp(1037, FNonBlocking);
				}
			}
		}

		public TMSSQL(System.ComponentModel.Component Owner) : base(Owner)
		{
			FAutoCommit = true;
			FCommandTimeout = 0;
			Macros.SetParserClass(TMSParser.__Global);
		}

		public override void Execute(int Iters)
		{
			// While a non-blocking execution is still running, another Execute raises a database
			// error instead of starting.
			if (NonBlocking && (Executing()))
			{
				Db.DatabaseError("Operation cannot be performed while executing asynchronously"
					, null);
			}
			base.Execute(Iters);
		}

		public void BreakExec()
		{
			if (FICommand == null)
			{
				throw new Exception("Assertion failure");
			}
			FICommand.BreakExec();
		}

		public override void UnPrepare()
		{
			base.UnPrepare();
		}

		public void ExecuteForXML(out string XML)
		{
			TStringStream TmpStream = new TStringStream("");
			try
			{
				// Unicode output is used for the string result, and ANSI output for the AnsiString
				// overload below.
				ExecuteForXML(TmpStream, TOLEDBOutputEncoding.oeUnicode);
				XML = TmpStream.DataString;
			}
			finally
			{
				TmpStream.Free();
			}
		}

		public void ExecuteForXML(out AnsiString XML)
		{
			TStringStream TmpStream = new TStringStream("");
			try
			{
				ExecuteForXML(TmpStream, TOLEDBOutputEncoding.oeANSI);
				XML = TmpStream.DataString;
			}
			finally
			{
				TmpStream.Free();
			}
		}

		public void ExecuteForXML(TStream Stream, TOLEDBOutputEncoding OutputEncoding)
		{
			// The stream property is reset to DBNull in the finally, so the command does not keep
			// the stream once the caller frees it, even if Execute throws.
			FICommand.SetProp(1041, Stream);
			try
			{
				FICommand.SetProp(1042, (int)OutputEncoding);
				Execute();
			}
			finally
			{
				FICommand.SetProp(1041, DBNull.Value);
			}
		}

		public void CreateProcCall(string Name)
		{
			// Paired with EndConnection in the outer finally, so the connection opened here is
			// always released.
			BeginConnection(true);
			try
			{
				bool NeedParams = Params.Count == 0;
				string ProcSQL;
				// With no Params, the command fills in the procedure's parameters itself and
				// CreateParams builds Params from them. Otherwise the existing Params are written
				// first, without values.
				if (NeedParams)
				{
					ProcSQL = FICommand.CreateProcCall(Name, true, true, false, false);
					CreateParams();
				}
				else
				{
					WriteParams(false);
					ProcSQL = FICommand.CreateProcCall(Name, false, true, false, false);
				}
				if (Params != null)
				{
					JallaRel.Dac.TParamDescs _params = FICommand.Params;
					for (int I = 0; I <= _params.Count - 1; I++)
					{
						JallaRel.Dac.TParamDesc ParamDesc = (JallaRel.Dac.TParamDesc)_params.get_Items(I);
						TParamType ParamType = Units.MSAccess.ConvertCRParamTypeToBDE(ParamDesc.GetParamType());
						// Merges by name. A parameter missing from Params is created with the
						// descriptor's value. An existing one keeps its value, but its type, name
						// and size are overwritten.
						TMSParam Param = Params.FindParam(ParamDesc.GetName());
						bool P = Param == null;
						if (P)
						{
							Param = new TMSParam(Params, ParamType);
						}
						Param.ParamType = ParamType;
						TFieldType Fieldtype = Units.MSAccess.GetFieldType(ParamDesc.GetDataType());
						if (Fieldtype != Param.DataType)
						{
							Param.DataType = Fieldtype;
						}
						Param.Name = ParamDesc.GetName();
						if (P)
						{
							Param.Value = ParamDesc.GetValue();
						}
						Param.Size = ParamDesc.GetSize();
					}
					// Property 32 is true only while SQL.Text is assigned, and the finally resets
					// it even when the assignment throws.
					FICommand.SetProp(32, true);
					try
					{
						SQL.Text = ProcSQL;
					}
					finally
					{
						FICommand.SetProp(32, false);
					}
				}
			}
			finally
			{
				EndConnection();
			}
		}

		public TMSParam FindParam(string Value)
		{
			TMSParam result = default(TMSParam);
			// Unlike TMSParams.FindParam, this uses a hard cast, so a match that is not a TMSParam
			// throws instead of returning null.
			result = (TMSParam)base.FindParam(Units.OLEDBAccess.GetParamNameWODog(Value));
			return result;
		}

		public TMSParam ParamByName(string Value)
		{
			TMSParam result = default(TMSParam);
			result = (TMSParam)base.ParamByName(Units.OLEDBAccess.GetParamNameWODog(Value));
			return result;
		}

		[Browsable(true)]
		public new TCustomMSConnection Connection
		{
			get { return GetConnection(); }
			set { SetConnection(value); }
		}

		public new TMSParams Params
		{
			get { return GetParams(); }
			set { SetParams(value); }
		}

		public bool stored_Params()
		{
			bool result = default(bool);
			// Always false, as is stored_PermitPrepare.
			result = false;
			return result;
		}

		[DefaultValue((short)(-1))]
		[Browsable(true)]
		public new bool ParamCheck
		{
			get { return base.ParamCheck; }
			set { base.ParamCheck = value; }
		}

		[Browsable(true)]
		public new TStrings SQL
		{
			get { return base.SQL; }
			set { base.SQL = value; }
		}

		public new TMacros Macros
		{
			get { return base.Macros; }
			set { base.Macros = value; }
		}

		public new bool stored_Macros()
		{
			bool result = default(bool);
			result = base.stored_Macros();
			return result;
		}

		[DefaultValue((short)0)]
		[Browsable(true)]
		public new bool Debug
		{
			get { return base.Debug; }
			set { base.Debug = value; }
		}

		public new TAfterExecuteEvent AfterExecute
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get { return base.get_AfterExecute(); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { base.set_AfterExecute(value); }
		}

		[Browsable(true)]
		public int CommandTimeout
		{
			get { return FCommandTimeout; }
			set { SetCommandTimeout(value); }
		}

		[DefaultValue((short)0)]
		[Browsable(true)]
		public bool NonBlocking
		{
			get { return FNonBlocking; }
			set { SetNonBlocking(value); }
		}

		public bool PermitPrepare
		{
			set { SetPermitPrepare(value); }
		}

		public bool stored_PermitPrepare()
		{
			bool result = default(bool);
			result = false;
			return result;
		}

		static TMSSQL()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Units.MSAccess).TypeHandle);
		}

		private void WriteParamValue(TMSParam Param, TOLEDBParamDesc ParamDesc, ushort dt)
		{
			// An unbound parameter tells the descriptor to use the default value.
			if (!Param.Bound)
			{
				ParamDesc.SetUseDefaultValue(true);
			}
			if (Param.IsObjectDataType())
			{
				ParamDesc.SetNull(Param.IsNull);
				ParamDesc.SetObject(Param.ParamObject);
			}
			else
			{
				object Value = Param.Value;
				// Date parameters drop the time fraction, so 45000.75 is written as 45000. Empty
				// and null values pass through unchanged.
				if ((Param.DataType == TFieldType.ftDate) && !Variants.VarIsEmpty(Value) && !Variants.VarIsNull(Value))
				{
					Value = Borland.Delphi.Units.System.Int(Convert.ToDouble(Value));
				}
				TCustomMSConnection Con = Connection;
				// Falls back to the dataset's connection when this object has none. Having neither
				// throws, because the provider check below needs a connection.
				if ((Con == null) && (FDataSet != null))
				{
					Con = FDataSet.Connection as TCustomMSConnection;
				}
				if (Con == null)
				{
					throw new Exception("Assertion failure");
				}
				if ((Con.Options.Provider == TOLEDBProvider.prCompact) && (Param.OLEDBType == 17))
				{
					ParamDesc.SetDataType(2);
				}
				// For these three type codes, an integer value becomes a byte array whose length
				// depends on the variant type. A string value becomes its bytes in the default
				// encoding. Variant type 8209 is left unchanged.
				if ((dt == 13) || (dt == 21) || (dt == 22))
				{
					int VType = Variants.VarType(Value);
					if (VType != 8209)
					{
						int Size = 0;
						switch (VType)
						{
							case 2:
							case 18:
							{
								Size = 2;
								break;
							}
							case 3:
							case 19:
							{
								Size = 4;
								break;
							}
							case 16:
							case 17:
							{
								Size = 1;
								break;
							}
							case 20:
							{
								Size = 8;
								break;
							}
							case 8:
							case 22:
							{
								Value = System.Text.Encoding.Default.GetBytes(Convert.ToString(Value));
								break;
							}
						}
						if (Size > 0)
						{
							// Takes the first Size bytes of BitConverter's output and reverses
							// them. On a little-endian machine, 258 with Size 2 gives the bytes 01
							// 02.
							byte[] ValueBytes = BitConverter.GetBytes(Convert.ToInt64(Value));
							byte[] Bytes = new byte[Size];
							for (int I = 0; I <= Size - 1; I++)
							{
								Bytes[I] = ValueBytes[Size - 1 - I];
							}
							Value = Bytes;
						}
					}
				}
				ParamDesc.SetValue(Variants.Unassigned());
				ParamDesc.SetValue(Value);
			}
		}
	}
}
