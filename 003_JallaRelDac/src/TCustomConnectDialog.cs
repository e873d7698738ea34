/*
 * Shows a login dialog for a database connection component and keeps the last username and server,
 * plus a numbered list of servers, in the registry between runs. Execute is the entry point. It
 * loads saved values into the bound connection, calls the global ShowConnectFormProc hook to
 * display the form, and writes the values back when the hook reports success. When it does not, it
 * restores the connection's username, password and server. Label texts either follow a chosen
 * TLabelSet or, once edited, count as custom. The remaining members pass component, persistence
 * and class-reference calls to the helper types.
 */
namespace JallaRel.Dac {

[Borland.Delphi.TUnitName("JallaRel.Dac.DBAccess")]
public partial class TCustomConnectDialog : System.ComponentModel.Component, Borland.Vcl.__n540d45434920155a96117943, Borland.Vcl.__n55dcf512b8b3d981086a5e3e {

	/// <summary>
	/// Bit tested against the component state. While it is set, label assignments come from
	/// streaming and leave LabelSet unchanged.
	/// </summary>
	private const int csLoadingState = 1;

	/// <summary>
	/// Pairs the registry object with the value-name stem for server entries, so SaveServerList
	/// receives both through one ref parameter.
	/// </summary>
	private struct TConnectRegistryInfo
	{
		public Borland.Vcl.TRegistry Registry;
		public string ServerLabel;
	}

	/// <summary>
	/// Each label setter below follows the same rule. Outside streaming, any assignment switches
	/// LabelSet to lsCustom, so LabelSet no longer reports a predefined set. While loading, the
	/// streamed LabelSet is kept. The text is stored in both cases.
	/// </summary>
	internal void SetCaption([System.Runtime.InteropServices.In] string Value)
	{
		if (((int)Borland.Vcl.TComponentHelper.get_ComponentState(this) & csLoadingState) == 0)
		{
			FLabelSet = TLabelSet.lsCustom;
		}
		FCaption = Value;
	}

	internal void SetUsernameLabel([System.Runtime.InteropServices.In] string Value)
	{
		if (((int)Borland.Vcl.TComponentHelper.get_ComponentState(this) & csLoadingState) == 0)
		{
			FLabelSet = TLabelSet.lsCustom;
		}
		FUsernameLabel = Value;
	}

	internal void SetPasswordLabel([System.Runtime.InteropServices.In] string Value)
	{
		if (((int)Borland.Vcl.TComponentHelper.get_ComponentState(this) & csLoadingState) == 0)
		{
			FLabelSet = TLabelSet.lsCustom;
		}
		FPasswordLabel = Value;
	}

	/// <summary>
	/// Changing this text also changes the registry value name used for the server by
	/// SaveInfoToRegistry and LoadInfoFromRegistry, since both read the ServerLabel property.
	/// </summary>
	internal void SetServerLabel([System.Runtime.InteropServices.In] string Value)
	{
		if (((int)Borland.Vcl.TComponentHelper.get_ComponentState(this) & csLoadingState) == 0)
		{
			FLabelSet = TLabelSet.lsCustom;
		}
		FServerLabel = Value;
	}

	internal void SetConnectButton([System.Runtime.InteropServices.In] string Value)
	{
		if (((int)Borland.Vcl.TComponentHelper.get_ComponentState(this) & csLoadingState) == 0)
		{
			FLabelSet = TLabelSet.lsCustom;
		}
		FConnectButton = Value;
	}

	internal void SetCancelButton([System.Runtime.InteropServices.In] string Value)
	{
		if (((int)Borland.Vcl.TComponentHelper.get_ComponentState(this) & csLoadingState) == 0)
		{
			FLabelSet = TLabelSet.lsCustom;
		}
		FCancelButton = Value;
	}

	/// <summary>
	/// Stores Value in FLabelSet. Unless Value is lsCustom, every label is reset to the English
	/// texts.
	/// </summary>
	protected internal virtual void SetLabelSet([System.Runtime.InteropServices.In] TLabelSet Value)
	{
		// Stored before the check, so choosing lsCustom keeps whatever texts are already there.
		FLabelSet = Value;
		if (Value == TLabelSet.lsCustom)
		{
			return;
		}
		// Any non-custom set overwrites all six texts. Assigning lsEnglish after custom edits
		// therefore discards those edits.
		FCaption = "Connect";
		FUsernameLabel = "Username";
		FPasswordLabel = "Password";
		FServerLabel = "Server";
		FConnectButton = "Connect";
		FCancelButton = "Cancel";
	}

