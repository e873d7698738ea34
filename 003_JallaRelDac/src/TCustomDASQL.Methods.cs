/*
 * Implements a SQL command component that holds SQL text, parameters and macros, and drives a
 * lower-level command object, FICommand, which it gets from its connection. Each edit to SQL fires
 * SQLChanged, which rescans macros and calls AssembleSQL. AssembleSQL expands macros into
 * FinalSQL, then either turns :name placeholders into '?' and fills FParams, or lets the command
 * parse them when its property 11 is set, and hands the resulting native SQL to the command.
 * Prepare and Execute open the connection through BeginConnection and write parameter
 * descriptions, and for Execute also values, into the command. The command's after-execute
 * callback reads output values back and releases the connection through EndConnection. Changing
 * the connection re-registers the component as a client and recreates the command when the
 * connection's command class differs.
 */
namespace JallaRel.Dac
{
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TCustomDASQL : System.ComponentModel.Component, System.IDisposable, Borland.Vcl.__n540d45434920155a96117943, Borland.Vcl.__n55dcf512b8b3d981086a5e3e
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public partial class cz : Borland.Delphi.__na21253d601aa31a4612b438b
		{
			/// <summary>
			/// Records TCustomDASQL's type handle in the base field, so this instance describes
			/// TCustomDASQL rather than the nested type itself.
			/// </summary>
			public cz() : base()
			{
				base.FInstanceTypeHandle = typeof(JallaRel.Dac.TCustomDASQL).TypeHandle;
			}
			/// <summary>
			/// Runs once per type: it stores a shared instance in kt, then forces TCustomDASQL's
			/// own static constructor to run before anything uses that instance.
			/// </summary>
			static cz()
			{
				JallaRel.Dac.TCustomDASQL.cz.kt = new JallaRel.Dac.TCustomDASQL.cz();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.TCustomDASQL).TypeHandle);
			}
			/// <summary>
			/// Creates a new TCustomDASQL with the given owner, so callers holding only this
			/// descriptor can still construct the component.
			/// </summary>
			public virtual System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner)
			{
				return new JallaRel.Dac.TCustomDASQL(Owner);
			}
			/// <summary>
			/// Forwards registry registration or removal for the given class and program IDs to the
			/// VCL component helper.
			/// </summary>
			protected internal virtual void UpdateRegistry(System.Boolean Register, [System.Runtime.InteropServices.In] System.String ClassID, [System.Runtime.InteropServices.In] System.String ProgID)
			{
				Borland.Vcl.TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
			}
		}
		
		/// <summary>
		/// Replaces the SQL lines only when the text actually differs. Equal text leaves FSQL
		/// untouched, so its OnChange handler, SQLChanged, does not fire and a prepared command
		/// stays prepared. A null Text on either side is compared as an empty string.
		/// </summary>
		internal void SetSQL(Borland.Vcl.TStrings Value)
		{
			if (!System.String.Equals(this.FSQL.Text ?? "", Value.Text ?? ""))
			{
				// The BeginUpdate/EndUpdate pair makes the string list report one change after
				// Assign instead of one per line, so SQLChanged runs once.
				this.FSQL.BeginUpdate();
				try
				{
					this.FSQL.Assign(Value);
				}
				finally
				{
					this.FSQL.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Reports false when no command object exists; otherwise the command's own prepared state
		/// decides.
		/// </summary>
		internal System.Boolean GetPrepared()
		{
			return this.FICommand != null && this.FICommand.GetPrepared();
		}

		/// <summary>
		/// Routes the Prepared setter to Prepare or UnPrepare; both return at once when the state
		/// already matches.
		/// </summary>
		internal void SetPrepared(System.Boolean Value)
		{
			if (Value)
			{
				this.Prepare();
			}
			else
			{
				this.UnPrepare();
			}
		}

		/// <summary>
		/// AssignValues copies values into the existing FParams collection and keeps that object,
		/// so references to Params stay valid.
		/// </summary>
		internal void SetParams(JallaRel.Dac.TDAParams Value)
		{
			this.FParams.AssignValues(Value);
		}

		/// <summary>
		/// The count is truncated to 16 bits by the cast, so a collection of 65536 items would read
		/// as 0.
		/// </summary>
		internal System.UInt16 GetParamCount()
		{
			return (System.UInt16)((Borland.Vcl.TCollection)this.FParams).Count;
		}

		/// <summary>
		/// Stores the requested flag, but the value written to the command is forced to true while
		/// the component is in design state. For example, ParamCheck = false at design time still
		/// sends true, while at run time it sends false.
		/// </summary>
		internal void SetParamCheck(System.Boolean Value)
		{
			this.FParamCheck = Value;
			System.Int32 Result;
			if (!Value && (Borland.Vcl.TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) == 0)
			{
				Result = 0;
			}
			else
			{
				Result = 1;
			}
			// From here on Value holds the effective flag, not the caller's, and it decides both
			// the command property and whether SQL is reassembled.
			Value = Result != 0;
			this.FICommand.SetProp(11, Value);
			// Only turning checking on re-parses the SQL, so FParams is rebuilt from the
			// placeholders right away; turning it off leaves the current parameters as they are.
			if (Value)
			{
				this.AssembleSQL();
			}
		}

		[return: Borland.Vcl.Variant]
		internal System.Object GetParamValues(System.String ParamName)
		{
			return this.FParams.get_ParamValues(ParamName);
		}

		internal void SetParamValues(System.String ParamName, [Borland.Vcl.Variant] System.Object Value)
		{
			this.FParams.set_ParamValues(ParamName, Value);
		}

		internal void SetMacros(JallaRel.Dac.TMacros Value)
		{
			this.FMacros.Assign(Value);
		}

		internal System.UInt16 GetMacroCount()
		{
			return (System.UInt16)this.FMacros.Count;
		}

		/// <summary>
		/// Reads the affected-row count from command property 13 and converts the variant to an
		/// int.
		/// </summary>
		internal System.Int32 GetRowsAffected()
		{
			System.Int32 result;
			System.Object I = null;
			this.FICommand.GetProp(13, ref I);
			result = (int)Borland.Vcl.VariantHelper.op_Implicit(I);
			return result;
		}

		/// <summary>
		/// The new command comes from whatever UsedConnection returns. With no connection the
		/// command reference is cleared instead, so FICommand can be null afterwards.
		/// </summary>
		protected internal virtual void CreateICommand()
		{
			JallaRel.Dac.TCustomDAConnection Conn = this.UsedConnection();
			if (Conn != null)
			{
				this.SetICommand(Conn.CreateICommand());
			}
			else
			{
				this.SetICommand(null);
			}
		}

		/// <summary>
		/// Frees the current command and clears the reference through SetICommand, which does
		/// nothing further when given null.
		/// </summary>
		protected internal void FreeICommand()
		{
			this.FICommand.Free();
			this.SetICommand(null);
		}

		/// <summary>
		/// Installs a command and copies this component's state into it: connection handle, native
		/// SQL, auto-commit (property 5), the after-execute callback, and the owning component. SQL
		/// must already be assembled, because FNativeSQL is sent as it stands.
		/// </summary>
		protected internal virtual void SetICommand(JallaRel.Dac.TCRCommand Value)
		{
			this.FICommand = Value;
			System.Object ParamCheckProp = null;
			if (this.FICommand != null)
			{
				if (this.FConnection != null)
				{
					this.FICommand.SetConnection(this.FConnection.FIConnection);
				}
				else
				{
					this.FICommand.SetConnection(null);
				}
				this.FICommand.SetSQL(this.FNativeSQL);
				this.FICommand.SetProp(5, this.FAutoCommit);
				this.FICommand.set_AfterExecute(this.DoAfterExecute);
				// When owned by a dataset or a connection, the command is told that owner is its
				// component, otherwise this object. What the command does with that reference is
				// its own concern.
				if (Borland.Vcl.TComponentHelper.get_Owner(this) is JallaRel.Dac.TCustomDADataSet || Borland.Vcl.TComponentHelper.get_Owner(this) is JallaRel.Dac.TCustomDAConnection)
				{
					this.FICommand.Component = Borland.Vcl.TComponentHelper.get_Owner(this);
				}
				else
				{
					this.FICommand.Component = this;
				}
				// When the command's property 11 is false the command will not parse parameters
				// itself, so the current FParams descriptions, without values, are written into it
				// straight away.
				this.FICommand.GetProp(11, ref ParamCheckProp);
				if (!(bool)Borland.Vcl.VariantHelper.op_Implicit(ParamCheckProp))
				{
					this.WriteParams(false);
				}
			}
		}

		/// <summary>
		/// Keeps the command in step with the connection's command class. If there is no
		/// connection, no class, or the current command is not an instance of that class, the old
		/// command is freed and a new one is created. A null FICommand always fails the type test,
		/// so it gets recreated.
		/// </summary>
		protected internal void CheckICommand()
		{
			Borland.Delphi.__na21253d601aa31a4612b438b CommandClass;
			JallaRel.Dac.TCustomDAConnection Conn = this.UsedConnection();
			if (Conn != null)
			{
				CommandClass = Conn.GetICommandClass();
			}
			else
			{
				CommandClass = null;
			}
			if (!(CommandClass != null && CommandClass.InstanceType().IsInstanceOfType(this.FICommand)))
			{
				this.FreeICommand();
				this.CreateICommand();
			}
		}

		/// <summary>
		/// Virtual factory so derived components can use their own parameter collection type; the
		/// constructor, AssembleSQL and InternalCreateProcCall all create parameter sets through
		/// it.
		/// </summary>
		protected internal virtual JallaRel.Dac.TDAParams CreateParamsObject()
		{
			return new TDAParams(this);
		}

		/// <summary>
		/// Clears FDesignCreate once streaming has finished, so it is true only between creation at
		/// design time and the end of loading.
		/// </summary>
		protected internal virtual void Loaded()
		{
			Borland.Vcl.TComponentHelper.Loaded(this);
			this.FDesignCreate = false;
		}

		/// <summary>
		/// Explicit interface implementation that forwards to the virtual Loaded, so overrides run
		/// even when called through the interface.
		/// </summary>
		void Borland.Vcl.__n540d45434920155a96117943.Loaded()
		{
			this.Loaded();
		}

		/// <summary>
		/// The new value is stored before the command is touched. It is then pushed to command
		/// property 5, the same property SetICommand sets when a command is installed.
		/// </summary>
		protected internal void SetAutoCommit(System.Boolean Value)
		{
			this.FAutoCommit = Value;
			if (this.FICommand == null)
			{
				// The call below receives an assertion message when this component has no command
				// object.
				Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DBAccess.pas", 9016);
			}
			this.FICommand.SetProp(5, this.FAutoCommit);
		}

		/// <summary>
		/// Changes the connection when the value differs from FConnection or from UsedConnection,
		/// which is virtual and may return a different object. The component first disconnects and
		/// unregisters from the old connection, then registers with the new one, so ConnectChange
		/// hears about its disconnects.
		/// </summary>
		protected internal void SetConnection(JallaRel.Dac.TCustomDAConnection Value)
		{
			if (!System.Object.Equals(Value, this.FConnection) || !System.Object.Equals(Value, this.UsedConnection()))
			{
				// The old connection is taken from UsedConnection, not FConnection, so
				// unregistering targets the connection the component was really using.
				JallaRel.Dac.TCustomDAConnection OldConnection = this.UsedConnection();
				if (OldConnection != null)
				{
					this.Disconnect();
					JallaRel.Dac.TCustomDAConnection Conn = this.UsedConnection();
					Conn.UnRegisterClient(this);
				}
				this.FConnection = Value;
				if (this.FConnection != null)
				{
					// CheckICommand must run before the command gets the connection handle,
					// because the new connection may need a different command class.
					Value.RegisterClient(this, this.ConnectChange);
					this.CheckICommand();
					this.FICommand.SetConnection(this.FConnection.FIConnection);
				}
				else
				{
					this.FICommand.SetConnection(null);
				}
			}
		}

		/// <summary>
		/// Virtual hook; here it is just FConnection, but every connect, register and monitor call
		/// goes through it so a derived class can redirect them.
		/// </summary>
		protected internal virtual JallaRel.Dac.TCustomDAConnection UsedConnection()
		{
			return this.FConnection;
		}

		/// <summary>
		/// Makes sure the connection is open, calling Connect only when it is not already
		/// connected.
		/// </summary>
		protected internal virtual void CheckConnection()
		{
			this.BeginConnection(false);
		}

		/// <summary>
		/// Raises a database error when no connection is set. With NoConnectCheck the connection's
		/// InternalConnect is called; Prepare and Execute both do this and later balance it with
		/// EndConnection.
		/// </summary>
		protected internal virtual void BeginConnection([System.Runtime.InteropServices.DefaultParameterValue(true)] System.Boolean NoConnectCheck)
		{
			if (this.UsedConnection() == null)
			{
				Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SConnectionNotDefined"), null);
			}
			if (NoConnectCheck)
			{
				this.UsedConnection().InternalConnect();
			}
			else
			{
				if (!this.UsedConnection().Connected)
				{
					this.UsedConnection().Connect();
				}
			}
			// Covers the case where FConnection is null but UsedConnection still returns a
			// connection. The component then registers with that connection once, checked through
			// its FSQLs list, and hooks its command to it.
			if (this.FConnection == null && this.UsedConnection().FSQLs.IndexOf(this) == -1)
			{
				this.UsedConnection().RegisterClient(this, this.ConnectChange);
				this.CheckICommand();
				this.FICommand.SetConnection(this.UsedConnection().FIConnection);
			}
		}

		/// <summary>
		/// Counterpart of BeginConnection(true); it calls InternalDisconnect on the used connection
		/// and does nothing when there is none.
		/// </summary>
		protected internal virtual void EndConnection()
		{
			if (this.UsedConnection() != null)
			{
				this.UsedConnection().InternalDisconnect();
			}
		}

		/// <summary>
		/// A standalone command unprepares itself; one attached to a dataset leaves the work to the
		/// dataset's Disconnect.
		/// </summary>
		protected internal virtual void Disconnect()
		{
			if (this.FDataSet == null)
			{
				this.UnPrepare();
			}
			else
			{
				this.FDataSet.Disconnect();
			}
		}

		/// <summary>
		/// Registered with the connection in SetConnection and BeginConnection; only a disconnect
		/// notice has any effect, and connect notices are ignored.
		/// </summary>
		protected internal virtual void ConnectChange(System.Object Sender, System.Boolean Connecting)
		{
			if (!Connecting)
			{
				this.Disconnect();
			}
		}

		protected internal virtual void InternalPrepare()
		{
			this.FICommand.Prepare();
		}

		protected internal virtual void InternalUnPrepare()
		{
			this.FICommand.Unprepare();
		}

		/// <summary>
		/// Runs the command Iters times. The connection is told an execute is in progress while it
		/// runs, and the operation is popped in finally even when an exception escapes.
		/// </summary>
		protected internal virtual void InternalExecute(System.Int32 Iters)
		{
			JallaRel.Dac.TCustomDAConnection Conn = this.UsedConnection();
			if (Conn != null)
			{
				Conn.PushOperation(JallaRel.Dac.TConnLostCause.clExecute, true);
			}
			try
			{
				System.Boolean Repeat;
				do
				{
					Repeat = false;
					try
					{
						this.FICommand.Execute(Iters);
					}
					catch (JallaRel.Dac.EFailOver E)
					{
						// Only a failover raised during execution is recovered. The connection is
						// restored and Execute is called again, and the loop repeats for as long
						// as such failovers keep arriving. A failover with any other cause is
						// rethrown unchanged.
						if (E.FConnLostCause == JallaRel.Dac.TConnLostCause.clExecute)
						{
							JallaRel.Dac.TCustomDAConnection FailOverConnection = this.Connection;
							FailOverConnection.RestoreAfterFailOver();
							Repeat = true;
						}
						else
						{
							throw;
						}
					}
				}
				while (Repeat);
			}
			finally
			{
				// The connection is looked up again rather than reusing Conn, so the pop goes to
				// whatever UsedConnection returns after execution.
				JallaRel.Dac.TCustomDAConnection EndConn = this.UsedConnection();
				if (EndConn != null)
				{
					EndConn.PopOperation();
				}
			}
		}

		/// <summary>
		/// Installed as the command's after-execute callback in SetICommand. On success it copies
		/// output values into FParams, ends the cursor wait, and in disconnected mode keeps the
		/// connection's transaction ID current. It then releases the connection taken by Execute
		/// and finally calls the user's AfterExecute handler with the same result.
		/// </summary>
		protected internal virtual void DoAfterExecute(System.Boolean Result)
		{
			if (Result)
			{
				this.ReadParams();
			}
			// StopWait is called only when both ChangeCursor and NonBlocking are set.
			if (this.FChangeCursor && this.FNonBlocking)
			{
				JallaRel.Dac.Units.MemData.StopWait();
			}
			JallaRel.Dac.TCustomDAConnection Conn = this.UsedConnection();
			if (Conn.Options.DisconnectedMode && Conn.Connected)
			{
				// When either side has auto-commit off, a transaction ID is assigned only if none
				// exists yet. A non-empty marker is set before GetTransactionID is called, and the
				// returned value then replaces it.
				if (!Conn.AutoCommit || !this.AutoCommit)
				{
					if (System.String.IsNullOrEmpty(Conn.FTransactionID))
					{
						Conn.FTransactionID = "CRImplicitTransaction";
						Conn.FTransactionID = Conn.GetTransactionID();
					}
				}
				else
				{
					// With auto-commit on for both the connection and this command, the
					// transaction ID is refreshed after every execute.
					if (Conn.AutoCommit && this.AutoCommit)
					{
						Conn.FTransactionID = Conn.GetTransactionID();
					}
				}
			}
			// The connection is released before the user handler runs, so the handler already sees
			// the state after EndConnection.
			this.EndConnection();
			TAfterExecuteEvent Handler;
			if ((Handler = this.FAfterExecute) != null)
			{
				Handler(this, Result);
			}
		}

		/// <summary>
		/// Copies SQL to a new string and handles each colon the parser finds through
		/// ParseSQLParam. When Params is given it is cleared and refilled in order of appearance.
		/// For example, "UPDATE t SET a = :a WHERE id = :id" becomes "UPDATE t SET a = ? WHERE id =
		/// ?" with Params holding a and id. With Params null and RenamePrefix "p_", the same text
		/// becomes "UPDATE t SET a = p_a WHERE id = p_id".
		/// </summary>
		protected internal virtual System.String ParseSQL([System.Runtime.InteropServices.In] System.String SQL, JallaRel.Dac.TDAParams Params, [System.Runtime.InteropServices.DefaultParameterValue("")] System.String RenamePrefix)
		{
			JallaRel.Dac.TParser Parser;
			System.Int32 CurrPos0;
			System.Text.StringBuilder ParsedSQL;
			System.Char LeftQuote;
			System.Char RightQuote;
			// Quote characters come from the owning dataset when there is one; otherwise a double
			// quote is used on both sides.
			if (this.FDataSet != null)
			{
				LeftQuote = this.FDataSet.FLeftQuote;
				RightQuote = this.FDataSet.FRightQuote;
			}
			else
			{
				LeftQuote = '\"';
				RightQuote = '\"';
			}
			// The starting capacity is one and a half times the input length, because replacing
			// names usually shrinks the text. A null SQL starts at zero.
			ParsedSQL = new System.Text.StringBuilder(SQL == null ? 0 : SQL.Length + SQL.Length / 2);
			try
			{
				Parser = this.CreateParser(SQL);
				try
				{
					// BeginUpdate holds off collection change notifications until the finally
					// block, so Clear and the repeated Add calls cause only one update.
					if (Params != null)
					{
						((Borland.Vcl.TCollection)Params).BeginUpdate();
						((Borland.Vcl.TCollection)Params).Clear();
					}
					// Blanks are kept so the text copied between parameters stays the same,
					// comments are skipped so a colon inside a comment is not read as a parameter,
					// and quoted strings are one token so colons in literals are left alone.
					Parser.OmitBlank = false;
					Parser.OmitComment = true;
					Parser.QuotedString = true;
					Parser.DecSeparator = ".";
					Parser.ToBegin();
					CurrPos0 = Parser.CurrPos();
					// The SQL between the last handled position and the colon just found is
					// carried over unchanged; ParseSQLParam then writes the colon's replacement
					// and moves the parser past the name.
					while (Parser.ToLexem(":"))
					{
						ParsedSQL.Append(Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(SQL, CurrPos0 + 1, Parser.CurrPos() - CurrPos0 - 1));
						this.ParseSQLParam(
							ParsedSQL,
							Parser,
							Params,
							LeftQuote,
							RightQuote,
							RenamePrefix);
						CurrPos0 = Parser.CurrPos();
					}
					// After the last colon, the remaining tail of the SQL is appended.
					ParsedSQL.Append(Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(SQL, CurrPos0 + 1, Parser.CurrPos() - CurrPos0));
				}
				finally
				{
					Parser.Free();
					if (Params != null)
					{
						((Borland.Vcl.TCollection)Params).EndUpdate();
					}
				}
				return ParsedSQL.ToString();
			}
			finally
			{
				Borland.Delphi.TObjectHelper.Free(ParsedSQL);
			}
		}

		protected internal System.String ParseSQL(JallaRel.Dac.TDAParams Params)
		{
			return this.ParseSQL(this.FNativeSQL, Params, "");
		}

		protected internal virtual void ParseSQLParam(System.Text.StringBuilder ParsedSQL, JallaRel.Dac.TParser Parser, JallaRel.Dac.TDAParams Params, [System.Runtime.InteropServices.In] System.Char LeftQuote, [System.Runtime.InteropServices.In] System.Char RightQuote, System.String RenamePrefix)
		{
			System.Int32 Lexem;
			System.Boolean MSSQLSpec;
			System.Int32 L;
			System.String S;
			Lexem = Parser.GetNext(out S);
			MSSQLSpec = System.String.Equals(S, "@");
			if (MSSQLSpec)
			{
				Lexem = Parser.GetNext(out S);
			}
			// With neither a Params collection nor a rename prefix there is nothing to substitute,
			// so every token falls through and is copied back as written.
			if (Params != null || !System.String.IsNullOrEmpty(RenamePrefix))
			{
				if (Lexem == -103 || Lexem == -105 || Parser.KeywordLexems.IndexOf(S) != -1)
				{
					System.String ParamName;
					if (MSSQLSpec)
					{
						ParamName = System.String.Concat("@", S);
					}
					else
					{
						ParamName = S;
					}
					L = ParamName.Length;
					// A name wrapped in the quote characters is cut down to its inner text, so
					// :"order" registers the parameter order.
					if (ParamName[0] == LeftQuote && ParamName[L - 1] == RightQuote)
					{
						ParamName = Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(ParamName, 2, L - 2);
					}
					// With a collection, each occurrence adds a parameter and a '?' placeholder.
					// The same name used twice therefore adds two parameters.
					if (Params != null)
					{
						((JallaRel.Dac.TDAParam)((Borland.Vcl.TCollection)Params).Add()).Name = ParamName;
						ParsedSQL.Append('?');
					}
					else
					{
						// Rename mode writes the prefix and the name without a colon.
						ParsedSQL.Append(System.String.Concat(RenamePrefix, ParamName));
					}
					return;
				}
			}
			// Non-parameter path: the colon is written back, because the caller's copy stopped
			// just before it.
			ParsedSQL.Append(':');
			if (MSSQLSpec)
			{
				ParsedSQL.Append('@');
			}
			ParsedSQL.Append(S);
		}

		/// <summary>
		/// Virtual so a derived class can supply a dialect-specific parser; ParseSQL frees whatever
		/// this returns.
		/// </summary>
		protected internal virtual JallaRel.Dac.TParser CreateParser([System.Runtime.InteropServices.In] System.String Text)
		{
			return new TParser(Text);
		}

		/// <summary>
		/// OnChange handler of FSQL. Without a dataset it unprepares the command. With a dataset it
		/// closes and unprepares it, marks its field definitions stale, clears cached table and key
		/// names, and resets the recordset's command state.
		/// </summary>
		protected internal virtual void SQLChanged(System.Object Sender)
		{
			if (this.FDataSet == null)
			{
				this.UnPrepare();
			}
			else
			{
				// Unless the unit-wide old-behavior flag is set, the dataset's base SQL is cleared
				// as well.
				if (!JallaRel.Dac.Units.DBAccess.BaseSQLOldBehavior)
				{
					this.FDataSet.FBaseSQL = "";
				}
				this.FDataSet.Close();
				this.FDataSet.UnPrepare();
				((Borland.Vcl.TDefCollection)this.FDataSet.FieldDefs).Updated = false;
				if (this.FDataSet.Data is JallaRel.Dac.TCRRecordSet)
				{
					JallaRel.Dac.TCRCommand Command = (this.FDataSet.Data as JallaRel.Dac.TCRRecordSet).GetCommand();
					if (Command != null)
					{
						Command.SetCursorState(JallaRel.Dac.TCursorState.csInactive);
					}
					(this.FDataSet.Data as JallaRel.Dac.TCRRecordSet).CommandType = JallaRel.Dac.TCommandType.ctUnknown;
				}
				this.FDataSet.FOldTableName = "";
				this.FDataSet.FOldKeyFields = "";
			}
			// FLockMacros stops macros from being rescanned, so existing macro values survive the
			// text change.
			if (!this.FLockMacros)
			{
				this.ScanMacros();
			}
			// While FLockAssembleSQL is set, as InternalCreateProcCall does, the text goes to the
			// command unchanged: no macro expansion and no parameter parsing.
			if (!this.FLockAssembleSQL)
			{
				this.AssembleSQL();
			}
			else
			{
				this.FICommand.SetSQL(this.FSQL.Text);
			}
		}

		/// <summary>
		/// A standalone command scans its own SQL text for macros; one owned by a dataset lets the
		/// dataset do the scan.
		/// </summary>
		protected internal virtual void ScanMacros()
		{
			if (this.FDataSet == null)
			{
				this.FMacros.Scan(this.FSQL.Text);
			}
			else
			{
				this.FDataSet.ScanMacros(null);
			}
		}

		/// <summary>
		/// Builds the executable text from the SQL lines. Trailing characters with codes up to 32
		/// (spaces, tabs, line breaks, other control codes) are removed and macros are then
		/// expanded. For example, "SELECT :x\r\n" becomes "SELECT :x" before expansion. Null text
		/// becomes an empty string.
		/// </summary>
		protected internal virtual System.String GetFinalSQL()
		{
			System.Int32 MaxLen;
			System.String Result;
			Result = this.FSQL.Text;
			MaxLen = Result != null ? Result.Length : 0;
			while (MaxLen > 0 && Result[MaxLen - 1] <= 32) // Trim right
			{
				MaxLen--;
			}
			if (Result == null)
			{
				Result = System.String.Empty;
			}
			if (MaxLen > Result.Length)
			{
				Result = Result.PadRight(MaxLen);
			}
			else
			{
				Result = Result.Substring(0, MaxLen);
			}
			// Expansion runs only when macros exist, so text without macros is returned after
			// trimming alone.
			if (this.FMacros.Count > 0)
			{
				this.FMacros.Expand(ref Result);
			}
			return Result;
		}

		/// <summary>
		/// Recomputes FNativeSQL and keeps FParams and the command in step with it. The source is
		/// FinalSQL, or the dataset's FinalSQL when a dataset owns this command. Parameters are
		/// rebuilt only when ParamCheck is on or in design state; otherwise the text is passed on
		/// as it is.
		/// </summary>
		protected internal virtual void AssembleSQL()
		{
			if (this.FDataSet == null)
			{
				this.FNativeSQL = this.FinalSQL;
			}
			else
			{
				this.FNativeSQL = this.FDataSet.FinalSQL;
			}
			JallaRel.Dac.TDAParams tmpParams;
			System.Object ParamCheck = null;
			// Command property 11 decides who parses parameters: the command itself when true, or
			// ParseSQL when false.
			this.FICommand.GetProp(11, ref ParamCheck);
			if (this.ParamCheck || (Borland.Vcl.TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) != 0)
			{
				tmpParams = this.CreateParamsObject();
				try
				{
					// Command-side parsing: the old parameters are saved, the command gets the
					// SQL, FParams is rebuilt from the command's descriptions, and values are
					// copied back from the saved set.
					if ((bool)Borland.Vcl.VariantHelper.op_Implicit(ParamCheck))
					{
						((Borland.Vcl.TCollection)tmpParams).Assign(this.FParams);
						this.FICommand.SetSQL(this.FNativeSQL);
						this.CreateParams();
						this.FParams.AssignValues(tmpParams);
					}
					else
					{
						((Borland.Vcl.TCollection)tmpParams).BeginUpdate();
						try
						{
							// Local parsing replaces placeholders with '?' in FNativeSQL and
							// collects the parameters into tmpParams. The existing values are then
							// copied onto the new parameters.
							this.FNativeSQL = this.ParseSQL(this.FNativeSQL, tmpParams, "");
							tmpParams.AssignValues(this.FParams);
						}
						finally
						{
							((Borland.Vcl.TCollection)tmpParams).EndUpdate();
						}
						((Borland.Vcl.TCollection)this.FParams).Clear();
						((Borland.Vcl.TCollection)this.FParams).Assign(tmpParams);
						// The command gets the rewritten SQL and the new parameter descriptions,
						// without values; values are written later by Execute.
						this.FICommand.SetSQL(this.FNativeSQL);
						this.WriteParams(false);
					}
				}
				finally
				{
					((Borland.Vcl.TCollection)tmpParams).Clear();
					((Borland.Vcl.TCollection)tmpParams).Free();
				}
			}
			else
			{
				this.FICommand.SetSQL(this.FNativeSQL);
			}
		}

		/// <summary>
		/// Rebuilds FParams from the command's parameter descriptions, taking over each one's name,
		/// field type and direction. Any previous entries, including their values, are cleared
		/// first. A command with zero parameters leaves FParams empty.
		/// </summary>
		protected internal virtual void CreateParams()
		{
			System.Int32 I;
			System.Int32 FN;
			JallaRel.Dac.TParamDesc ParamDesc;
			JallaRel.Dac.TDAParam Param;
			((Borland.Vcl.TCollection)this.FParams).BeginUpdate();
			try
			{
				((Borland.Vcl.TCollection)this.FParams).Clear();
				I = 0;
				// FN is first the last index, then one past it, so the do-while runs exactly once
				// per command parameter and is skipped when the count is 0.
				FN = this.FICommand.GetParamCount() - 1;
				if (FN >= I)
				{
					FN++;
					do
					{
						ParamDesc = this.FICommand.GetParam(I);
						Param = (JallaRel.Dac.TDAParam)(((Borland.Vcl.TCollection)this.FParams).Add());
						Param.Name = ParamDesc.GetName();
						Param.DataType = JallaRel.Dac.Units.MemDS.GetFieldType(ParamDesc.GetDataType());
						Param.ParamType = (Borland.Vcl.TParamType)ParamDesc.GetParamType();
						I++;
					}
					while (I != FN);
				}
			}
			finally
			{
				((Borland.Vcl.TCollection)this.FParams).EndUpdate();
			}
		}

		/// <summary>
		/// Copies each entry of Params into the command's parameter at the same index, adding
		/// descriptions as needed, and values too when WriteValue is true. Afterwards the command
		/// holds exactly as many parameters as Params. For example, 3 parameters against a command
		/// with 5 updates indexes 0 to 2 and deletes 4 and then 3; against a command with 1 it
		/// reuses index 0 and adds two.
		/// </summary>
		protected internal virtual void WriteParams([System.Runtime.InteropServices.DefaultParameterValue(true)] System.Boolean WriteValue)
		{
			System.Int32 I;
			System.Int32 FN;
			JallaRel.Dac.TParamDesc ParamDesc;
			JallaRel.Dac.TDAParam Param;
			System.UInt16 Dt;
			I = 0;
			FN = ((Borland.Vcl.TCollection)this.Params).Count - 1;
			if (FN >= I)
			{
				FN++;
				do
				{
					// The as cast gives null for an item that is not a TDAParam, and the Name read
					// below would then throw.
					Param = this.Params[I] as JallaRel.Dac.TDAParam;
					if (I < this.FICommand.GetParamCount())
					{
						ParamDesc = this.FICommand.GetParam(I);
					}
					else
					{
						ParamDesc = this.FICommand.AddParam();
					}
					ParamDesc.SetName(Param.Name);
					Borland.Vcl.TFieldType FieldType = Param.DataType;
					Dt = JallaRel.Dac.Units.MemDS.GetDataType(FieldType);
					ParamDesc.SetDataType(Dt);
					ParamDesc.SetParamType((JallaRel.Dac.TParamDirection)Param.ParamType);
					if (WriteValue)
					{
						JallaRel.Dac.TCustomDASQL.WriteParamValue(
							Param,
							ParamDesc,
							Dt);
					}
					I++;
				}
				while (I != FN);
			}
			// Trailing command parameters beyond Params are removed from the end, one at a time,
			// until the counts match.
			while (((Borland.Vcl.TCollection)this.Params).Count < this.FICommand.GetParamCount())
			{
				this.FICommand.DeleteParam(this.FICommand.GetParamCount() - 1);
			}
		}

		/// <summary>
		/// Runs after a successful execute. For each index that has a command description, it
		/// copies the value back unless the parameter holds an object type. Input parameters keep
		/// their values; unknown, input-output, output and result parameters receive the command's
		/// value.
		/// </summary>
		protected internal virtual void ReadParams()
		{
			System.Int32 I;
			System.Int32 FN;
			JallaRel.Dac.TDAParam Param;
			JallaRel.Dac.TParamDesc ParamDesc;
			I = 0;
			FN = ((Borland.Vcl.TCollection)this.FParams).Count - 1;
			if (FN >= I)
			{
				FN++;
				do
				{
					Param = this.Params[I] as JallaRel.Dac.TDAParam;
					ParamDesc = this.FICommand.GetParam(I);
					if (ParamDesc != null)
					{
						if (!Param.IsObjectDataType())
						{
							Borland.Vcl.TParamType ParamType = Param.ParamType;
							if (ParamType == Borland.Vcl.TParamType.ptUnknown)
							{
								Param.Value = ParamDesc.Value;
							}
							else
							{
								if (ParamType == Borland.Vcl.TParamType.ptInputOutput || ParamType == Borland.Vcl.TParamType.ptOutput || ParamType == Borland.Vcl.TParamType.ptResult)
								{
									Param.Value = ParamDesc.Value;
								}
							}
						}
					}
					I++;
				}
				while (I != FN);
			}
		}

		/// <summary>
		/// Adds two extra streamed properties, ParamData and MacroData, whose writers store the
		/// collections. Each is written only when its Stored function says so.
		/// </summary>
		protected internal virtual void DefineProperties(Borland.Vcl.TFiler Filer)
		{
			Borland.Vcl.TComponentHelper.DefineProperties(this, Filer);
			Filer.DefineProperty("ParamData", this.ReadParamData, this.WriteParamData, JallaRel.Dac.TCustomDASQL.ParamsStored(this, Filer));
			Filer.DefineProperty("MacroData", this.ReadMacroData, this.WriteMacroData, JallaRel.Dac.TCustomDASQL.MacrosStored(this, Filer));
		}

		void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.DefineProperties(Borland.Vcl.TFiler Filer)
		{
			this.DefineProperties(Filer);
		}

		/// <summary>
		/// ReadValue consumes the value-type marker that comes before a collection in the stream,
		/// and ReadCollection then fills the existing FParams.
		/// </summary>
		protected internal void ReadParamData(Borland.Vcl.TReader Reader)
		{
			Reader.ReadValue();
			Reader.ReadCollection(this.FParams);
		}

		protected internal void WriteParamData(Borland.Vcl.TWriter Writer)
		{
			Writer.WriteCollection(this.FParams);
		}

		/// <summary>
		/// Same pattern as ReadParamData, but fills FMacros.
		/// </summary>
		protected internal void ReadMacroData(Borland.Vcl.TReader Reader)
		{
			Reader.ReadValue();
			Reader.ReadCollection(this.FMacros);
		}

		protected internal void WriteMacroData(Borland.Vcl.TWriter Writer)
		{
			Writer.WriteCollection(this.FMacros);
		}

		/// <summary>
		/// Copies into another TCustomDASQL in a set order. Connection and ParamCheck come first,
		/// so setting SQL text triggers SQLChanged and AssembleSQL under the right settings. Macros
		/// and Params are assigned after the text, so the copied parameters replace the ones the
		/// parse produced. Any other target is handled by the persistent helper.
		/// </summary>
		protected internal virtual void AssignTo(System.MarshalByRefObject Dest)
		{
			if (Dest is JallaRel.Dac.TCustomDASQL)
			{
				(Dest as JallaRel.Dac.TCustomDASQL).Connection = this.Connection;
				(Dest as JallaRel.Dac.TCustomDASQL).ParamCheck = this.ParamCheck;
				(Dest as JallaRel.Dac.TCustomDASQL).SQL.Text = this.SQL.Text;
				(Dest as JallaRel.Dac.TCustomDASQL).Macros.Assign(this.Macros);
				((Borland.Vcl.TCollection)(Dest as JallaRel.Dac.TCustomDASQL).Params).Assign((System.MarshalByRefObject)this.Params);
				(Dest as JallaRel.Dac.TCustomDASQL).Debug = this.Debug;
				(Dest as JallaRel.Dac.TCustomDASQL).AutoCommit = this.AutoCommit;
			}
			else
			{
				Borland.Vcl.TPersistentHelper.AssignTo(this, Dest);
			}
		}

		void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.AssignTo(System.MarshalByRefObject Dest)
		{
			this.AssignTo(Dest);
		}

		protected internal System.Boolean AutoCommit
		{
			get
			{
				return this.FAutoCommit;
			}
			set
			{
				this.SetAutoCommit(value);
			}
		}

		/// <summary>
		/// Creates the SQL list with SQLChanged as its change handler and the parameter collection
		/// through the virtual factory. ParamCheck starts true. Macros belong to the owner when it
		/// is a dataset, otherwise to this component.
		/// </summary>
		public TCustomDASQL(System.ComponentModel.Component Owner)
		{
			Borland.Vcl.TComponentHelper.Create(this, Owner);
			this.FSQL = new Borland.Vcl.TStringList();
			(this.FSQL as Borland.Vcl.TStringList).OnChange = this.SQLChanged;
			this.FParams = this.CreateParamsObject();
			this.FParamCheck = true;
			if (Owner is JallaRel.Dac.TCustomDADataSet)
			{
				this.FMacros = new TMacros(Owner);
			}
			else
			{
				this.FMacros = new TMacros(this);
			}
			this.FChangeCursor = true;
			// FDesignCreate records whether creation happened in design state; Loaded clears it.
			this.FDesignCreate = (Borland.Vcl.TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) != 0;
			// A dataset owner provides the command later, so a command is created here only for
			// other owners. Dispose uses the same test when deciding whether to free it.
			if (!(Owner is JallaRel.Dac.TCustomDADataSet))
			{
				this.CreateICommand();
			}
		}

		/// <summary>
		/// Runs once, guarded by Disposed_. It unprepares, unregisters from the connection, and
		/// frees macros, parameters and SQL lines. The command itself is freed only when the owner
		/// is not a dataset.
		/// </summary>
		public new virtual void Dispose()
		{
			if (!this.Disposed_)
			{
				this.UnPrepare();
				if (this.UsedConnection() != null)
				{
					JallaRel.Dac.TCustomDAConnection Conn = this.UsedConnection();
					Conn.UnRegisterClient(this);
				}
				this.FMacros.Free();
				((Borland.Vcl.TCollection)this.FParams).Clear();
				((Borland.Vcl.TCollection)this.FParams).Free();
				this.FSQL.Free();
				// The owner is read before base.Dispose runs, and that value decides whether the
				// command is freed afterwards.
				System.ComponentModel.Component Owner = Borland.Vcl.TComponentHelper.get_Owner(this);
				base.Dispose();
				if (!(Owner is JallaRel.Dac.TCustomDADataSet))
				{
					this.FreeICommand();
				}
				this.Disposed_ = true;
			}
		}

		/// <summary>
		/// Does nothing when already prepared. Otherwise it opens the connection, tells the SQL
		/// monitor before and after the prepare when one is active or Debug is set, and prepares
		/// the command. BeginTime goes by reference to both monitor calls, so the second call sees
		/// what the first stored.
		/// </summary>
		public virtual void Prepare()
		{
			System.UInt32 BeginTime = new System.UInt32();
			if (!this.Prepared)
			{
				this.BeginConnection(true);
				try
				{
					if (!this.FLockDebug)
					{
						if (JallaRel.Dac.TCustomDASQLMonitor.HasMonitor((object)this.UsedConnection().SQLMonitorClass() as JallaRel.Dac.TCustomDASQLMonitor.Meta) || this.Debug)
						{
							JallaRel.Dac.TCustomDASQLMonitor.SQLPrepare((object)this.UsedConnection().SQLMonitorClass() as JallaRel.Dac.TCustomDASQLMonitor.Meta, this, this.FinalSQL, this.FParams, ref BeginTime, true);
						}
					}
					this.InternalPrepare();
				}
				catch
				{
					// On failure the connection is released only if the command did not end up
					// prepared, which keeps BeginConnection and EndConnection balanced.
					if (!this.Prepared)
						this.EndConnection();
					throw;
				}
				if (!this.FLockDebug)
				{
					if (JallaRel.Dac.TCustomDASQLMonitor.HasMonitor((object)this.UsedConnection().SQLMonitorClass() as JallaRel.Dac.TCustomDASQLMonitor.Meta) || this.Debug)
					{
						JallaRel.Dac.TCustomDASQLMonitor.SQLPrepare((object)this.UsedConnection().SQLMonitorClass() as JallaRel.Dac.TCustomDASQLMonitor.Meta, this, this.FinalSQL, this.FParams, ref BeginTime, false);
					}
				}
			}
		}

		/// <summary>
		/// The connection taken by Prepare is released in finally, even when unpreparing throws.
		/// Nothing happens when the command is not prepared.
		/// </summary>
		public virtual void UnPrepare()
		{
			if (this.Prepared)
			{
				try
				{
					this.InternalUnPrepare();
				}
				finally
				{
					this.EndConnection();
				}
			}
		}

		/// <summary>
		/// Runs the command once.
		/// </summary>
		public virtual void Execute()
		{
			this.Execute(1);
		}

		/// <summary>
		/// Ignored while a previous execution is still running. It opens the connection, notifies
		/// the monitor, sets the wait cursor when ChangeCursor is on, writes parameter descriptions
		/// and values, and executes. The connection is released later by DoAfterExecute through the
		/// command's callback, not here.
		/// </summary>
		public virtual void Execute(System.Int32 Iters)
		{
			System.UInt32 BeginTime = new System.UInt32();
			if (!this.Executing())
			{
				this.BeginConnection(true);
				if (!this.FLockDebug)
				{
					if (JallaRel.Dac.TCustomDASQLMonitor.HasMonitor((object)this.UsedConnection().SQLMonitorClass() as JallaRel.Dac.TCustomDASQLMonitor.Meta) || this.Debug)
					{
						JallaRel.Dac.TCustomDASQLMonitor.SQLExecute((object)this.UsedConnection().SQLMonitorClass() as JallaRel.Dac.TCustomDASQLMonitor.Meta, this, this.FinalSQL, this.FParams, "", ref BeginTime, true);
					}
				}
				// Non-blocking runs change the cursor directly with the code shown; blocking runs
				// go through StartWait.
				if (this.FChangeCursor)
				{
					if (this.FNonBlocking)
					{
						JallaRel.Dac.Units.DBAccess.SetCursor(-30);
					}
					else
					{
						JallaRel.Dac.Units.MemData.StartWait();
					}
				}
				this.WriteParams(true);
				this.InternalExecute(Iters);
				if (!this.FLockDebug)
				{
					if (JallaRel.Dac.TCustomDASQLMonitor.HasMonitor((object)this.UsedConnection().SQLMonitorClass() as JallaRel.Dac.TCustomDASQLMonitor.Meta) || this.Debug)
					{
						JallaRel.Dac.TCustomDASQLMonitor.SQLExecute((object)this.UsedConnection().SQLMonitorClass() as JallaRel.Dac.TCustomDASQLMonitor.Meta, this, this.FinalSQL, this.FParams, "", ref BeginTime, false);
					}
				}
			}
		}

		/// <summary>
		/// Reads command property 24 as a boolean, so a command must exist.
		/// </summary>
		public System.Boolean Executing()
		{
			System.Boolean result;
			System.Object v = null;
			this.FICommand.GetProp(24, ref v);
			result = (bool)Borland.Vcl.VariantHelper.op_Implicit(v);
			return result;
		}

		/// <summary>
		/// Pumps the message queue until execution ends or TimeOut seconds pass, with 0 meaning no
		/// limit. For example, TimeOut 5 allows 5000 milliseconds. The tick difference is unsigned,
		/// so it stays correct when the tick counter wraps. It returns true when execution has
		/// finished.
		/// </summary>
		public System.Boolean WaitExecuting([System.Runtime.InteropServices.DefaultParameterValue(0)] System.Int32 TimeOut)
		{
			System.Boolean result;
			System.UInt32 TimeStart = new System.UInt32();
			Borland.Vcl.tagMSG Msg;
			TimeStart = Borland.Vcl.Units.Windows.GetTickCount();
			while (this.Executing() && (TimeOut == 0 || Borland.Vcl.Units.Windows.GetTickCount() - TimeStart < (System.UInt32)(TimeOut * 1000)))
			{
				if (Borland.Vcl.Units.Windows.PeekMessage(out Msg, System.IntPtr.Zero, 0, 0, (System.UInt32)Borland.Vcl.Units.Windows.PM_REMOVE) != (Borland.Delphi.LongBool)0)
				{
					// A WM_QUIT message is taken from the queue but not dispatched.
					if (Msg.message != Borland.Vcl.Units.Windows.WM_QUIT)
					{
						Borland.Vcl.Units.Windows.TranslateMessage(ref Msg);
						Borland.Vcl.Units.Windows.DispatchMessage(ref Msg);
					}
				}
			}
			result = !this.Executing();
			return result;
		}

		/// <summary>
		/// The result is cast with as, so a match that is not a TDAParam comes back as null.
		/// </summary>
		public JallaRel.Dac.TDAParam FindParam([System.Runtime.InteropServices.In] System.String Value)
		{
			JallaRel.Dac.TDAParam result;
			result = this.FParams.FindParam(Value) as JallaRel.Dac.TDAParam;
			return result;
		}

		public JallaRel.Dac.TDAParam ParamByName([System.Runtime.InteropServices.In] System.String Value)
		{
			JallaRel.Dac.TDAParam result;
			result = this.FParams.ParamByName(Value) as JallaRel.Dac.TDAParam;
			return result;
		}

		public JallaRel.Dac.TMacro FindMacro([System.Runtime.InteropServices.In] System.String Value)
		{
			JallaRel.Dac.TMacro result;
			result = this.FMacros.FindMacro(Value);
			return result;
		}

		public JallaRel.Dac.TMacro MacroByName([System.Runtime.InteropServices.In] System.String Value)
		{
			JallaRel.Dac.TMacro result;
			result = this.FMacros.MacroByName(Value);
			return result;
		}

		[System.ComponentModel.Browsable(false)]
		public JallaRel.Dac.TCustomDAConnection Connection
		{
			get
			{
				return this.FConnection;
			}
			set
			{
				this.SetConnection(value);
			}
		}

		[System.ComponentModel.Browsable(false)]
		public System.Boolean ParamCheck
		{
			get
			{
				return this.FParamCheck;
			}
			set
			{
				this.SetParamCheck(value);
			}
		}

		[System.ComponentModel.Browsable(false)]
		public Borland.Vcl.TStrings SQL
		{
			get
			{
				return this.FSQL;
			}
			set
			{
				this.SetSQL(value);
			}
		}

		[System.ComponentModel.Browsable(false)]
		public System.Boolean Prepared
		{
			get
			{
				return this.GetPrepared();
			}
			set
			{
				this.SetPrepared(value);
			}
		}

		public JallaRel.Dac.TDAParams Params
		{
			get
			{
				return this.FParams;
			}
			set
			{
				this.SetParams(value);
			}
		}

		/// <summary>
		/// Keeps Params out of normal property streaming; ParamData in DefineProperties writes the
		/// collection instead.
		/// </summary>
		public System.Boolean stored_Params()
		{
			return false;
		}

		[System.ComponentModel.Browsable(false)]
		public System.UInt16 ParamCount
		{
			get
			{
				return this.GetParamCount();
			}
		}

		/// <summary>
		/// Indexed by parameter name and exposed as ParamValues; reads and writes go straight to
		/// FParams.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("ParamValues")]
		[System.ComponentModel.Browsable(false)]
		public System.Object this[System.String ParamName]
		{
			[return: Borland.Vcl.Variant]
			get
			{
				System.Object result = this.GetParamValues(ParamName);
				return result;
			}
			[param: Borland.Vcl.Variant]
			set
			{
				this.SetParamValues(ParamName, value);
			}
		}

		public JallaRel.Dac.TMacros Macros
		{
			get
			{
				return this.FMacros;
			}
			set
			{
				this.SetMacros(value);
			}
		}

		/// <summary>
		/// Same arrangement as stored_Params, with MacroData carrying the macros.
		/// </summary>
		public System.Boolean stored_Macros()
		{
			return false;
		}

		[System.ComponentModel.Browsable(false)]
		public System.UInt16 MacroCount
		{
			get
			{
				return this.GetMacroCount();
			}
		}

		[System.ComponentModel.Browsable(false)]
		public System.Boolean Debug
		{
			get
			{
				return this.FDebug;
			}
			set
			{
				this.FDebug = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public System.Boolean ChangeCursor
		{
			get
			{
				return this.FChangeCursor;
			}
			set
			{
				this.FChangeCursor = value;
			}
		}

		/// <summary>
		/// Reflects the command's count from its most recent execution, read through
		/// GetRowsAffected.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.Int32 RowsAffected
		{
			get
			{
				return this.GetRowsAffected();
			}
		}

		/// <summary>
		/// Computed on every read: trimmed SQL text with macros expanded.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.String FinalSQL
		{
			get
			{
				return this.GetFinalSQL();
			}
		}

		/// <summary>
		/// Both accessors are synchronized on the instance, so a handler swap and a read do not
		/// interleave.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public TAfterExecuteEvent get_AfterExecute()
		{
			return this.FAfterExecute;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_AfterExecute(TAfterExecuteEvent Value)
		{
			this.FAfterExecute = Value;
		}

		[System.ComponentModel.Browsable(false)]
		public event TAfterExecuteEvent AfterExecute
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				// Only one handler is kept, so adding replaces any handler already attached.
				this.set_AfterExecute(value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				// Removing clears the handler only when it is the one stored; any other delegate
				// is ignored.
				if (this.FAfterExecute == value)
				{
					this.set_AfterExecute(null);
				}
			}
		}

		[return: Borland.Vcl.TComponentName]
		protected internal System.String GetName()
		{
			return Borland.Vcl.TComponentHelper.GetName(this);
		}

		/// <summary>
		/// Name and Tag route through virtual or helper methods, so renaming goes through the VCL
		/// naming checks.
		/// </summary>
		public System.String Name
		{
			[return: Borland.Vcl.TComponentName]
			get
			{
				return this.GetName();
			}
			[param: Borland.Vcl.TComponentName]
			set
			{
				this.SetName(value);
			}
		}

		protected internal virtual void SetName([System.Runtime.InteropServices.In] [Borland.Vcl.TComponentName] System.String NewName)
		{
			Borland.Vcl.TComponentHelper.SetName(this, NewName);
		}

		void Borland.Vcl.__n540d45434920155a96117943.SetName(System.String NewName)
		{
			this.SetName(NewName);
		}

		public System.Boolean stored_Name()
		{
			return Borland.Vcl.TComponentHelper.stored_Name(this);
		}

		[return: Borland.Vcl.Variant]
		protected internal System.Object GetTag()
		{
			return Borland.Vcl.TComponentHelper.GetTag(this);
		}

		[Borland.Vcl.Variant]
		[System.ComponentModel.Browsable(true)]
		public System.Object Tag
		{
			[return: Borland.Vcl.Variant]
			get
			{
				return this.GetTag();
			}
			[param: Borland.Vcl.Variant]
			set
			{
				this.SetTag(value);
			}
		}

		protected internal void SetTag([Borland.Vcl.Variant] System.Object Value)
		{
			Borland.Vcl.TComponentHelper.SetTag(this, Value);
		}

		protected internal void ChangeName([System.Runtime.InteropServices.In] [Borland.Vcl.TComponentName] System.String NewName)
		{
			Borland.Vcl.TComponentHelper.ChangeName(this, NewName);
		}

		/// <summary>
		/// The members from here on forward component lifecycle, ownership and streaming calls to
		/// the VCL helpers. Each explicit interface member calls the matching virtual method, so
		/// overrides run on both paths.
		/// </summary>
		protected internal virtual void GetChildren(Borland.Vcl.TGetChildProc Proc, System.ComponentModel.Component Root)
		{
			Borland.Vcl.TComponentHelper.GetChildren(this, Proc, Root);
		}

		void Borland.Vcl.__n540d45434920155a96117943.GetChildren(Borland.Vcl.TGetChildProc Proc, System.ComponentModel.Component Root)
		{
			this.GetChildren(Proc, Root);
		}

		protected internal virtual System.ComponentModel.Component GetChildOwner()
		{
			return Borland.Vcl.TComponentHelper.GetChildOwner(this);
		}

		System.ComponentModel.Component Borland.Vcl.__n540d45434920155a96117943.GetChildOwner()
		{
			return this.GetChildOwner();
		}

		protected internal virtual System.ComponentModel.Component GetChildParent()
		{
			return Borland.Vcl.TComponentHelper.GetChildParent(this);
		}

		System.ComponentModel.Component Borland.Vcl.__n540d45434920155a96117943.GetChildParent()
		{
			return this.GetChildParent();
		}

		protected internal virtual System.MarshalByRefObject GetOwner()
		{
			return Borland.Vcl.TComponentHelper.GetOwner(this);
		}

		System.MarshalByRefObject Borland.Vcl.__n55dcf512b8b3d981086a5e3e.GetOwner()
		{
			return this.GetOwner();
		}

		protected internal Borland.Vcl.TComponentSite GetSiteObject()
		{
			return Borland.Vcl.TComponentHelper.GetSiteObject(this);
		}

		protected internal void HandleDisposed(System.Object Sender, System.EventArgs Args)
		{
			Borland.Vcl.TComponentHelper.HandleDisposed(this, Sender, Args);
		}

		protected internal virtual void Notification(System.ComponentModel.Component AComponent, Borland.Vcl.TOperation Operation)
		{
			Borland.Vcl.TComponentHelper.Notification(this, AComponent, Operation);
		}

		void Borland.Vcl.__n540d45434920155a96117943.Notification(System.ComponentModel.Component AComponent, Borland.Vcl.TOperation Operation)
		{
			this.Notification(AComponent, Operation);
		}

		protected internal virtual void PaletteCreated()
		{
			Borland.Vcl.TComponentHelper.PaletteCreated(this);
		}

		void Borland.Vcl.__n540d45434920155a96117943.PaletteCreated()
		{
			this.PaletteCreated();
		}

		protected internal virtual void ReadState(Borland.Vcl.TReader Reader)
		{
			Borland.Vcl.TComponentHelper.ReadState(this, Reader);
		}

		void Borland.Vcl.__n540d45434920155a96117943.ReadState(Borland.Vcl.TReader Reader)
		{
			this.ReadState(Reader);
		}

		protected internal void SetAncestor(System.Boolean Value)
		{
			Borland.Vcl.TComponentHelper.SetAncestor(this, Value);
		}

		protected internal void SetDesigning(System.Boolean Value, [System.Runtime.InteropServices.DefaultParameterValue(true)] System.Boolean SetChildren)
		{
			Borland.Vcl.TComponentHelper.SetDesigning(this, Value, SetChildren);
		}

		protected internal void SetInline(System.Boolean Value)
		{
			Borland.Vcl.TComponentHelper.SetInline(this, Value);
		}

		protected internal void SetDesignInstance(System.Boolean Value)
		{
			Borland.Vcl.TComponentHelper.SetDesignInstance(this, Value);
		}

		protected internal virtual void SetChildOrder(System.ComponentModel.Component Child, System.Int32 Order)
		{
			Borland.Vcl.TComponentHelper.SetChildOrder(this, Child, Order);
		}

		void Borland.Vcl.__n540d45434920155a96117943.SetChildOrder(System.ComponentModel.Component Child, System.Int32 Order)
		{
			this.SetChildOrder(Child, Order);
		}

		protected internal virtual void Updating()
		{
			Borland.Vcl.TComponentHelper.Updating(this);
		}

		void Borland.Vcl.__n540d45434920155a96117943.Updating()
		{
			this.Updating();
		}

		protected internal virtual void Updated()
		{
			Borland.Vcl.TComponentHelper.Updated(this);
		}

		void Borland.Vcl.__n540d45434920155a96117943.Updated()
		{
			this.Updated();
		}

		protected internal virtual void ValidateRename(System.ComponentModel.Component AComponent, [System.Runtime.InteropServices.In] System.String CurName, [System.Runtime.InteropServices.In] System.String NewName)
		{
			Borland.Vcl.TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
		}

		void Borland.Vcl.__n540d45434920155a96117943.ValidateRename(System.ComponentModel.Component AComponent, System.String CurName, System.String NewName)
		{
			this.ValidateRename(AComponent, CurName, NewName);
		}

		protected internal virtual void ValidateContainer(System.ComponentModel.Component AComponent)
		{
			Borland.Vcl.TComponentHelper.ValidateContainer(this, AComponent);
		}

		void Borland.Vcl.__n540d45434920155a96117943.ValidateContainer(System.ComponentModel.Component AComponent)
		{
			this.ValidateContainer(AComponent);
		}

		protected internal virtual void ValidateInsert(System.ComponentModel.Component AComponent)
		{
			Borland.Vcl.TComponentHelper.ValidateInsert(this, AComponent);
		}

		void Borland.Vcl.__n540d45434920155a96117943.ValidateInsert(System.ComponentModel.Component AComponent)
		{
			this.ValidateInsert(AComponent);
		}

		protected internal virtual void WriteState(Borland.Vcl.TWriter Writer)
		{
			Borland.Vcl.TComponentHelper.WriteState(this, Writer);
		}

		void Borland.Vcl.__n540d45434920155a96117943.WriteState(Borland.Vcl.TWriter Writer)
		{
			this.WriteState(Writer);
		}

		/// <summary>
		/// Public component API forwarders; each passes this component to the matching helper
		/// method.
		/// </summary>
		public void DestroyComponents()
		{
			Borland.Vcl.TComponentHelper.DestroyComponents(this);
		}

		public void Destroying()
		{
			Borland.Vcl.TComponentHelper.Destroying(this);
		}

		public virtual System.Boolean ExecuteAction(Borland.Vcl.TBasicAction Action)
		{
			return Borland.Vcl.TComponentHelper.ExecuteAction(this, Action);
		}

		public System.ComponentModel.Component FindComponent([System.Runtime.InteropServices.In] System.String AName)
		{
			return Borland.Vcl.TComponentHelper.FindComponent(this, AName);
		}

		public void FreeNotification(System.ComponentModel.Component AComponent)
		{
			Borland.Vcl.TComponentHelper.FreeNotification(this, AComponent);
		}

		public void RemoveFreeNotification(System.ComponentModel.Component AComponent)
		{
			Borland.Vcl.TComponentHelper.RemoveFreeNotification(this, AComponent);
		}

		public Borland.Vcl.TComponentEnumerator GetEnumerator()
		{
			return Borland.Vcl.TComponentHelper.GetEnumerator(this);
		}

		public virtual System.ComponentModel.Component GetParentComponent()
		{
			return Borland.Vcl.TComponentHelper.GetParentComponent(this);
		}

		public virtual System.String GetNamePath()
		{
			return Borland.Vcl.TComponentHelper.GetNamePath(this);
		}

		public virtual System.Boolean HasParent()
		{
			return Borland.Vcl.TComponentHelper.HasParent(this);
		}

		public void InsertComponent(System.ComponentModel.Component AComponent)
		{
			Borland.Vcl.TComponentHelper.InsertComponent(this, AComponent);
		}

		public void RemoveComponent(System.ComponentModel.Component AComponent)
		{
			Borland.Vcl.TComponentHelper.RemoveComponent(this, AComponent);
		}

		public virtual void SetParentComponent(System.ComponentModel.Component Value)
		{
			Borland.Vcl.TComponentHelper.SetParentComponent(this, Value);
		}

		public void SetSubComponent(System.Boolean IsSubComponent)
		{
			Borland.Vcl.TComponentHelper.SetSubComponent(this, IsSubComponent);
		}

		public virtual System.Boolean UpdateAction(Borland.Vcl.TBasicAction Action)
		{
			return Borland.Vcl.TComponentHelper.UpdateAction(this, Action);
		}

		public System.Boolean IsImplementorOf([System.Runtime.InteropServices.In] [Borland.Delphi.IInterface] System.Object I)
		{
			return Borland.Vcl.TComponentHelper.IsImplementorOf(this, I);
		}

		public System.Boolean ReferenceInterface([System.Runtime.InteropServices.In] [Borland.Delphi.IInterface] System.Object I, Borland.Vcl.TOperation Operation)
		{
			return Borland.Vcl.TComponentHelper.ReferenceInterface(this, I, Operation);
		}

		public static void ChangeComponentName(System.ComponentModel.Component Instance, [System.Runtime.InteropServices.In] System.String NewName)
		{
			Borland.Vcl.TComponentHelper.ChangeComponentName(Instance, NewName);
		}

		public static void SetComponentParent(System.ComponentModel.Component Instance, System.ComponentModel.Component Parent)
		{
			Borland.Vcl.TComponentHelper.SetComponentParent(Instance, Parent);
		}

		/// <summary>
		/// Forwards to the persistent helper; AssignTo above handles the
		/// TCustomDASQL-to-TCustomDASQL case.
		/// </summary>
		public virtual void Assign(System.MarshalByRefObject Source)
		{
			Borland.Vcl.TPersistentHelper.Assign(this, Source);
		}

		public virtual Borland.Vcl.IDesignerNotify GetRootDesigner()
		{
			return Borland.Vcl.TPersistentHelper.GetRootDesigner(this);
		}

		public void Free()
		{
			Borland.Delphi.TObjectHelper.Free(this);
		}

		[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
		public Borland.Delphi.__na21253d601aa31a4612b438b ClassType()
		{
			return Borland.Delphi.TObjectHelper.ClassType(this);
		}

		/// <summary>
		/// Class-level queries take the nested descriptor type as Self and forward to the object
		/// helper.
		/// </summary>
		[Borland.Delphi.TMethodAttribute(4u)]
		public static System.String ClassName(JallaRel.Dac.TCustomDASQL.cz Self)
		{
			return Borland.Delphi.TObjectHelper.ClassName(Self);
		}

		[Borland.Delphi.TMethodAttribute(4u)]
		public static System.Boolean ClassNameIs(JallaRel.Dac.TCustomDASQL.cz Self, [System.Runtime.InteropServices.In] System.String Name)
		{
			return Borland.Delphi.TObjectHelper.ClassNameIs(Self, Name);
		}

		[Borland.Delphi.TMethodAttribute(4u)]
		[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
		public static Borland.Delphi.__na21253d601aa31a4612b438b ClassParent(JallaRel.Dac.TCustomDASQL.cz Self)
		{
			return Borland.Delphi.TObjectHelper.ClassParent(Self);
		}

		[Borland.Delphi.TMethodAttribute(4u)]
		public static System.Type ClassInfo(JallaRel.Dac.TCustomDASQL.cz Self)
		{
			return Borland.Delphi.TObjectHelper.ClassInfo(Self);
		}

		[Borland.Delphi.TMethodAttribute(4u)]
		public static System.Boolean InheritsFrom(JallaRel.Dac.TCustomDASQL.cz Self, Borland.Delphi.__na21253d601aa31a4612b438b AClass)
		{
			return Borland.Delphi.TObjectHelper.InheritsFrom(Self, AClass);
		}

		[Borland.Delphi.TMethodAttribute(4u)]
		public static System.Reflection.MemberInfo MethodAddress(JallaRel.Dac.TCustomDASQL.cz Self, [System.Runtime.InteropServices.In] System.String AName)
		{
			return Borland.Delphi.TObjectHelper.MethodAddress(Self, AName);
		}

		[Borland.Delphi.TMethodAttribute(4u)]
		public static System.String MethodName(JallaRel.Dac.TCustomDASQL.cz Self, System.Reflection.MemberInfo ACode)
		{
			return Borland.Delphi.TObjectHelper.MethodName(Self, ACode);
		}

		public System.Object FieldAddress([System.Runtime.InteropServices.In] System.String AName)
		{
			return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref System.Object Message)
		{
			Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
		}

		/// <summary>
		/// Forces the DBAccess unit's static constructor to run first, so unit-level settings such
		/// as BaseSQLOldBehavior are initialized before any instance uses them.
		/// </summary>
		static TCustomDASQL()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DBAccess).TypeHandle);
		}
		
		/// <summary>
		/// Writes one parameter's value into a command description. Object-typed parameters pass
		/// their null flag and object. Other parameters pass a variant, with dates truncated to
		/// whole days: a value of 45000.75 is sent as 45000.
		/// </summary>
		private static void WriteParamValue([System.Runtime.InteropServices.In] JallaRel.Dac.TDAParam Param, [System.Runtime.InteropServices.In] JallaRel.Dac.TParamDesc ParamDesc, [System.Runtime.InteropServices.In] System.UInt16 Dt)
		{
			System.Object V;
			if (Param.IsObjectDataType())
			{
				ParamDesc.SetNull(Param.IsNull);
				ParamDesc.SetObject(Param.ParamObject);
			}
			else
			{
				V = Param.Value;
				if (Param.DataType == Borland.Vcl.TFieldType.ftDate && !Borland.Vcl.Units.Variants.VarIsEmpty(V) && !Borland.Vcl.Units.Variants.VarIsNull(V))
				{
					V = Borland.Vcl.VariantHelper.op_Trunc(V);
				}
				// For the three listed data type codes, a variant that does not already have the
				// listed array type, but has one of the two text-like types below, is turned into
				// bytes.
				if (Dt == 21 || Dt == 22 || Dt == 13)
				{
					if (Borland.Vcl.Units.Variants.VarType(V) != 8209)
					{
						System.Byte[] B;
						System.Int32 VarType = Borland.Vcl.Units.Variants.VarType(V);
						// The text is encoded with the system default code page, and the variant
						// is replaced by the byte array.
						if (VarType == 8 || VarType == 22)
						{
							B = System.Text.Encoding.Default.GetBytes((string)Borland.Vcl.VariantHelper.op_Implicit(V));
							V = Borland.Vcl.Units.Variants.Unassigned();
							V = Borland.Vcl.VariantHelper.op_Implicit(B);
						}
					}
				}
				// The description is set to Unassigned before the real value is set.
				ParamDesc.SetValue(Borland.Vcl.Units.Variants.Unassigned());
				ParamDesc.SetValue(V);
			}
		}

		/// <summary>
		/// With an ancestor, ParamData is streamed only when this component's parameters differ
		/// from the ancestor's. Without one, it is streamed only when at least one parameter
		/// exists.
		/// </summary>
		private static System.Boolean ParamsStored([System.Runtime.InteropServices.In] JallaRel.Dac.TCustomDASQL Self, Borland.Vcl.TFiler Filer)
		{
			System.Boolean result;
			if (Filer.Ancestor != null)
			{
				result = !Self.FParams.IsEqual((Borland.Vcl.TParams)((Filer.Ancestor as JallaRel.Dac.TCustomDASQL).FParams));
			}
			else
			{
				result = ((Borland.Vcl.TCollection)Self.FParams).Count > 0;
			}
			return result;
		}
		
		/// <summary>
		/// Same rule as ParamsStored, applied to the macro collection.
		/// </summary>
		private static System.Boolean MacrosStored([System.Runtime.InteropServices.In] JallaRel.Dac.TCustomDASQL Self, Borland.Vcl.TFiler Filer)
		{
			System.Boolean result;
			if (Filer.Ancestor != null)
			{
				result = !Self.FMacros.IsEqual((Filer.Ancestor as JallaRel.Dac.TCustomDASQL).FMacros);
			}
			else
			{
				result = Self.FMacros.Count > 0;
			}
			return result;
		}

		// Brought in from the repeat TCustomDASQL.cs, which this copy lacked.
		/// <summary>
		/// Builds the SQL text that calls stored procedure Name; an empty name raises an error.
		/// With NeedDescribe the command describes the procedure and recreates FParams. Values
		/// already set are copied over by name from a temporary copy, so existing values survive
		/// the rebuild. Without it, the current parameters are written to the command first and the
		/// call is built from them.
		/// </summary>
		protected internal virtual void InternalCreateProcCall(string Name, bool NeedDescribe, bool IsQuery)
		{
		    if ((((Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Name, ""))) == (0)))
		        Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SStoredProcNotDefined"), null);
		    // Prepares and calls the command inside a connection that is opened here and always
		    // released in the outer finally.
		    BeginConnection(true);
		    try
		    {
		        TDAParams ParamsTemp;
		        string sa;
		        if (NeedDescribe)
		        {
		            ParamsTemp = CreateParamsObject();
		            try
		            {
		                // The full parameter set is copied aside before describing the procedure,
		                // because CreateParams then clears and rebuilds FParams.
		                ParamsTemp.Assign(FParams);
		                sa = FICommand.CreateProcCall(Name, NeedDescribe, IsQuery);
		                CreateParams();
		                FParams.AssignValues(ParamsTemp);
		            }
		            finally
		            {
		                ParamsTemp.Free();
		            }
		        }
		        else
		        {
		            // Without describing, the command needs the current parameter descriptions,
		            // without values, before it can build the call text.
		            WriteParams(false);
		            sa = FICommand.CreateProcCall(Name, NeedDescribe, IsQuery);
		        }
		        // With the lock on, the SQL assignment triggers SQLChanged, which sends the
		        // generated call text straight to the command and skips AssembleSQL. The
		        // parameters just built therefore survive. The lock is cleared in finally.
		        FLockAssembleSQL = true;
		        try
		        {
		            SQL.Text = sa;
		        }
		        finally
		        {
		            FLockAssembleSQL = false;
		        }
		    }
		    finally
		    {
		        EndConnection();
		    }
		    // The query flag and procedure name are stored only after the connection has been
		    // released, and only when the whole build succeeded.
		    FStoredProcIsQuery = IsQuery;
		    SetStoredProcName(Name);
		}

		/// <summary>
		/// Stores the name and sets command property 45 from the helper's comparison of the name
		/// with an empty string; this is skipped when no command exists.
		/// </summary>
		protected internal void SetStoredProcName(string StoredProcName)
		{
		    FStoredProcName = StoredProcName;
		    if (FICommand != null)
		        FICommand.SetProp(45, (((Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(StoredProcName, "")) != (0))));
		}

		/// <summary>
		/// Returns null here; it is virtual, so a derived class can return its own result
		/// parameter.
		/// </summary>
		protected internal virtual TDAParam FindResultParam()
		{
		    TDAParam _result = null;
		    return _result;
		}
	}
}
