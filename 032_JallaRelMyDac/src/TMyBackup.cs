/*
 * Backs up and restores server tables by building SQL from the component's properties and running
 * it on one query that the component owns. Backup and Restore each open the assigned connection
 * and build a working table list: every table when TableNames is empty, otherwise a copy of it.
 * They then branch on Mode. Text mode runs one SELECT ... INTO OUTFILE or LOAD DATA INFILE per
 * table, while native mode runs a single BACKUP TABLE or RESTORE TABLE for the whole list. Native
 * runs read the returned rows through SendEvents, and text restore reports each table through
 * OnTableMsg. EndConnection sits in a finally block, so the connection is released even after a
 * failure.
 */
namespace JallaRel.MyDac
{
	using System.Runtime.InteropServices;
	using JallaRel.MyDac.Units;
	using System;
	using System.Reflection;
	using JallaRel.Dac.Units;
	
	
	[Borland.Delphi.TUnitName("JallaRel.MyDac.MyBackup")]
	public partial class TMyBackup : System.ComponentModel.Component, System.IDisposable, Borland.Vcl.__n540d45434920155a96117943, Borland.Vcl.__n55dcf512b8b3d981086a5e3e
	{
		/// <summary>
		/// Holds the working table list for one Backup or Restore call. It is passed by ref to the
		/// static helpers, so they all share one list, and the caller frees it.
		/// </summary>
		private struct TTablesFrame
		{
			public Borland.Vcl.TStringList TablesList;
		}
		
		/// <summary>
		/// When the connection component is being removed, the property is set to null first. This
		/// stops later Backup or Restore calls from using a freed connection. The helper's own
		/// handling still runs afterwards.
		/// </summary>
		protected internal virtual void Notification(System.ComponentModel.Component Component, Borland.Vcl.TOperation Operation)
		{
			if (Component == this.FConnection && Operation == Borland.Vcl.TOperation.opRemove)
			{
				this.Connection = null;
			}
			Borland.Vcl.TComponentHelper.Notification((System.ComponentModel.Component) this, Component, Operation);
		}
		/// <summary>
		/// The explicit interface member forwards to the virtual method, so a subclass override is
		/// what interface callers reach. The other explicit members below follow the same pattern.
		/// </summary>
		void Borland.Vcl.__n540d45434920155a96117943.Notification(System.ComponentModel.Component Component, Borland.Vcl.TOperation Operation)
		{
			this.Notification(Component, Operation);
		}
		
		/// <summary>
		/// Moves the free-notification registration from the old connection to the new one, so
		/// Notification fires only for the current connection. Assigning the same value again does
		/// nothing.
		/// </summary>
		protected internal void SetConnection(TCustomMyConnection Value)
		{
			if (Value != this.FConnection)
			{
				if (this.FConnection != null)
				{
					this.RemoveFreeNotification((System.ComponentModel.Component) this.FConnection);
				}
				this.FConnection = Value;
				if (this.FConnection != null)
				{
					this.FreeNotification((System.ComponentModel.Component) this.FConnection);
				}
			}
		}
		
		/// <summary>
		/// Must run before any statement is executed. It raises DatabaseError when no connection is
		/// set. It then connects and points the internal query at the connection, so the query
		/// always runs on the current Connection.
		/// </summary>
		protected internal void BeginConnection()
		{
			if (this.FConnection == null)
			{
				Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SConnectionNotDefined"), null);
			}
			JallaRel.Dac.TDBAccessUtils.InternalConnect(JallaRel.Dac.TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, (JallaRel.Dac.TCustomDAConnection) this.FConnection);
			this.FQuery.Connection = this.Connection;
		}
		
		/// <summary>
		/// Pairs with BeginConnection. Backup and Restore call it in their outer finally blocks.
		/// </summary>
		protected internal void EndConnection()
		{
			JallaRel.Dac.TDBAccessUtils.InternalDisconnect(JallaRel.Dac.TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, (JallaRel.Dac.TCustomDAConnection) this.FConnection);
		}
		
		/// <summary>
		/// Debug has no field of its own and reads and writes the internal query's flag directly.
		/// </summary>
		protected internal bool GetDebug()
		{
			return this.FQuery.Debug;
		}
		
		protected internal void SetDebug(bool Value)
		{
			this.FQuery.Debug = Value;
		}
		
		/// <summary>
		/// TableNames is stored as a list in FTables and converted to and from a single string by
		/// the MyAccess helpers. An empty list later means every table on the connection.
		/// </summary>
		protected internal string GetTableNames()
		{
			return JallaRel.MyDac.Units.MyAccess.TableNamesFromList(this.FTables);
		}
		
		protected internal void SetTableNames(string Value)
		{
			JallaRel.MyDac.Units.MyAccess.TableNamesToList(Value, this.FTables);
		}
		