	/// <summary>
	/// Runs the helper's handling first. It then clears the reference when the bound connection is
	/// being removed, so Connection does not keep pointing at a component that is going away. Other
	/// components, and insert operations, leave it unchanged.
	/// </summary>
	protected internal virtual void Notification(System.ComponentModel.Component AComponent, [System.Runtime.InteropServices.In] Borland.Vcl.TOperation Operation)
	{
		Borland.Vcl.TComponentHelper.Notification(this, AComponent, Operation);
		if ((Operation == Borland.Vcl.TOperation.opRemove)
				&& Equals(FConnection, AComponent))
		{
			FConnection = null;
		}
	}

	/// <summary>
	/// Interface entry points like this one forward to the virtual method, so subclass overrides
	/// also run when the framework calls through the interface.
	/// </summary>
	void Borland.Vcl.__n540d45434920155a96117943.Notification(System.ComponentModel.Component AComponent, [System.Runtime.InteropServices.In] Borland.Vcl.TOperation Operation)
	{
		Notification(AComponent, (Borland.Vcl.TOperation) Operation);
	}

	/// <summary>
	/// Returns the default value of the class-reference type. Subclasses can override it to supply
	/// a dialog class.
	/// </summary>
	[return: Borland.Delphi.TAliasType(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
	protected internal virtual global::Borland.Delphi.__na21253d601aa31a4612b438b DefDialogClass()
	{
		global::Borland.Delphi.__na21253d601aa31a4612b438b Result = default(global::Borland.Delphi.__na21253d601aa31a4612b438b);
		return Result;
	}

	/// <summary>
	/// Prefix for both registry key paths built in Execute. With the empty prefix, the
	/// per-application key is Connect, a backslash and the application title, and the server list
	/// key is just Connect.
	/// </summary>
	protected internal virtual string GetKeyPath()
	{
		string Result = "";
		return Result;
	}

	/// <summary>
	/// Name stem for the numbered server-list values that SaveServerList writes, such as "Server
	/// 1". Execute copies it into TConnectRegistryInfo.
	/// </summary>
	protected internal virtual string GetServerStoreName()
	{
		string Result = "Server";
		return Result;
	}

	/// <summary>
	/// Called by Execute with the per-application key already open. It writes the username, and
	/// writes the server under the name held by the ServerLabel property. No password is written
	/// here.
	/// </summary>
	protected internal virtual void SaveInfoToRegistry([System.Runtime.InteropServices.In] Borland.Vcl.TRegistry Registry)
	{
		Registry.WriteString("Username", Connection.Username);
		Registry.WriteString(ServerLabel, Connection.Server);
	}

	/// <summary>
	/// Copies only values present in the key, so a missing value leaves the connection's current
	/// one in place. It assigns the backing fields directly instead of going through property
	/// setters.
	/// </summary>
	protected internal virtual void LoadInfoFromRegistry([System.Runtime.InteropServices.In] Borland.Vcl.TRegistry Registry)
	{
		if (Registry.ValueExists("Username"))
		{
			Connection.FUsername = Registry.ReadString("Username");
		}
		if (Registry.ValueExists(ServerLabel))
		{
			Connection.FServer = Registry.ReadString(ServerLabel);
		}
	}

		/// <summary>
		/// Sets the defaults: three retries, saving of login info turned on, and English labels.
		/// The labels go through the LabelSet setter, so all six texts are filled.
		/// </summary>
		public
	TCustomConnectDialog(System.ComponentModel.Component Owner):
		base()
	{
		Borland.Vcl.TComponentHelper.Create(this, Owner);
		FRetries = 3;
		LabelSet = TLabelSet.lsEnglish;
		FStoreLogInfo = true;
	}

	/// <summary>
	/// Returns true only when the hook reports success. Example: application title MyApp, empty key
	/// path, and a stored Username of scott in the existing key Connect, backslash, MyApp, with a
	/// non-IDE title. scott is loaded. If the connection held a different username on entry,
	/// ignoring case, the password is cleared before the form appears.
	/// </summary>
	public virtual bool Execute()
	{
		TConnectRegistryInfo Info;
		bool Result = false;
		// A missing connection is reported through DatabaseError with the SConnectionNotDefined
		// resource text before any connection member is read.
		if (Connection == null)
		{
			Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SConnectionNotDefined"), null);
		}
		// Snapshot taken before any registry load, so the finally block can restore all three
		// values when the dialog does not succeed.
		string OldUsername = Connection.Username;
		string OldPassword = Connection.Password;
		string OldServer = Connection.Server;
		string keyName;
		bool keyExists;
		bool isIde;
		Info.ServerLabel = GetServerStoreName();
		keyName = GetKeyPath() + "Connect\\" + JallaRel.Dac.Units.MemData.ApplicationTitle();
		// Set to null up front so the finally block has a defined value to free even when
		// StoreLogInfo is off.
		Info.Registry = null;
		try
		{
			if (FStoreLogInfo)
			{
				Info.Registry = new Borland.Vcl.TRegistry();
				// Opened without creating it, so the registry is left untouched until the user
				// confirms the dialog.
				keyExists = Info.Registry.OpenKey(keyName, false);
				// Pos returns a 1-based index, so this is true only when the application title
				// starts with one of the two prefixes. Such titles mark the IDE host.
				isIde = Borland.Delphi.Units.System.Pos("Delphi", JallaRel.Dac.Units.MemData.ApplicationTitle()) == 1
					|| Borland.Delphi.Units.System.Pos("C++Builder", JallaRel.Dac.Units.MemData.ApplicationTitle()) == 1;
				if (keyExists)
				{
					// In the IDE host, stored values are loaded only when the connection has no
					// username yet, so values already set there are kept. Elsewhere, values from
					// an existing key are always loaded.
					if ((!isIde) || string.IsNullOrEmpty(Connection.Username))
					{
						LoadInfoFromRegistry(Info.Registry);
					}
				}
				// Clears the password unless SavePassword is on or the host is the IDE. It also
				// clears the password whenever the username now differs, ignoring case, from the
				// one the connection had on entry.
				if ((!SavePassword && !isIde) || JallaRel.Dac.Units.MemUtils.AnsiCompareText(Connection.Username, OldUsername) != 0)
				{
					Connection.FPassword = "";
				}
				if (keyExists)
				{
					Info.Registry.CloseKey();
				}
			}
			// The form itself comes from this global hook. With no hook assigned, Execute returns
			// false and the finally block restores the old values.
			if (JallaRel.Dac.Units.DBAccess.ShowConnectFormProc != null)
			{
				Result = JallaRel.Dac.Units.DBAccess.ShowConnectFormProc(this);
			}
			else
			{
				Result = false;
			}
			// Values are saved only after success. The per-application key is opened with creation
			// allowed, so the first successful run creates it.
			if (Result && FStoreLogInfo)
			{
				if (Info.Registry == null)
				{
					Info.Registry = new Borland.Vcl.TRegistry();
				}
				if (Info.Registry.OpenKey(keyName, true))
				{
					SaveInfoToRegistry(Info.Registry);
					Info.Registry.CloseKey();
				}
				// The server list goes into the key without the application title, and only if
				// that key can be opened without creating it.
				if (Info.Registry.OpenKey(GetKeyPath() + "Connect", false))
				{
					SaveServerList(ref Info, this);
					Info.Registry.CloseKey();
				}
			}
		}
		finally
		{
			// Runs on cancel, when no hook is assigned, and when an exception escapes. In each
			// case it puts the three connection values back as they were on entry.
			if (!Result)
			{
				Connection.FUsername = OldUsername;
				Connection.FPassword = OldPassword;
				Connection.FServer = OldServer;
			}
			Borland.Delphi.TObjectHelper.Free(Info.Registry);
		}
		return Result;
	}

	/// <summary>
	/// Meant to fill List with server names. The body here adds none, so SaveServerList writes only
	/// the current server unless a subclass overrides this method.
	/// </summary>
	public virtual void GetServerList(Borland.Vcl.TStrings List)
	{
	}

	/// <summary>
	/// Read-only here. Notification clears the underlying field when that component is removed.
	/// </summary>
	[System.ComponentModel.Browsable(false)]
	public TCustomDAConnection Connection
	{
		get { TCustomDAConnection Result = FConnection; return Result; }
	}

	[System.ComponentModel.Browsable(false)]
	public ushort Retries
	{
		get { ushort Result = FRetries; return Result; }
		set { FRetries = value; }
	}

	/// <summary>
	/// Read by Execute to decide whether the password survives the registry load.
	/// </summary>
	[System.ComponentModel.Browsable(false)]
	public bool SavePassword
	{
		get { bool Result = FSavePassword; return Result; }
		set { FSavePassword = value; }
	}

	/// <summary>
	/// When false, Execute neither reads nor writes the registry.
	/// </summary>
	[System.ComponentModel.Browsable(false)]
	public bool StoreLogInfo
	{
		get { bool Result = FStoreLogInfo; return Result; }
		set { FStoreLogInfo = value; }
	}

	[System.ComponentModel.Browsable(false)]
	public string DialogClass
	{
		get { string Result = FDialogClass; return Result; }
		set { FDialogClass = value; }
	}

	/// <summary>
	/// The label properties write through the Set methods, so an edit outside streaming turns
	/// LabelSet into lsCustom.
	/// </summary>
	[System.ComponentModel.Browsable(false)]
	public string Caption
	{
		get { string Result = FCaption; return Result; }
		set { SetCaption(value); }
	}

	[System.ComponentModel.Browsable(false)]
	public string UsernameLabel
	{
		get { string Result = FUsernameLabel; return Result; }
		set { SetUsernameLabel(value); }
	}

	[System.ComponentModel.Browsable(false)]
	public string PasswordLabel
	{
		get { string Result = FPasswordLabel; return Result; }
		set { SetPasswordLabel(value); }
	}

	[System.ComponentModel.Browsable(false)]
	public string ServerLabel
	{
		get { string Result = FServerLabel; return Result; }
		set { SetServerLabel(value); }
	}

	[System.ComponentModel.Browsable(false)]
	public string ConnectButton
	{
		get { string Result = FConnectButton; return Result; }
		set { SetConnectButton(value); }
	}

	[System.ComponentModel.Browsable(false)]
	public string CancelButton
	{
		get { string Result = FCancelButton; return Result; }
		set { SetCancelButton(value); }
	}

	/// <summary>
	/// Assigning a non-custom set here rewrites all six label texts.
	/// </summary>
	[System.ComponentModel.Browsable(false)]
	public TLabelSet LabelSet
	{
		get { TLabelSet Result = FLabelSet; return Result; }
		set { SetLabelSet(value); }
	}

	[return: Borland.Vcl.TComponentName()]
	protected internal string GetName()
	{
		return Borland.Vcl.TComponentHelper.GetName(this);
	}

	[System.Runtime.CompilerServices.SpecialName]
	[return: Borland.Vcl.TComponentName()]
	public string get_Name()
	{
		string Result = GetName();
		return Result;
	}

	protected internal virtual void SetName([System.Runtime.InteropServices.In] [Borland.Vcl.TComponentName()] string NewName)
	{
		Borland.Vcl.TComponentHelper.SetName(this, NewName);
	}

	/// <summary>
	/// Both this interface member and set_Name reach the virtual SetName, so an override applies to
	/// every rename path.
	/// </summary>
	void Borland.Vcl.__n540d45434920155a96117943.SetName(string NewName)
	{
		SetName(NewName);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void set_Name([System.Runtime.InteropServices.In] [Borland.Vcl.TComponentName()] string NewName)
	{
		SetName(NewName);
	}

	/// <summary>
	/// Whether Name is written when the component is streamed is decided by the helper.
	/// </summary>
	public bool stored_Name()
	{
		return Borland.Vcl.TComponentHelper.stored_Name(this);
	}

	[return: Borland.Vcl.Variant()]
	protected internal object GetTag()
	{
		return Borland.Vcl.TComponentHelper.GetTag(this);
	}

	/// <summary>
	/// The value is kept by the helper rather than in a field of this class.
	/// </summary>
	[Borland.Vcl.Variant()]
	[System.ComponentModel.Browsable(true)]
	public object Tag
	{
		[return: Borland.Vcl.Variant()]
		get { object Result = GetTag(); return Result; }
		[param: Borland.Vcl.Variant()]
		set { SetTag(value); }
	}

	protected internal void SetTag([Borland.Vcl.Variant()] object Value)
	{
		Borland.Vcl.TComponentHelper.SetTag(this, Value);
	}

	/// <summary>
	/// Unlike SetName, this has no virtual step, so an override of SetName does not take part.
	/// </summary>
	protected internal void ChangeName([System.Runtime.InteropServices.In] [Borland.Vcl.TComponentName()] string NewName)
	{
		Borland.Vcl.TComponentHelper.ChangeName(this, NewName);
	}

	protected internal virtual void DefineProperties([System.Runtime.InteropServices.In] Borland.Vcl.TFiler Filer)
	{
		Borland.Vcl.TComponentHelper.DefineProperties(this, Filer);
	}

	void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.DefineProperties(Borland.Vcl.TFiler Filer)
	{
		DefineProperties(Filer);
	}

	protected internal virtual void GetChildren([System.Runtime.InteropServices.In] global::Borland.Vcl.TGetChildProc Proc, System.ComponentModel.Component Root)
	{
		Borland.Vcl.TComponentHelper.GetChildren(this, Proc, Root);
	}

	void Borland.Vcl.__n540d45434920155a96117943.GetChildren(Borland.Vcl.TGetChildProc Proc, System.ComponentModel.Component Root)
	{
		GetChildren((global::Borland.Vcl.TGetChildProc) Proc, Root);
	}

	protected internal virtual System.ComponentModel.Component GetChildOwner()
	{
		return Borland.Vcl.TComponentHelper.GetChildOwner(this);
	}

	System.ComponentModel.Component Borland.Vcl.__n540d45434920155a96117943.GetChildOwner()
	{
		return GetChildOwner();
	}

	protected internal virtual System.ComponentModel.Component GetChildParent()
	{
		return Borland.Vcl.TComponentHelper.GetChildParent(this);
	}

	System.ComponentModel.Component Borland.Vcl.__n540d45434920155a96117943.GetChildParent()
	{
		return GetChildParent();
	}

	protected internal virtual System.MarshalByRefObject GetOwner()
	{
		return Borland.Vcl.TComponentHelper.GetOwner(this);
	}

	System.MarshalByRefObject Borland.Vcl.__n55dcf512b8b3d981086a5e3e.GetOwner()
	{
		return GetOwner();
	}

	protected internal Borland.Vcl.TComponentSite GetSiteObject()
	{
		return Borland.Vcl.TComponentHelper.GetSiteObject(this);
	}

	protected internal void HandleDisposed([System.Runtime.InteropServices.In] object Sender, [System.Runtime.InteropServices.In] System.EventArgs Args)
	{
		Borland.Vcl.TComponentHelper.HandleDisposed(this, Sender, Args);
	}

	protected internal virtual void Loaded()
	{
		Borland.Vcl.TComponentHelper.Loaded(this);
	}

	void Borland.Vcl.__n540d45434920155a96117943.Loaded()
	{
		Loaded();
	}

	protected internal virtual void PaletteCreated()
	{
		Borland.Vcl.TComponentHelper.PaletteCreated(this);
	}

	void Borland.Vcl.__n540d45434920155a96117943.PaletteCreated()
	{
		PaletteCreated();
	}

	protected internal virtual void ReadState([System.Runtime.InteropServices.In] Borland.Vcl.TReader Reader)
	{
		Borland.Vcl.TComponentHelper.ReadState(this, Reader);
	}

	void Borland.Vcl.__n540d45434920155a96117943.ReadState(Borland.Vcl.TReader Reader)
	{
		ReadState(Reader);
	}

	protected internal void SetAncestor(bool Value)
	{
		Borland.Vcl.TComponentHelper.SetAncestor(this, Value);
	}

	protected internal void SetDesigning(bool Value, [System.Runtime.InteropServices.DefaultParameterValue(true)] bool SetChildren)
	{
		Borland.Vcl.TComponentHelper.SetDesigning(this, Value, SetChildren);
	}

	protected internal void SetInline(bool Value)
	{
		Borland.Vcl.TComponentHelper.SetInline(this, Value);
	}

	protected internal void SetDesignInstance(bool Value)
	{
		Borland.Vcl.TComponentHelper.SetDesignInstance(this, Value);
	}

	protected internal virtual void SetChildOrder(System.ComponentModel.Component Child, int Order)
	{
		Borland.Vcl.TComponentHelper.SetChildOrder(this, Child, Order);
	}

	void Borland.Vcl.__n540d45434920155a96117943.SetChildOrder(System.ComponentModel.Component Child, int Order)
	{
		SetChildOrder(Child, Order);
	}

	protected internal virtual void Updating()
	{
		Borland.Vcl.TComponentHelper.Updating(this);
	}

	void Borland.Vcl.__n540d45434920155a96117943.Updating()
	{
		Updating();
	}

	protected internal virtual void Updated()
	{
		Borland.Vcl.TComponentHelper.Updated(this);
	}

	void Borland.Vcl.__n540d45434920155a96117943.Updated()
	{
		Updated();
	}

	protected internal virtual void ValidateRename(System.ComponentModel.Component AComponent, [System.Runtime.InteropServices.In] string CurName, [System.Runtime.InteropServices.In] string NewName)
	{
		Borland.Vcl.TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
	}

	void Borland.Vcl.__n540d45434920155a96117943.ValidateRename(System.ComponentModel.Component AComponent, string CurName, string NewName)
	{
		ValidateRename(AComponent, CurName, NewName);
	}

	protected internal virtual void ValidateContainer([System.Runtime.InteropServices.In] System.ComponentModel.Component AComponent)
	{
		Borland.Vcl.TComponentHelper.ValidateContainer(this, AComponent);
	}

	void Borland.Vcl.__n540d45434920155a96117943.ValidateContainer(System.ComponentModel.Component AComponent)
	{
		ValidateContainer((System.ComponentModel.Component) AComponent);
	}

	protected internal virtual void ValidateInsert([System.Runtime.InteropServices.In] System.ComponentModel.Component AComponent)
	{
		Borland.Vcl.TComponentHelper.ValidateInsert(this, AComponent);
	}

	void Borland.Vcl.__n540d45434920155a96117943.ValidateInsert(System.ComponentModel.Component AComponent)
	{
		ValidateInsert((System.ComponentModel.Component) AComponent);
	}

	protected internal virtual void WriteState([System.Runtime.InteropServices.In] Borland.Vcl.TWriter Writer)
	{
		Borland.Vcl.TComponentHelper.WriteState(this, Writer);
	}

	void Borland.Vcl.__n540d45434920155a96117943.WriteState(Borland.Vcl.TWriter Writer)
	{
		WriteState(Writer);
	}

	/// <summary>
	/// The public members from here on pass this instance to the helper types and add no logic of
	/// their own.
	/// </summary>
	public void DestroyComponents()
	{
		Borland.Vcl.TComponentHelper.DestroyComponents(this);
	}

	public void Destroying()
	{
		Borland.Vcl.TComponentHelper.Destroying(this);
	}

	public virtual bool ExecuteAction(Borland.Vcl.TBasicAction Action)
	{
		return Borland.Vcl.TComponentHelper.ExecuteAction(this, Action);
	}

	public System.ComponentModel.Component FindComponent([System.Runtime.InteropServices.In] string AName)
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

	public virtual string GetNamePath()
	{
		return Borland.Vcl.TComponentHelper.GetNamePath(this);
	}

	public virtual bool HasParent()
	{
		return Borland.Vcl.TComponentHelper.HasParent(this);
	}

	public void InsertComponent([System.Runtime.InteropServices.In] System.ComponentModel.Component AComponent)
	{
		Borland.Vcl.TComponentHelper.InsertComponent(this, AComponent);
	}

	public void RemoveComponent([System.Runtime.InteropServices.In] System.ComponentModel.Component AComponent)
	{
		Borland.Vcl.TComponentHelper.RemoveComponent(this, AComponent);
	}

	public virtual void SetParentComponent(System.ComponentModel.Component Value)
	{
		Borland.Vcl.TComponentHelper.SetParentComponent(this, Value);
	}

	public void SetSubComponent(bool IsSubComponent)
	{
		Borland.Vcl.TComponentHelper.SetSubComponent(this, IsSubComponent);
	}

	public virtual bool UpdateAction(Borland.Vcl.TBasicAction Action)
	{
		return Borland.Vcl.TComponentHelper.UpdateAction(this, Action);
	}

	public bool IsImplementorOf([System.Runtime.InteropServices.In] [Borland.Delphi.IInterface()] object I)
	{
		return Borland.Vcl.TComponentHelper.IsImplementorOf(this, I);
	}

	public bool ReferenceInterface([System.Runtime.InteropServices.In] [Borland.Delphi.IInterface()] object I, [System.Runtime.InteropServices.In] Borland.Vcl.TOperation Operation)
	{
		return Borland.Vcl.TComponentHelper.ReferenceInterface(this, I, Operation);
	}

	/// <summary>
	/// The static forms take the target component explicitly instead of acting on this instance.
	/// </summary>
	public static void ChangeComponentName(System.ComponentModel.Component Instance, [System.Runtime.InteropServices.In] string NewName)
	{
		Borland.Vcl.TComponentHelper.ChangeComponentName(Instance, NewName);
	}

	public static void SetComponentParent(System.ComponentModel.Component Instance, System.ComponentModel.Component Parent)
	{
		Borland.Vcl.TComponentHelper.SetComponentParent(Instance, Parent);
	}

	/// <summary>
	/// Copying between persistent objects is left entirely to the persistence helper in both
	/// directions.
	/// </summary>
	protected internal virtual void AssignTo(System.MarshalByRefObject Dest)
	{
		Borland.Vcl.TPersistentHelper.AssignTo(this, Dest);
	}

	void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.AssignTo(System.MarshalByRefObject Dest)
	{
		AssignTo(Dest);
	}

	public virtual void Assign(System.MarshalByRefObject Source)
	{
		Borland.Vcl.TPersistentHelper.Assign(this, Source);
	}

	public virtual Borland.Vcl.IDesignerNotify GetRootDesigner()
	{
		return Borland.Vcl.TPersistentHelper.GetRootDesigner(this);
	}

	/// <summary>
	/// Releases through the object helper, the same helper Execute uses to free its registry
	/// object.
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

	/// <summary>
	/// Class-level queries take a TCustomConnectDialogClass reference as Self and cast it to the
	/// base class-reference type the helper expects.
	/// </summary>
	[Borland.Delphi.TMethod(4u)]
	public static string ClassName(TCustomConnectDialog.TCustomConnectDialogClass Self)
	{
		return Borland.Delphi.TObjectHelper.ClassName((Borland.Delphi.__na21253d601aa31a4612b438b) Self);
	}

	[Borland.Delphi.TMethod(4u)]
	public static bool ClassNameIs(TCustomConnectDialog.TCustomConnectDialogClass Self, [System.Runtime.InteropServices.In] string Name)
	{
		return Borland.Delphi.TObjectHelper.ClassNameIs((Borland.Delphi.__na21253d601aa31a4612b438b) Self, Name);
	}

	[Borland.Delphi.TMethod(4u)]
	[return: Borland.Delphi.TAliasType(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
	public static global::Borland.Delphi.__na21253d601aa31a4612b438b ClassParent(TCustomConnectDialog.TCustomConnectDialogClass Self)
	{
		return Borland.Delphi.TObjectHelper.ClassParent((Borland.Delphi.__na21253d601aa31a4612b438b) Self);
	}

	[Borland.Delphi.TMethod(4u)]
	public static System.Type ClassInfo(TCustomConnectDialog.TCustomConnectDialogClass Self)
	{
		return Borland.Delphi.TObjectHelper.ClassInfo((Borland.Delphi.__na21253d601aa31a4612b438b) Self);
	}

	[Borland.Delphi.TMethod(4u)]
	public static bool InheritsFrom(TCustomConnectDialog.TCustomConnectDialogClass Self, global::Borland.Delphi.__na21253d601aa31a4612b438b AClass)
	{
		return Borland.Delphi.TObjectHelper.InheritsFrom((Borland.Delphi.__na21253d601aa31a4612b438b) Self, AClass);
	}

	[Borland.Delphi.TMethod(4u)]
	public static System.Reflection.MemberInfo MethodAddress(TCustomConnectDialog.TCustomConnectDialogClass Self, [System.Runtime.InteropServices.In] string AName)
	{
		return Borland.Delphi.TObjectHelper.MethodAddress((Borland.Delphi.__na21253d601aa31a4612b438b) Self, AName);
	}

	[Borland.Delphi.TMethod(4u)]
	public static string MethodName(TCustomConnectDialog.TCustomConnectDialogClass Self, System.Reflection.MemberInfo ACode)
	{
		return Borland.Delphi.TObjectHelper.MethodName((Borland.Delphi.__na21253d601aa31a4612b438b) Self, ACode);
	}

	public object FieldAddress([System.Runtime.InteropServices.In] string AName)
	{
		return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
	}

	public void Dispatch([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] ref object Message)
	{
		Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
	}

	/// <summary>
	/// Forces the type initializer of the DBAccess unit class to run before this class's members
	/// are used.
	/// </summary>
	static TCustomConnectDialog()
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.Dac.Units.DBAccess).TypeHandle);
	}

	/// <summary>
	/// Writes the current server as entry 1, then each listed server that differs from it, ignoring
	/// case, numbered upward from 2 with no gaps. Example: stem Server, current server B, list A,
	/// b, C gives Server 1 = B, Server 2 = A, Server 3 = C, with b skipped as a match.
	/// Higher-numbered values already in the key are not removed.
	/// </summary>
	private static void SaveServerList([System.Runtime.InteropServices.In] ref TConnectRegistryInfo Info, [System.Runtime.InteropServices.In] TCustomConnectDialog Self)
	{
		// Created here and freed in the finally block, even if GetServerList or a registry write
		// fails.
		Borland.Vcl.TStrings List = new Borland.Vcl.TStringList();
		try
		{
			Self.GetServerList(List);
			// The %s %d pattern joins stem and number with one space, giving "Server 1" for the
			// default stem.
			Info.Registry.WriteString(Borland.Vcl.Units.SysUtils.Format("%s %d", new object[] { Info.ServerLabel, (byte)1 }), Self.Connection.Server);
			int Index = 2;
			for (int i = 0; i < List.Count; i++)
			{
				if (JallaRel.Dac.Units.MemUtils.AnsiCompareText(List[i], Self.Connection.Server) != 0)
				{
					Info.Registry.WriteString(Borland.Vcl.Units.SysUtils.Format("%s %d", new object[] { Info.ServerLabel, Index }), List[i]);
					Index++;
				}
			}
		}
		finally
		{
			List.Free();
		}
	}

	/// <summary>
	/// Class-reference object for TCustomConnectDialog. It records the instance type handle and
	/// builds dialogs through Create. The shared Instance is created once in the static
	/// constructor.
	/// </summary>
	[System.CLSCompliant(false)]
	[System.Runtime.InteropServices.ComVisible(false)]
	public class TCustomConnectDialogClass : Borland.Delphi.__na21253d601aa31a4612b438b {
		public static TCustomConnectDialogClass Instance;

		public TCustomConnectDialogClass():
			base()
		{
			FInstanceTypeHandle = typeof(TCustomConnectDialog).TypeHandle;
		}

		static TCustomConnectDialogClass()
		{
			Instance = new global::JallaRel.Dac.TCustomConnectDialog.TCustomConnectDialogClass();
			// Runs the outer class's type initializer, and through it the DBAccess one, once this
			// reference class is in use.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomConnectDialog).TypeHandle);
		}

		/// <summary>
		/// Constructs a TCustomConnectDialog with the given owner and returns it typed as object.
		/// </summary>
		public virtual object Create(System.ComponentModel.Component Owner)
		{
			object Result = new global::JallaRel.Dac.TCustomConnectDialog((global::System.ComponentModel.Component) Owner);
			return Result;
		}

		/// <summary>
		/// Passes registration for this class reference to the component helper with the given
		/// class and program identifiers.
		/// </summary>
		protected internal virtual void UpdateRegistry(bool Register, [System.Runtime.InteropServices.In] string ClassID, [System.Runtime.InteropServices.In] string ProgID)
		{
			Borland.Vcl.TComponentHelper.UpdateRegistry(this, (bool) Register, (string) ClassID, (string) ProgID);
		}
	}
}

}