		/// <summary>
		/// Walks the internal query's current result from its present row to Eof. A row is skipped
		/// only when both helper comparisons return 0, that is, Msg_type against "status" and
		/// Msg_text against "OK". Every other row is formatted with the STableMsgEvent resource
		/// from its type, table and text. Rows are joined with CRLF, and if any row was added the
		/// whole text is raised as one DatabaseError after the loop. The rows are therefore all
		/// read before the error is raised. The fields Table, Msg_type and Msg_text must exist, or
		/// FieldByName fails.
		/// </summary>
		protected internal void SendEvents()
		{
			Borland.Vcl.TField tbl_field, msg_text_field, msg_type_field;
			var info_str = "";
			tbl_field = (Borland.Vcl.TStringField) this.FQuery.FieldByName("Table");
			msg_type_field = (Borland.Vcl.TStringField) this.FQuery.FieldByName("Msg_type");
			msg_text_field = (Borland.Vcl.TStringField) this.FQuery.FieldByName("Msg_text");
			{
				while (!(this.FQuery.Eof))
				{
					if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(msg_type_field.AsString, "status") != 0 || Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(msg_text_field.AsString, "OK") != 0)
					{
						// The CRLF separator is added only between entries, so the text has no
						// leading line break.
						if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(info_str, "") != 0)
						{
							info_str = info_str + "\r\n";
						}
						info_str = info_str + Borland.Vcl.Units.SysUtils.Format(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Units.MyConsts), "JallaRel.MyDac.MyConsts:STableMsgEvent"), new object[] { msg_type_field.AsString, tbl_field.AsString, msg_text_field.AsString });
					}
					this.FQuery.Next();
				}
			}
			if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(info_str, "") != 0)
			{
				Borland.Vcl.Units.Db.DatabaseError(info_str, null);
			}
		}
		
		/// <summary>
		/// FDesignCreate marks a component created at design time. It is cleared once streaming has
		/// finished loading the component.
		/// </summary>
		protected internal virtual void Loaded()
		{
			Borland.Vcl.TComponentHelper.Loaded((System.ComponentModel.Component) this);
			this.FDesignCreate = false;
		}
		void Borland.Vcl.__n540d45434920155a96117943.Loaded()
		{
			this.Loaded();
		}
		
		/// <summary>
		/// The internal query is created with no owner and freed in Dispose. FetchAll and ReadOnly
		/// make it fetch status results fully and never edit them.
		/// </summary>
		public TMyBackup(System.ComponentModel.Component Owner)
		{
			Borland.Vcl.TComponentHelper.Create((System.ComponentModel.Component) this, Owner);
			this.FQuery = new JallaRel.MyDac.TMyQuery(null);
			this.FQuery.FetchAll = true;
			this.FQuery.ReadOnly = true;
			// Each default is a two-character backslash escape written verbatim into the SQL
			// string literals, so the server parser reads it as tab, backslash or newline.
			this.FFieldsTerminatedBy = "\\t";
			this.FEnclosedBy = "";
			this.FEscapedBy = "\\\\";
			this.FLinesTerminatedBy = "\\n";
			this.FBackupPriority = TMyBackupPriority.bpDefault;
			this.FDuplicates = TMyRestoreDuplicates.bdError;
			this.FTables = new Borland.Vcl.TStringList();
			// Set here from csDesigning, so it is true only for a component created in the
			// designer, until Loaded clears it.
			this.FDesignCreate = (Borland.Vcl.TComponentHelper.get_ComponentState((System.ComponentModel.Component) this) & Borland.Vcl.TComponentState.csDesigning) != 0;
		}
		
		/// <summary>
		/// The Disposed_ flag makes repeated calls free the query and the table list only once.
		/// </summary>
		public virtual void Dispose()
		{
			if (!(Disposed_))
			{
				this.FQuery.Free();
				this.FTables.Free();
				base.Dispose();
				Disposed_ = true;
			}
		}
		
		/// <summary>
		/// An empty TableNames means every table returned by GetTablesList. Otherwise the list is
		/// copied, so the helpers never change FTables. The inner finally frees the copy and the
		/// outer one releases the connection, even when a statement fails.
		/// </summary>
		public void Backup()
		{
			this.BeginConnection();
			try
			{
				{
					TTablesFrame frame;
					frame.TablesList = new Borland.Vcl.TStringList();
					try
					{
						if (this.FTables.Count == 0)
						{
							// Runs after BeginConnection, so the table list is read through an
							// open connection.
							JallaRel.MyDac.Units.MyAccess.GetTablesList(this.Connection, frame.TablesList);
						}
						else
						{
							frame.TablesList.Assign(this.FTables);
						}
						if (this.Mode == TMyBackupMode.bmText)
						{
							BackupText(ref frame, this);
						}
						else
						{
							BackupNative(this, ref frame);
						}
					}
					finally
					{
						frame.TablesList.Free();
					}
				}
			}
			finally
			{
				this.EndConnection();
			}
		}
		
		/// <summary>
		/// Has the same structure as Backup. Only the text and native restore helpers differ.
		/// </summary>
		public void Restore()
		{
			this.BeginConnection();
			try
			{
				{
					TTablesFrame frame;
					frame.TablesList = new Borland.Vcl.TStringList();
					try
					{
						if (this.FTables.Count == 0)
						{
							JallaRel.MyDac.Units.MyAccess.GetTablesList(this.Connection, frame.TablesList);
						}
						else
						{
							frame.TablesList.Assign(this.FTables);
						}
						if (this.Mode == TMyBackupMode.bmText)
						{
							RestoreText(ref frame, this);
						}
						else
						{
							RestoreNative(ref frame, this);
						}
					}
					finally
					{
						frame.TablesList.Free();
					}
				}
			}
			finally
			{
				this.EndConnection();
			}
		}
		
		/// <summary>
		/// The setter goes through SetConnection, so free-notification registration follows the
		/// assigned connection.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public TCustomMyConnection Connection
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
		
		[System.ComponentModel.DefaultValue(((short) (0)))]
		[System.ComponentModel.Browsable(true)]
		public bool Debug
		{
			get
			{
				return this.GetDebug();
			}
			
			set
			{
				this.SetDebug(value);
			}
			
		}
		
		[System.ComponentModel.Browsable(true)]
		public string TableNames
		{
			get
			{
				return this.GetTableNames();
			}
			
			set
			{
				this.SetTableNames(value);
			}
			
		}
		
		[System.ComponentModel.DefaultValue(((short) (0)))]
		[System.ComponentModel.Browsable(true)]
		public TMyBackupMode Mode
		{
			get
			{
				return this.FMode;
			}
			
			set
			{
				this.FMode = value;
			}
			
		}
		
		/// <summary>
		/// Used as the SELECT column list for text backup (blank means "*") and as a parenthesised
		/// column list for text restore (blank adds nothing).
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public string Fields
		{
			get
			{
				return this.FFields;
			}
			
			set
			{
				this.FFields = value;
			}
			
		}
		
		/// <summary>
		/// Each text file is named Path plus a trailing backslash plus the table name. Native mode
		/// uses Path, with its trailing backslash, as the directory.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public string Path
		{
			get
			{
				return this.FPath;
			}
			
			set
			{
				this.FPath = value;
			}
			
		}
		
		/// <summary>
		/// Used only by text restore, where it becomes the LOW_PRIORITY or CONCURRENT keyword.
		/// </summary>
		[System.ComponentModel.DefaultValue(((short) (0)))]
		[System.ComponentModel.Browsable(true)]
		public TMyBackupPriority BackupPriority
		{
			get
			{
				return this.FBackupPriority;
			}
			
			set
			{
				this.FBackupPriority = value;
			}
			
		}
		
		/// <summary>
		/// Used only by text restore. When true, it adds LOCAL after LOAD DATA.
		/// </summary>
		[System.ComponentModel.DefaultValue(((short) (0)))]
		[System.ComponentModel.Browsable(true)]
		public bool Local
		{
			get
			{
				return this.FLocal;
			}
			
			set
			{
				this.FLocal = value;
			}
			
		}
		
		/// <summary>
		/// Used only by text restore. bdIgnore adds IGNORE, bdReplace adds REPLACE, and bdError
		/// adds nothing.
		/// </summary>
		[System.ComponentModel.DefaultValue(((short) (2)))]
		[System.ComponentModel.Browsable(true)]
		public TMyRestoreDuplicates Duplicates
		{
			get
			{
				return this.FDuplicates;
			}
			
			set
			{
				this.FDuplicates = value;
			}
			
		}
		
		/// <summary>
		/// Used only by text restore. A non-zero value adds an IGNORE n LINES clause, and zero adds
		/// nothing.
		/// </summary>
		[System.ComponentModel.DefaultValue(0)]
		[System.ComponentModel.Browsable(true)]
		public int IgnoreLines
		{
			get
			{
				return this.FIgnoreLines;
			}
			
			set
			{
				this.FIgnoreLines = value;
			}
			
		}
		
		[System.ComponentModel.Browsable(true)]
		public string FieldsTerminatedBy
		{
			get
			{
				return this.FFieldsTerminatedBy;
			}
			
			set
			{
				this.FFieldsTerminatedBy = value;
			}
			
		}
		
		[System.ComponentModel.Browsable(true)]
		public string EnclosedBy
		{
			get
			{
				return this.FEnclosedBy;
			}
			
			set
			{
				this.FEnclosedBy = value;
			}
			
		}
		
		[System.ComponentModel.Browsable(true)]
		public string EscapedBy
		{
			get
			{
				return this.FEscapedBy;
			}
			
			set
			{
				this.FEscapedBy = value;
			}
			
		}
		
		[System.ComponentModel.Browsable(true)]
		public string LinesTerminatedBy
		{
			get
			{
				return this.FLinesTerminatedBy;
			}
			
			set
			{
				this.FLinesTerminatedBy = value;
			}
			
		}
		
		/// <summary>
		/// The event has a single slot, and these accessors are synchronized on the instance.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public JallaRel.MyDac.TMyTableMsgEvent get_OnTableMsg()
		{
			return this.FOnTableMsg;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_OnTableMsg(JallaRel.MyDac.TMyTableMsgEvent Value)
		{
			this.FOnTableMsg = Value;
		}
		
		/// <summary>
		/// Adding a handler replaces any previous one, and removing clears the slot whichever
		/// handler is passed.
		/// </summary>
		public event JallaRel.MyDac.TMyTableMsgEvent OnTableMsg
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.set_OnTableMsg(value);
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.set_OnTableMsg(null);
			}
			
		}
		
		/// <summary>
		/// From here on, component naming, tagging, streaming, ownership and notification members
		/// pass this instance to TComponentHelper, which does the work.
		/// </summary>
		[return: Borland.Vcl.TComponentName()]
		protected internal string GetName()
		{
			return Borland.Vcl.TComponentHelper.GetName((System.ComponentModel.Component) this);
		}
		
		[return: Borland.Vcl.TComponentName()]
		[System.Runtime.CompilerServices.SpecialName]
		public string get_Name()
		{
			return this.GetName();
		}
		
		/// <summary>
		/// Virtual, so subclasses can change rename behaviour. The interface member and set_Name
		/// both route through it.
		/// </summary>
		protected internal virtual void SetName([System.Runtime.InteropServices.In] [Borland.Vcl.TComponentName()] string NewName)
		{
			Borland.Vcl.TComponentHelper.SetName((System.ComponentModel.Component) this, NewName);
		}
		void Borland.Vcl.__n540d45434920155a96117943.SetName(string NewName)
		{
			this.SetName(NewName);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public void set_Name([System.Runtime.InteropServices.In] [Borland.Vcl.TComponentName()] string NewName)
		{
			this.SetName(NewName);
		}
		
		public bool stored_Name()
		{
			return Borland.Vcl.TComponentHelper.stored_Name((System.ComponentModel.Component) this);
		}
		
		[return: Borland.Vcl.Variant()]
		protected internal object GetTag()
		{
			return Borland.Vcl.TComponentHelper.GetTag((System.ComponentModel.Component) this);
		}
		
		[System.ComponentModel.Browsable(true)]
		[Borland.Vcl.Variant()]
		public object Tag
		{
			[return: Borland.Vcl.Variant()]
			get
			{
				return this.GetTag();
			}
			
			[param: Borland.Vcl.Variant()]
			set
			{
				this.SetTag(value);
			}
			
		}
		
		protected internal void SetTag([Borland.Vcl.Variant()] object Value)
		{
			Borland.Vcl.TComponentHelper.SetTag((System.ComponentModel.Component) this, Value);
		}
		
		protected internal void ChangeName([System.Runtime.InteropServices.In] [Borland.Vcl.TComponentName()] string NewName)
		{
			Borland.Vcl.TComponentHelper.ChangeName((System.ComponentModel.Component) this, NewName);
		}
		
		protected internal virtual void DefineProperties(Borland.Vcl.TFiler Filer)
		{
			Borland.Vcl.TComponentHelper.DefineProperties((System.ComponentModel.Component) this, Filer);
		}
		void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.DefineProperties(Borland.Vcl.TFiler Filer)
		{
			this.DefineProperties(Filer);
		}
		
		protected internal virtual void GetChildren(Borland.Vcl.TGetChildProc Proc, System.ComponentModel.Component Root)
		{
			Borland.Vcl.TComponentHelper.GetChildren((System.ComponentModel.Component) this, Proc, Root);
		}
		void Borland.Vcl.__n540d45434920155a96117943.GetChildren(Borland.Vcl.TGetChildProc Proc, System.ComponentModel.Component Root)
		{
			this.GetChildren(Proc, Root);
		}
		
		protected internal virtual System.ComponentModel.Component GetChildOwner()
		{
			return Borland.Vcl.TComponentHelper.GetChildOwner((System.ComponentModel.Component) this);
		}
		System.ComponentModel.Component Borland.Vcl.__n540d45434920155a96117943.GetChildOwner()
		{
			return this.GetChildOwner();
		}
		
		protected internal virtual System.ComponentModel.Component GetChildParent()
		{
			return Borland.Vcl.TComponentHelper.GetChildParent((System.ComponentModel.Component) this);
		}
		System.ComponentModel.Component Borland.Vcl.__n540d45434920155a96117943.GetChildParent()
		{
			return this.GetChildParent();
		}
		
		protected internal virtual System.MarshalByRefObject GetOwner()
		{
			return Borland.Vcl.TComponentHelper.GetOwner((System.ComponentModel.Component) this);
		}
		System.MarshalByRefObject Borland.Vcl.__n55dcf512b8b3d981086a5e3e.GetOwner()
		{
			return this.GetOwner();
		}
		
		protected internal Borland.Vcl.TComponentSite GetSiteObject()
		{
			return Borland.Vcl.TComponentHelper.GetSiteObject((System.ComponentModel.Component) this);
		}
		
		protected internal void HandleDisposed(object Sender, System.EventArgs Args)
		{
			Borland.Vcl.TComponentHelper.HandleDisposed((System.ComponentModel.Component) this, Sender, Args);
		}
		
		protected internal virtual void PaletteCreated()
		{
			Borland.Vcl.TComponentHelper.PaletteCreated((System.ComponentModel.Component) this);
		}
		void Borland.Vcl.__n540d45434920155a96117943.PaletteCreated()
		{
			this.PaletteCreated();
		}
		
		/// <summary>
		/// ReadState and WriteState are the streaming hooks. The explicit interface versions
		/// forward to these virtual methods.
		/// </summary>
		protected internal virtual void ReadState(Borland.Vcl.TReader Reader)
		{
			Borland.Vcl.TComponentHelper.ReadState((System.ComponentModel.Component) this, Reader);
		}
		void Borland.Vcl.__n540d45434920155a96117943.ReadState(Borland.Vcl.TReader Reader)
		{
			this.ReadState(Reader);
		}
		
		protected internal void SetAncestor(bool Value)
		{
			Borland.Vcl.TComponentHelper.SetAncestor((System.ComponentModel.Component) this, Value);
		}
		
		protected internal void SetDesigning(bool Value, [System.Runtime.InteropServices.DefaultParameterValue(true)] [System.Runtime.InteropServices.Optional()] bool SetChildren)
		{
			Borland.Vcl.TComponentHelper.SetDesigning((System.ComponentModel.Component) this, Value, SetChildren);
		}
		
		protected internal void SetInline(bool Value)
		{
			Borland.Vcl.TComponentHelper.SetInline((System.ComponentModel.Component) this, Value);
		}
		
		protected internal void SetDesignInstance(bool Value)
		{
			Borland.Vcl.TComponentHelper.SetDesignInstance((System.ComponentModel.Component) this, Value);
		}
		
		protected internal virtual void SetChildOrder(System.ComponentModel.Component Child, int Order)
		{
			Borland.Vcl.TComponentHelper.SetChildOrder((System.ComponentModel.Component) this, Child, Order);
		}
		void Borland.Vcl.__n540d45434920155a96117943.SetChildOrder(System.ComponentModel.Component Child, int Order)
		{
			this.SetChildOrder(Child, Order);
		}
		
		protected internal virtual void Updating()
		{
			Borland.Vcl.TComponentHelper.Updating((System.ComponentModel.Component) this);
		}
		void Borland.Vcl.__n540d45434920155a96117943.Updating()
		{
			this.Updating();
		}
		
		protected internal virtual void Updated()
		{
			Borland.Vcl.TComponentHelper.Updated((System.ComponentModel.Component) this);
		}
		void Borland.Vcl.__n540d45434920155a96117943.Updated()
		{
			this.Updated();
		}
		
		protected internal virtual void ValidateRename(System.ComponentModel.Component AComponent, [System.Runtime.InteropServices.In] string CurName, [System.Runtime.InteropServices.In] string NewName)
		{
			Borland.Vcl.TComponentHelper.ValidateRename((System.ComponentModel.Component) this, AComponent, CurName, NewName);
		}
		void Borland.Vcl.__n540d45434920155a96117943.ValidateRename(System.ComponentModel.Component AComponent, string CurName, string NewName)
		{
			this.ValidateRename(AComponent, CurName, NewName);
		}
		
		protected internal virtual void ValidateContainer(System.ComponentModel.Component AComponent)
		{
			Borland.Vcl.TComponentHelper.ValidateContainer((System.ComponentModel.Component) this, AComponent);
		}
		void Borland.Vcl.__n540d45434920155a96117943.ValidateContainer(System.ComponentModel.Component AComponent)
		{
			this.ValidateContainer(AComponent);
		}
		
		protected internal virtual void ValidateInsert(System.ComponentModel.Component AComponent)
		{
			Borland.Vcl.TComponentHelper.ValidateInsert((System.ComponentModel.Component) this, AComponent);
		}
		void Borland.Vcl.__n540d45434920155a96117943.ValidateInsert(System.ComponentModel.Component AComponent)
		{
			this.ValidateInsert(AComponent);
		}
		
		protected internal virtual void WriteState(Borland.Vcl.TWriter Writer)
		{
			Borland.Vcl.TComponentHelper.WriteState((System.ComponentModel.Component) this, Writer);
		}
		void Borland.Vcl.__n540d45434920155a96117943.WriteState(Borland.Vcl.TWriter Writer)
		{
			this.WriteState(Writer);
		}
		
		public void DestroyComponents()
		{
			Borland.Vcl.TComponentHelper.DestroyComponents((System.ComponentModel.Component) this);
		}
		
		public void Destroying()
		{
			Borland.Vcl.TComponentHelper.Destroying((System.ComponentModel.Component) this);
		}
		
		public virtual bool ExecuteAction(Borland.Vcl.TBasicAction Action)
		{
			return Borland.Vcl.TComponentHelper.ExecuteAction((System.ComponentModel.Component) this, Action);
		}
		
		public System.ComponentModel.Component FindComponent([System.Runtime.InteropServices.In] string AName)
		{
			return Borland.Vcl.TComponentHelper.FindComponent((System.ComponentModel.Component) this, AName);
		}
		
		/// <summary>
		/// SetConnection uses this pair to track the connection's lifetime.
		/// </summary>
		public void FreeNotification(System.ComponentModel.Component AComponent)
		{
			Borland.Vcl.TComponentHelper.FreeNotification((System.ComponentModel.Component) this, AComponent);
		}
		
		public void RemoveFreeNotification(System.ComponentModel.Component AComponent)
		{
			Borland.Vcl.TComponentHelper.RemoveFreeNotification((System.ComponentModel.Component) this, AComponent);
		}
		
		public Borland.Vcl.TComponentEnumerator GetEnumerator()
		{
			return Borland.Vcl.TComponentHelper.GetEnumerator((System.ComponentModel.Component) this);
		}
		
		public virtual System.ComponentModel.Component GetParentComponent()
		{
			return Borland.Vcl.TComponentHelper.GetParentComponent((System.ComponentModel.Component) this);
		}
		
		public virtual string GetNamePath()
		{
			return Borland.Vcl.TComponentHelper.GetNamePath((System.ComponentModel.Component) this);
		}
		
		public virtual bool HasParent()
		{
			return Borland.Vcl.TComponentHelper.HasParent((System.ComponentModel.Component) this);
		}
		
		public void InsertComponent(System.ComponentModel.Component AComponent)
		{
			Borland.Vcl.TComponentHelper.InsertComponent((System.ComponentModel.Component) this, AComponent);
		}
		
		public void RemoveComponent(System.ComponentModel.Component AComponent)
		{
			Borland.Vcl.TComponentHelper.RemoveComponent((System.ComponentModel.Component) this, AComponent);
		}
		
		public virtual void SetParentComponent(System.ComponentModel.Component Value)
		{
			Borland.Vcl.TComponentHelper.SetParentComponent((System.ComponentModel.Component) this, Value);
		}
		
		public void SetSubComponent(bool IsSubComponent)
		{
			Borland.Vcl.TComponentHelper.SetSubComponent((System.ComponentModel.Component) this, IsSubComponent);
		}
		
		public virtual bool UpdateAction(Borland.Vcl.TBasicAction Action)
		{
			return Borland.Vcl.TComponentHelper.UpdateAction((System.ComponentModel.Component) this, Action);
		}
		
		public bool IsImplementorOf([System.Runtime.InteropServices.In] [Borland.Delphi.IInterface()] object I)
		{
			return Borland.Vcl.TComponentHelper.IsImplementorOf((System.ComponentModel.Component) this, I);
		}
		
		public bool ReferenceInterface([System.Runtime.InteropServices.In] [Borland.Delphi.IInterface()] object I, Borland.Vcl.TOperation Operation)
		{
			return Borland.Vcl.TComponentHelper.ReferenceInterface((System.ComponentModel.Component) this, I, Operation);
		}
		
		public static void ChangeComponentName(System.ComponentModel.Component Instance, [System.Runtime.InteropServices.In] string NewName)
		{
			Borland.Vcl.TComponentHelper.ChangeComponentName(Instance, NewName);
		}
		
		public static void SetComponentParent(System.ComponentModel.Component Instance, System.ComponentModel.Component Parent)
		{
			Borland.Vcl.TComponentHelper.SetComponentParent(Instance, Parent);
		}
		
		/// <summary>
		/// The Assign family forwards to TPersistentHelper, with this instance as source or target.
		/// </summary>
		protected internal virtual void AssignTo(System.MarshalByRefObject Dest)
		{
			Borland.Vcl.TPersistentHelper.AssignTo((System.MarshalByRefObject) this, Dest);
		}
		void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.AssignTo(System.MarshalByRefObject Dest)
		{
			this.AssignTo(Dest);
		}
		
		public virtual void Assign(System.MarshalByRefObject Source)
		{
			Borland.Vcl.TPersistentHelper.Assign((System.MarshalByRefObject) this, Source);
		}
		
		public virtual Borland.Vcl.IDesignerNotify GetRootDesigner()
		{
			return Borland.Vcl.TPersistentHelper.GetRootDesigner((System.MarshalByRefObject) this);
		}
		
		/// <summary>
		/// The TObject members that follow forward to TObjectHelper. The static class methods take
		/// the metaclass as Self.
		/// </summary>
		public void Free()
		{
			Borland.Delphi.TObjectHelper.Free(this);
		}
		
		[return: Borland.Delphi.TAliasType(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
		public Borland.Delphi.__na21253d601aa31a4612b438b ClassType()
		{
			return Borland.Delphi.TObjectHelper.ClassType(this);
		}
		
		[Borland.Delphi.TMethod(((uint) (4)))]
		public static string ClassName(TMyBackup.MetaTMyBackup Self)
		{
			return Borland.Delphi.TObjectHelper.ClassName((Borland.Delphi.__na21253d601aa31a4612b438b) Self);
		}
		
		[Borland.Delphi.TMethod(((uint) (4)))]
		public static bool ClassNameIs(TMyBackup.MetaTMyBackup Self, [System.Runtime.InteropServices.In] string Name)
		{
			return Borland.Delphi.TObjectHelper.ClassNameIs((Borland.Delphi.__na21253d601aa31a4612b438b) Self, Name);
		}
		
		[Borland.Delphi.TMethod(((uint) (4)))]
		[return: Borland.Delphi.TAliasType(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
		public static Borland.Delphi.__na21253d601aa31a4612b438b ClassParent(TMyBackup.MetaTMyBackup Self)
		{
			return Borland.Delphi.TObjectHelper.ClassParent((Borland.Delphi.__na21253d601aa31a4612b438b) Self);
		}
		
		[Borland.Delphi.TMethod(((uint) (4)))]
		public static System.Type ClassInfo(TMyBackup.MetaTMyBackup Self)
		{
			return Borland.Delphi.TObjectHelper.ClassInfo((Borland.Delphi.__na21253d601aa31a4612b438b) Self);
		}
		
		[Borland.Delphi.TMethod(((uint) (4)))]
		public static bool InheritsFrom(TMyBackup.MetaTMyBackup Self, Borland.Delphi.__na21253d601aa31a4612b438b AClass)
		{
			return Borland.Delphi.TObjectHelper.InheritsFrom((Borland.Delphi.__na21253d601aa31a4612b438b) Self, AClass);
		}
		
		[Borland.Delphi.TMethod(((uint) (4)))]
		public static System.Reflection.MemberInfo MethodAddress(TMyBackup.MetaTMyBackup Self, [System.Runtime.InteropServices.In] string AName)
		{
			return Borland.Delphi.TObjectHelper.MethodAddress((Borland.Delphi.__na21253d601aa31a4612b438b) Self, AName);
		}
		
		[Borland.Delphi.TMethod(((uint) (4)))]
		public static string MethodName(TMyBackup.MetaTMyBackup Self, System.Reflection.MemberInfo ACode)
		{
			return Borland.Delphi.TObjectHelper.MethodName((Borland.Delphi.__na21253d601aa31a4612b438b) Self, ACode);
		}
		
		public object FieldAddress([System.Runtime.InteropServices.In] string AName)
		{
			return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
		}
		
		public void Dispatch(ref object Message)
		{
			Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
		}
		
		/// <summary>
		/// Metaclass for TMyBackup. It records the instance type handle, and its virtual factory
		/// creates components with a given owner.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		#pragma warning disable 108, 114
		[System.CLSCompliant(false)]
		public partial class MetaTMyBackup : Borland.Delphi.__na21253d601aa31a4612b438b
		{
			public MetaTMyBackup() : 
					base()
			{
				this.FInstanceTypeHandle = typeof(TMyBackup).TypeHandle;
			}
		
			/// <summary>
			/// Creates the shared metaclass instance in mb and forces TMyBackup's static
			/// constructor, so the class and its unit are set up before the metaclass is used.
			/// </summary>
			static MetaTMyBackup()
			{
				TMyBackup.MetaTMyBackup.mb = new TMyBackup.MetaTMyBackup();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyBackup).TypeHandle);
			}
			
			/// <summary>
			/// Returns a new TMyBackup built by the public constructor, with the given owner.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner)
			{
				return new TMyBackup((System.ComponentModel.Component) Owner);
			}
			
			protected internal virtual void UpdateRegistry(bool Register, [System.Runtime.InteropServices.In] string ClassID, [System.Runtime.InteropServices.In] string ProgID)
			{
				Borland.Vcl.TComponentHelper.UpdateRegistry((Borland.Delphi.__na21253d601aa31a4612b438b) this, Register, ClassID, ProgID);
			}
		}
		
		#pragma warning restore 108, 114
		/// <summary>
		/// Forces the MyBackup unit's class constructor to run, so its static state is ready before
		/// any TMyBackup member runs.
		/// </summary>
		static TMyBackup()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MyBackup).TypeHandle);
		}
		
		/// <summary>
		/// Runs one SELECT ... INTO OUTFILE per table, in list order, and writes each table to a
		/// file named after it under Path. Each statement runs as soon as it is built, so a failure
		/// stops the loop and earlier tables keep their files.
		/// </summary>
		private static void BackupText([System.Runtime.InteropServices.In] ref TTablesFrame frame, [System.Runtime.InteropServices.In] TMyBackup Self)
		{
			string sql;
			int From = 0;
			int To = frame.TablesList.Count - 1;
			// To is raised to Count before the do-while, so the loop runs exactly Count times. For
			// three tables, From takes the values 0, 1 and 2. An empty list skips the loop.
			if (To >= From)
			{
				To++;
				do
				{
					string Tbl = JallaRel.MyDac.Units.MyClasses.BracketIfNeed(frame.TablesList.get_Strings(From), false);
					// For a Path of C:\dump and a table t, IncludeTrailingBackslash gives
					// C:\dump\t. That result is then passed through DuplicateBackSlash before
					// being placed in double quotes.
					string _FileName = JallaRel.MyDac.Units.MyBackup.DuplicateBackSlash(Borland.Vcl.Units.SysUtils.IncludeTrailingBackslash(Self.Path) + Tbl);
					// The statement is built as SELECT, then the column list, then INTO OUTFILE
					// and the file name, then FIELDS TERMINATED, OPTIONALLY ENCLOSED and ESCAPED
					// BY, then LINES TERMINATED BY, then FROM and the table. Lines are separated
					// by CRLF, and the delimiter values are inserted without further quoting.
					sql = string.Concat(new string[] { "SELECT ", get_SelectCols(Self), " INTO OUTFILE \"", _FileName, "\"\r\n", "FIELDS TERMINATED BY \"", Self.FFieldsTerminatedBy, "\" OPTIONALLY ENCLOSED BY \"", Self.FEnclosedBy, "\" ESCAPED BY \"", Self.FEscapedBy, "\"\r\n", "LINES TERMINATED BY \"", Self.FLinesTerminatedBy, "\"\r\n", "FROM ", JallaRel.MyDac.Units.MyClasses.BracketIfNeed(Tbl, false) });
					Self.FQuery.SQL.Text = sql;
					((TCustomMyDataSet)Self.FQuery).Execute();
					From++;
				}
				while (From != To);
			}
		}
		
		/// <summary>
		/// Returns "*" when Fields is empty or only whitespace after Trim. Otherwise it returns
		/// Fields unchanged.
		/// </summary>
		private static string get_SelectCols([System.Runtime.InteropServices.In] TMyBackup Self)
		{
			string result = "";
			if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Borland.Vcl.Units.SysUtils.Trim(Self.Fields), "") == 0)
			{
				result = "*";
			}
			else
			{
				result = Self.Fields;
			}
			return result;
		}
		
		/// <summary>
		/// Takes a READ lock on every table, flushes them, and runs one BACKUP TABLE into Path. It
		/// then reads the result rows through SendEvents. The finally block always runs UNLOCK
		/// TABLES once LOCK TABLES has succeeded, even when the backup or SendEvents raises.
		/// </summary>
		private static void BackupNative([System.Runtime.InteropServices.In] TMyBackup Self, [System.Runtime.InteropServices.In] ref TTablesFrame frame)
		{
			string _Tbls = "";
			int From = 0;
			int To = frame.TablesList.Count - 1;
			if (To >= From)
			{
				To++;
				do
				{
					// The first name has no leading comma. Each name is followed by " READ", so
					// two names that BracketIfNeed leaves as a and b produce "a READ, b READ". An
					// empty list leaves _Tbls empty.
					if (From == 0)
					{
						_Tbls = JallaRel.MyDac.Units.MyClasses.BracketIfNeed(frame.TablesList.get_Strings(From), false);
					}
					else
					{
						_Tbls = _Tbls + ", " + JallaRel.MyDac.Units.MyClasses.BracketIfNeed(frame.TablesList.get_Strings(From), false);
					}
					_Tbls = _Tbls + " READ";
					From++;
				}
				while (From != To);
			}
			Self.FQuery.SQL.Text = "LOCK TABLES " + _Tbls;
			((TCustomMyDataSet)Self.FQuery).Execute();
			try
			{
				// FLUSH and BACKUP reuse the list in TableNamesFromList form, without the READ
				// keywords.
				_Tbls = JallaRel.MyDac.Units.MyAccess.TableNamesFromList(frame.TablesList);
				Self.FQuery.SQL.Text = "FLUSH TABLES " + _Tbls;
				((TCustomMyDataSet)Self.FQuery).Execute();
				Self.FQuery.SQL.Text = "BACKUP TABLE " + _Tbls + " TO \"" + JallaRel.MyDac.Units.MyBackup.DuplicateBackSlash(Borland.Vcl.Units.SysUtils.IncludeTrailingBackslash(Self.Path)) + "\"";
				((TCustomMyDataSet)Self.FQuery).Execute();
				// Must run straight after BACKUP TABLE, while the query still holds that
				// statement's result rows.
				Self.SendEvents();
			}
			finally
			{
				Self.FQuery.SQL.Text = "UNLOCK TABLES";
				((TCustomMyDataSet)Self.FQuery).Execute();
			}
		}
		
		/// <summary>
		/// Runs one LOAD DATA INFILE per table, reading the file written by text backup under the
		/// same name, and fires OnTableMsg after each load. The table name passed to the handler is
		/// the one that has been through BracketIfNeed.
		/// </summary>
		private static void RestoreText([System.Runtime.InteropServices.In] ref TTablesFrame frame, [System.Runtime.InteropServices.In] TMyBackup Self)
		{
			string sql;
			int From = 0;
			int To = frame.TablesList.Count - 1;
			if (To >= From)
			{
				To++;
				do
				{
					string Tbl = JallaRel.MyDac.Units.MyClasses.BracketIfNeed(frame.TablesList.get_Strings(From), false);
					string _FileName = JallaRel.MyDac.Units.MyBackup.DuplicateBackSlash(Borland.Vcl.Units.SysUtils.IncludeTrailingBackslash(Self.Path) + Tbl);
					// With bpLowPriority, Local, bdReplace, IgnoreLines 1 and Fields "a,b", the
					// statement becomes: LOAD DATA LOW_PRIORITY LOCAL INFILE, then the file, then
					// REPLACE INTO TABLE and the table, then the FIELDS and LINES clauses, then
					// IGNORE 1 LINES, then (a,b). Each line ends with CRLF.
					sql = string.Concat(new string[] { "LOAD DATA ", get_Priority(Self), get_Local(Self), "INFILE \"", _FileName, "\"\r\n", get_Duplicates(Self), "INTO TABLE ", JallaRel.MyDac.Units.MyClasses.BracketIfNeed(Tbl, false), "\r\n", "FIELDS TERMINATED BY \"", Self.FFieldsTerminatedBy, "\" OPTIONALLY ENCLOSED BY \"", Self.FEnclosedBy, "\" ESCAPED BY \"", Self.FEscapedBy, "\"\r\n", "LINES TERMINATED BY \"", Self.FLinesTerminatedBy, "\"\r\n" });
					// The IGNORE clause must come after the LINES clause and before the column
					// list. That is why it is appended between those two parts.
					if (Self.FIgnoreLines != 0)
					{
						sql = string.Concat(sql, "IGNORE ", Borland.Vcl.Units.SysUtils.IntToStr(Self.FIgnoreLines), " LINES\r\n");
					}
					sql = sql + get_Cols(Self);
					Self.FQuery.SQL.Text = sql;
					((TCustomMyDataSet)Self.FQuery).Execute();
					// The handler receives the connection's GetExecuteInfo right after this
					// table's load, before the next table runs.
					if (Self.FOnTableMsg != null)
					{
						Self.FOnTableMsg(Self, Tbl, Self.FConnection.GetExecuteInfo());
					}
					From++;
				}
				while (From != To);
			}
		}
		
		/// <summary>
		/// Each keyword carries its own trailing space, so it joins cleanly with LOCAL or INFILE.
		/// bpDefault, or any value not listed, gives an empty string.
		/// </summary>
		private static string get_Priority([System.Runtime.InteropServices.In] TMyBackup Self)
		{
			string result = "";
			switch (Self.FBackupPriority)
			{
				case TMyBackupPriority.bpDefault:
				{
					result = "";
					break;
				}
				
				case TMyBackupPriority.bpLowPriority:
				{
					result = "LOW_PRIORITY ";
					break;
				}
				
				case TMyBackupPriority.bpConcurrent:
				{
					result = "CONCURRENT ";
					break;
				}
				
			}
			return result;
		}
		
		private static string get_Local([System.Runtime.InteropServices.In] TMyBackup Self)
		{
			string result = "";
			if (Self.FLocal)
			{
				result = "LOCAL ";
			}
			else
			{
				result = "";
			}
			return result;
		}
		
		/// <summary>
		/// bdError, or any value not listed, adds no keyword. The keyword keeps a trailing space so
		/// it joins with INTO TABLE.
		/// </summary>
		private static string get_Duplicates([System.Runtime.InteropServices.In] TMyBackup Self)
		{
			string result = "";
			switch (Self.FDuplicates)
			{
				case TMyRestoreDuplicates.bdIgnore:
				{
					result = "IGNORE ";
					break;
				}
				
				case TMyRestoreDuplicates.bdReplace:
				{
					result = "REPLACE ";
					break;
				}
				
				case TMyRestoreDuplicates.bdError:
				{
					result = "";
					break;
				}
				
			}
			return result;
		}
		
		/// <summary>
		/// Returns Fields wrapped in parentheses, to form the column list at the end of LOAD DATA.
		/// Returns an empty string when Fields is blank after Trim.
		/// </summary>
		private static string get_Cols([System.Runtime.InteropServices.In] TMyBackup Self)
		{
			string result = "";
			if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Borland.Vcl.Units.SysUtils.Trim(Self.Fields), "") == 0)
			{
				result = "";
			}
			else
			{
				result = "(" + Self.Fields + ")";
			}
			return result;
		}
		
		/// <summary>
		/// Restores every table with one RESTORE TABLE statement from Path. It then reads the
		/// result rows through SendEvents, which raises DatabaseError if any row is not a status OK
		/// row.
		/// </summary>
		private static void RestoreNative([System.Runtime.InteropServices.In] ref TTablesFrame frame, [System.Runtime.InteropServices.In] TMyBackup Self)
		{
			Self.FQuery.SQL.Text = "RESTORE TABLE " + JallaRel.MyDac.Units.MyAccess.TableNamesFromList(frame.TablesList) + " FROM \"" + JallaRel.MyDac.Units.MyBackup.DuplicateBackSlash(Borland.Vcl.Units.SysUtils.IncludeTrailingBackslash(Self.Path)) + "\"";
			((TCustomMyDataSet)Self.FQuery).Execute();
			Self.SendEvents();
		}
	}
}
