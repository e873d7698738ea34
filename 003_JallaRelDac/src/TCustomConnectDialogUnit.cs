/*
 * A connect dialog component holds the login texts of a database connection and shows a login form
 * through a global hook. It keeps the last user name and server, plus a most-recent-first server
 * history, in the registry. Execute first takes a snapshot of the connection's user name, password
 * and server. When StoreLogInfo is on, it loads stored values from an application-specific key,
 * then calls DBAccess.ShowConnectFormProc, and writes back the login and server list on success.
 * If the form fails or throws, the snapshot is restored. Server lists come from registry history
 * or from an enumerator whose class subclasses supply, and most remaining members forward
 * component and class-reference behaviour to TComponentHelper, TPersistentHelper and
 * TObjectHelper.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Borland.Delphi;
using JallaRel.Dac.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using DBAccess = JallaRel.Dac.Units.DBAccess;
using DAConsts = JallaRel.Dac.Units.DAConsts;
using MemUtils = JallaRel.Dac.Units.MemUtils;
using MemData = JallaRel.Dac.Units.MemData;
using Variants = Borland.Vcl.Units.Variants;
using Db = Borland.Vcl.Units.Db;
using DB = Borland.Vcl.Units.Db;
using SystemUnit = Borland.Delphi.Units.System;
using SysUtils = Borland.Vcl.Units.SysUtils;

namespace JallaRel.Dac
{
  [TUnitName("JallaRel.Dac.DBAccess")]
  public partial class TCustomConnectDialog : Component, IDisposable, IComponentMethods, IPersistentMethods
  {
		internal void SetCaption(string Value)
		{
			// When the lowest ComponentState flag is clear, an explicit assignment switches the
			// label set to lsCustom. In Delphi's TComponentState that first flag is csLoading, so
			// texts streamed in from a form file leave FLabelSet as streamed.
			if (((int)TComponentHelper.get_ComponentState(this) & 1) == 0)
				FLabelSet = TLabelSet.lsCustom;
			FCaption = Value;
		}

		internal void SetUsernameLabel(string Value)
		{
			// Same rule as SetCaption: a runtime or designer assignment marks the label set as
			// custom.
			if (((int)TComponentHelper.get_ComponentState(this) & 1) == 0)
				FLabelSet = TLabelSet.lsCustom;
			FUsernameLabel = Value;
		}

		internal void SetPasswordLabel(string Value)
		{
			if (((int)TComponentHelper.get_ComponentState(this) & 1) == 0)
				FLabelSet = TLabelSet.lsCustom;
			FPasswordLabel = Value;
		}

		internal void SetServerLabel(string Value)
		{
			if (((int)TComponentHelper.get_ComponentState(this) & 1) == 0)
				FLabelSet = TLabelSet.lsCustom;
			FServerLabel = Value;
		}

		internal void SetConnectButton(string Value)
		{
			if (((int)TComponentHelper.get_ComponentState(this) & 1) == 0)
				FLabelSet = TLabelSet.lsCustom;
			FConnectButton = Value;
		}

		internal void SetCancelButton(string Value)
		{
			if (((int)TComponentHelper.get_ComponentState(this) & 1) == 0)
				FLabelSet = TLabelSet.lsCustom;
			FCancelButton = Value;
		}

		/// <summary>
		/// Subclasses return their own enumerator class. This base version reports an assertion
		/// with its message and then falls back to the base TCRServerEnumerator class.
		/// </summary>
		protected internal virtual TCRServerEnumerator.MetaClass GetServerEnumeratorClass()
		{
			SystemUnit.Assert("Must be overrided", @"D:\Projects\Delphi\Dac\Source\DBAccess.pas", 12896);
			TCRServerEnumerator.MetaClass ResultAsClass1 = TCRServerEnumerator.MetaClass.Instance;
			return ResultAsClass1;
		}

		protected internal virtual void SetServerEnumerator(TCRServerEnumerator Value)
		{
			// Assigning the enumerator already held is a no-op. Any other value first frees the
			// current enumerator, so this object owns whatever it stores.
			if (!Object.Equals(FServerEnumerator, Value))
			{
				if (FServerEnumerator != null)
					FreeServerEnumerator();
				FServerEnumerator = Value;
			}
		}

		protected internal void CreateServerEnumerator()
		{
			// The instance comes from the class reference, and the `as` cast yields null if that
			// class does not produce a TCRServerEnumerator.
			SetServerEnumerator(GetServerEnumeratorClass().CreateInstance() as TCRServerEnumerator);
		}

		protected internal void FreeServerEnumerator()
		{
			FServerEnumerator.Free();
			// Clearing the field lets CheckServerEnumerator and SetServerEnumerator see that no
			// enumerator is held.
			FServerEnumerator = null;
		}

		protected internal void CheckServerEnumerator()
		{
			// IsInstanceOfType is false for null, so a missing enumerator is recreated just like
			// one of a foreign class. An instance of a subclass of the expected class is kept.
			if (!GetServerEnumeratorClass().InstanceType().IsInstanceOfType(FServerEnumerator))
			{
				FreeServerEnumerator();
				CreateServerEnumerator();
			}
		}

		/// <summary>
		/// Stores Value in FLabelSet. Unless Value is lsCustom, every label is reset to the English
		/// texts.
		/// </summary>
		protected internal virtual void SetLabelSet(TLabelSet Value)
		{
			FLabelSet = Value;
			// lsCustom keeps whatever texts are set now; any other label set overwrites all six
			// texts below.
			if (Value == TLabelSet.lsCustom)
				return;
			FCaption = "Connect";
			FUsernameLabel = "Username";
			FPasswordLabel = "Password";
			FServerLabel = "Server";
			FConnectButton = "Connect";
			FCancelButton = "Cancel";
		}

		protected internal virtual void Notification(Component AComponent, TOperation Operation)
		{
			TComponentHelper.Notification(this, AComponent, Operation);
			// Dropping the reference when the linked connection component is removed means
			// Connection returns null afterwards, and Execute raises its not-defined error instead
			// of touching a destroyed object.
			if (Operation == TOperation.opRemove && Object.Equals(FConnection, AComponent))
				FConnection = null;
		}

		void IComponentMethods.Notification(Component AComponent, TOperation Operation)
		{
			// Explicit interface members forward to the virtual methods, so overrides in
			// subclasses are reached through IComponentMethods and IPersistentMethods too.
			Notification(AComponent, Operation);
		}

		[return: TAliasType(typeof(TClass))]
		protected internal virtual TClass DefDialogClass()
		{
			// No default dialog class in this base version; subclasses may return one.
			TClass ResultAsClass1 = null;
			return ResultAsClass1;
		}

		protected internal virtual string GetKeyPath()
		{
			// The result is used as a prefix with no separator added, so an override must end with
			// its own backslash. With the empty default, the keys become "Connect" and "Connect\"
			// plus the application title.
			String ResultAsString1 = "";
			return ResultAsString1;
		}

		protected internal virtual string GetServerStoreName()
		{
			// This name serves two purposes: it is the value name for the last used server, and
			// the prefix of the numbered history values "Server 1", "Server 2", and so on.
			String ResultAsString1 = "Server";
			return ResultAsString1;
		}

		protected internal string GetApplicationKeyPath()
		{
			// Login details are stored per application. With the default key path and an
			// application titled App, the key is Connect\App.
			String ResultAsString1 = GetKeyPath() + "Connect\\" + MemData.ApplicationTitle();
			return ResultAsString1;
		}

		protected internal virtual string GetServerListKeyPath()
		{
			String ResultAsString1 = GetKeyPath() + "Connect";
			return ResultAsString1;
		}

		protected internal virtual void SaveServerListToRegistry()
		{
			// An empty server name leaves the history untouched.
			if (SystemUnit.WStrCmp(Connection.Server, "") != 0)
			{
				TStrings sl = null;
				int I = 0;
				int N = 0;
				TRegistry Registry = new TRegistry();
				try
				{
					if (Registry.OpenKey(GetServerListKeyPath(), true))
					{
						sl = new TStringList();
						try
						{
							// The existing history is read before anything is written, because the
							// numbered values are overwritten in place below.
							LoadServerListFromRegistry(sl);
							int UniqueIndex = 0;
							String Pattern = GetServerStoreName();
							// The current server always becomes entry 1.
							Registry.WriteString(SysUtils.Format("%s %d", new object[]{(Object)(Pattern), (Object)((byte)1) }), Connection.Server);
							UniqueIndex = 2;
							{
								int __stop = (int)(sl.Count) - 1;
								I = 0;
								if (I <= __stop)
								{
									__stop++;
									do
									{
										// Stored entries equal to the current server, compared
										// case-insensitively, are skipped, so it appears only
										// once. For example, stored A, B, C with current server b
										// gives Server 1 = b, Server 2 = A, Server 3 = C. With
										// current server D instead, the list grows to D, A, B, C.
										if (MemUtils.AnsiCompareText(sl.get_Strings(I), Connection.Server) != 0)
										{
											Registry.WriteString(SysUtils.Format("%s %d", new object[]{(Object)(Pattern), (Object)(UniqueIndex) }), sl.get_Strings(I));
											UniqueIndex++;
										}
										I++;
									} while (I != __stop);
								}
							}
							Registry.CloseKey();
						}
						finally
						{
							sl.Free();
						}
					}
				}
				finally
				{
					 Registry.Free();
				}
			}
		}

		protected internal virtual void LoadServerListFromRegistry(TStrings List)
		{
			TRegistry Registry = new TRegistry();
			try
			{
				// If the key does not exist, List is returned unchanged rather than cleared.
				if (Registry.OpenKey(GetServerListKeyPath(), false))
				{
					List.Clear();
					int I = 0;
					String Pattern = GetServerStoreName();
					// Numbers are read from 1 upward until the first missing one, so a gap in the
					// numbering ends the list there.
					for (I = 1; Registry.ValueExists(SysUtils.Format("%s %d", new object[]{(Object)(Pattern), (Object)(I) })); I++)
						List.Add(Registry.ReadString(SysUtils.Format("%s %d", new object[]{(Object)(Pattern), (Object)(I) })));
					Registry.CloseKey();
				}
			}
			finally
			{
				 Registry.Free();
			}
		}

		protected internal virtual void SaveInfoToRegistry(TRegistry Registry)
		{
			// Only the user name and the server are written here; this base version writes no
			// password value.
			Registry.WriteString("Username", Connection.Username);
			Registry.WriteString(GetServerStoreName(), Connection.Server);
		}

		protected internal virtual void LoadInfoFromRegistry(TRegistry Registry)
		{
			String Pattern = GetServerStoreName();
			if (Registry.ValueExists("Username"))
				Connection.FUsername = Registry.ReadString("Username");
			if (Registry.ValueExists(Pattern))
				Connection.FServer = Registry.ReadString(Pattern);
		}

		/// <summary>
		/// Chooses the source used by GetServerList: registry history only, or the server
		/// enumerator with the registry as a fallback.
		/// </summary>
		protected internal bool UseServerHistory
		{
			get
			{
				bool ResultAsBoolean1 = FUseServerHistory;
				return ResultAsBoolean1;
			}
			set
			{
				FUseServerHistory = value;
			}
		}

    public TCustomConnectDialog(Component Owner)
    {
      TComponentHelper.Create(this, Owner);
			// Defaults: 3 retries, English label texts, login storage and server history on.
			// SavePassword keeps the bool default of false.
			FRetries = 3;
			// Assigning through the LabelSet property rather than the field runs SetLabelSet,
			// which fills in all six English texts.
			LabelSet = TLabelSet.lsEnglish;
			FStoreLogInfo = true;
			FUseServerHistory = true;
    }

		public virtual void Dispose()
		{
			// The Disposed_ guard makes a second Dispose call do nothing. The enumerator is freed
			// before the base component is disposed.
			if (!Disposed_)
			{
				FreeServerEnumerator();
				base.Dispose();
				Disposed_ = true;
			}
		}

		public virtual bool Execute()
		{
			TRegistry Registry = null;
			bool Result = false;
			if (Connection == null)
				Db.DatabaseError(SystemUnit.LoadResString(typeof(DAConsts), "JallaRel.Dac.DAConsts:SConnectionNotDefined"), null);
			bool RegKeyExists = false;
			bool HaveAdoNet = false;
			String OldUsername = Connection.Username;
			String OldPassword = Connection.Password;
			String OldServer = Connection.Server;
			// The snapshot taken here is what the finally block restores when the dialog does not
			// succeed.
			String Key = GetApplicationKeyPath();
			Registry = null;
			try
			{
				if (FStoreLogInfo)
				{
					Registry = new TRegistry();
					RegKeyExists = Registry.OpenKey(Key, false);
					// The host check is true only when the application title starts with "Delphi"
					// or "C++Builder".
					HaveAdoNet = SystemUnit.Pos("Delphi", MemData.ApplicationTitle()) == 1 || SystemUnit.Pos("C++Builder", MemData.ApplicationTitle()) == 1;
					// Stored values are loaded only if the key exists. For such a host, they are
					// loaded only while the connection has no user name, so values already set are
					// kept.
					if (RegKeyExists)
						if (!HaveAdoNet || SystemUnit.WStrCmp(Connection.Username, "") == 0)
							LoadInfoFromRegistry(Registry);
					// Since && binds tighter than ||, the password is cleared in two cases. One is
					// when SavePassword is off and the host check failed. The other is when
					// loading changed the user name, compared case-insensitively. For example, a
					// normal application with SavePassword off always starts with an empty
					// password.
					if (!SavePassword && !HaveAdoNet || MemUtils.AnsiCompareText(Connection.Username, OldUsername) != 0)
						Connection.FPassword = "";
					if (RegKeyExists)
						Registry.CloseKey();
				}
				// With no form procedure registered, Result stays false and the credentials are
				// restored in the finally block.
				if (DBAccess.ShowConnectFormProc != null)
					Result = DBAccess.ShowConnectFormProc(this);
				else
					Result = false;
				if (Result && FStoreLogInfo)
				{
					// Registry is still null here when StoreLogInfo was off during loading. Since
					// this branch requires StoreLogInfo, that case only arises if the flag changed
					// while the form was shown.
					if (Registry == null)
						Registry = new TRegistry();
					// The key is opened with creation allowed, so the first successful login
					// creates it.
					if (Registry.OpenKey(Key, true))
					{
						SaveInfoToRegistry(Registry);
						Registry.CloseKey();
					}
					SaveServerListToRegistry();
				}
			}
			finally
			{
				// Cancellation, a missing form procedure or an exception all leave Result false,
				// so any values loaded from the registry or typed in the form are rolled back.
				if (!Result)
				{
					Connection.FUsername = OldUsername;
					Connection.FPassword = OldPassword;
					Connection.FServer = OldServer;
				}
				// Registry stays null when StoreLogInfo is off and the dialog is cancelled; Free
				// accepts that, as Delphi's does.
				Registry?.Free();
			}
			return Result;
		}

		public virtual void GetServerList(TStrings List)
		{
			if (FUseServerHistory)
			{
				// In history mode the enumerator is never created.
				LoadServerListFromRegistry(List);
			}
			else
			{
				CheckServerEnumerator();
				SetServerEnumerator(FServerEnumerator);
				FServerEnumerator.GetServerList(List);
				// An empty enumerator result falls back to the stored history, and that load also
				// clears List first when the key exists.
				if (List.Count == 0)
					LoadServerListFromRegistry(List);
			}
		}

    [Browsable(false)]
    public TCustomDAConnection Connection
    {
      get
      {
        // Null until a connection is linked; Notification resets it when that component is
        // removed.
        TCustomDAConnection ResultAsTCustomDAConnectionClass1 = FConnection;
        return ResultAsTCustomDAConnectionClass1;
      }
    }

		[Browsable(false)]
		public ushort Retries
		{
			get
			{
				ushort ResultAsUInt16_1 = (ushort)FRetries;
				return ResultAsUInt16_1;
			}
			set
			{
				FRetries = value;
			}
		}

		[Browsable(false)]
		public bool SavePassword
		{
			get
			{
				// Read by Execute only to decide whether a loaded password is cleared before the
				// form is shown.
				bool ResultAsBoolean1 = FSavePassword;
				return ResultAsBoolean1;
			}
			set
			{
				FSavePassword = value;
			}
		}

		[Browsable(false)]
		public bool StoreLogInfo
		{
			get
			{
				// When off, Execute neither reads nor writes the registry, and the server history
				// is not updated.
				bool ResultAsBoolean1 = FStoreLogInfo;
				return ResultAsBoolean1;
			}
			set
			{
				FStoreLogInfo = value;
			}
		}

		[Browsable(false)]
		public string DialogClass
		{
			get
			{
				String ResultAsString1 = FDialogClass;
				return ResultAsString1;
			}
			set
			{
				FDialogClass = value;
			}
		}

		[Browsable(false)]
		public string Caption
		{
			get
			{
				String ResultAsString1 = FCaption;
				return ResultAsString1;
			}
			set
			{
				SetCaption(value);
			}
		}

		[Browsable(false)]
		public string UsernameLabel
		{
			get
			{
				String ResultAsString1 = FUsernameLabel;
				return ResultAsString1;
			}
			set
			{
				SetUsernameLabel(value);
			}
		}

		[Browsable(false)]
		public string PasswordLabel
		{
			get
			{
				String ResultAsString1 = FPasswordLabel;
				return ResultAsString1;
			}
			set
			{
				SetPasswordLabel(value);
			}
		}

		[Browsable(false)]
		public string ServerLabel
		{
			get
			{
				String ResultAsString1 = FServerLabel;
				return ResultAsString1;
			}
			set
			{
				SetServerLabel(value);
			}
		}

		[Browsable(false)]
		public string ConnectButton
		{
			get
			{
				String ResultAsString1 = FConnectButton;
				return ResultAsString1;
			}
			set
			{
				SetConnectButton(value);
			}
		}

		[Browsable(false)]
		public string CancelButton
		{
			get
			{
				String ResultAsString1 = FCancelButton;
				return ResultAsString1;
			}
			set
			{
				SetCancelButton(value);
			}
		}

		[Browsable(false)]
		public TLabelSet LabelSet
		{
			get
			{
				TLabelSet ResultAsTLabelSetEnum1 = FLabelSet;
				return ResultAsTLabelSetEnum1;
			}
			set
			{
				// Goes through SetLabelSet, so any value other than lsCustom replaces all six
				// texts at once.
				SetLabelSet(value);
			}
		}

		[return: TComponentName]
		protected internal string GetName()
		{
			// This member and the ones below forward to the shared TComponentHelper,
			// TPersistentHelper and TObjectHelper implementations with this instance as the
			// subject.
			return TComponentHelper.GetName(this);
		}

		[System.Runtime.CompilerServices.SpecialName] [return: TComponentName]
		public string get_Name()
		{
			String ResultAsString1 = GetName();
			return ResultAsString1;
		}

		protected internal virtual void SetName([System.Runtime.InteropServices.In][TComponentName] string NewName)
		{
			TComponentHelper.SetName(this, NewName);
		}

		void IComponentMethods.SetName(string NewName)
		{
			SetName(NewName);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void set_Name([System.Runtime.InteropServices.In][TComponentName] string NewName)
		{
			SetName(NewName);
		}
		
		public bool stored_Name()
		{
			return TComponentHelper.stored_Name(this);
		}

		[return: Variant]
		protected internal object GetTag()
		{
			// The tag is kept as a Variant-typed object by the component helper, not in a field of
			// this class.
			return TComponentHelper.GetTag(this);
		}

		[Browsable(true)]
		[Variant]
		public object Tag
		{
			[return: Variant]
			get
			{
				object ResultAsVariant1 = GetTag();
				return ResultAsVariant1;
			}
			[param: Variant]
			set
			{
				SetTag(value);
			}
		}

		protected internal void SetTag([Variant] object Value)
		{
			TComponentHelper.SetTag(this, Value);
		}

		protected internal void ChangeName([System.Runtime.InteropServices.In][TComponentName] string NewName)
		{
			TComponentHelper.ChangeName(this, NewName);
		}

		protected internal virtual void DefineProperties(TFiler Filer)
		{
			TComponentHelper.DefineProperties(this, Filer);
		}

		void IPersistentMethods.DefineProperties(TFiler Filer)
		{
			DefineProperties(Filer);
		}

		protected internal virtual void GetChildren(TGetChildProc Proc, Component Root)
		{
			TComponentHelper.GetChildren(this, Proc, Root);
		}

		void IComponentMethods.GetChildren(TGetChildProc Proc, Component Root)
		{
			GetChildren(Proc, Root);
		}

		protected internal virtual Component GetChildOwner()
		{
			return TComponentHelper.GetChildOwner(this);
		}

		Component IComponentMethods.GetChildOwner()
		{
			return GetChildOwner();
		}

		protected internal virtual Component GetChildParent()
		{
			return TComponentHelper.GetChildParent(this);
		}

		Component IComponentMethods.GetChildParent()
		{
			return GetChildParent();
		}

		protected internal virtual MarshalByRefObject GetOwner()
		{
			return TComponentHelper.GetOwner(this);
		}

		MarshalByRefObject IPersistentMethods.GetOwner()
		{
			return GetOwner();
		}

		protected internal TComponentSite GetSiteObject()
		{
			return TComponentHelper.GetSiteObject(this);
		}

		protected internal void HandleDisposed(Object Sender, EventArgs Args)
		{
			TComponentHelper.HandleDisposed(this, Sender, Args);
		}

		protected internal virtual void Loaded()
		{
			TComponentHelper.Loaded(this);
		}

		void IComponentMethods.Loaded()
		{
			Loaded();
		}

		protected internal virtual void PaletteCreated()
		{
			TComponentHelper.PaletteCreated(this);
		}

		void IComponentMethods.PaletteCreated()
		{
			PaletteCreated();
		}

		protected internal virtual void ReadState(TReader Reader)
		{
			TComponentHelper.ReadState(this, Reader);
		}

		void IComponentMethods.ReadState(TReader Reader)
		{
			ReadState(Reader);
		}

		protected internal void SetAncestor(bool Value)
		{
			TComponentHelper.SetAncestor(this, Value);
		}

		protected internal void SetDesigning(bool Value, [System.Runtime.InteropServices.DefaultParameterValue(true)] bool SetChildren)
		{
			TComponentHelper.SetDesigning(this, Value, SetChildren);
		}

		protected internal void SetInline(bool Value)
		{
			TComponentHelper.SetInline(this, Value);
		}

		protected internal void SetDesignInstance(bool Value)
		{
			TComponentHelper.SetDesignInstance(this, Value);
		}

		protected internal virtual void SetChildOrder(Component Child, int Order)
		{
			TComponentHelper.SetChildOrder(this, Child, Order);
		}

		void IComponentMethods.SetChildOrder(Component Child, int Order)
		{
			SetChildOrder(Child, Order);
		}

		protected internal virtual void Updating()
		{
			TComponentHelper.Updating(this);
		}

		void IComponentMethods.Updating()
		{
			Updating();
		}

		protected internal virtual void Updated()
		{
			TComponentHelper.Updated(this);
		}

		void IComponentMethods.Updated()
		{
			Updated();
		}

		protected internal virtual void ValidateRename(Component AComponent, [System.Runtime.InteropServices.In] string CurName, [System.Runtime.InteropServices.In] string NewName)
		{
			TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
		}

		void IComponentMethods.ValidateRename(Component AComponent, string CurName, string NewName)
		{
			ValidateRename(AComponent, CurName, NewName);
		}

		protected internal virtual void ValidateContainer(Component AComponent)
		{
			TComponentHelper.ValidateContainer(this, AComponent);
		}

		void IComponentMethods.ValidateContainer(Component AComponent)
		{
			ValidateContainer(AComponent);
		}

		protected internal virtual void ValidateInsert(Component AComponent)
		{
			TComponentHelper.ValidateInsert(this, AComponent);
		}

		void IComponentMethods.ValidateInsert(Component AComponent)
		{
			ValidateInsert(AComponent);
		}

		protected internal virtual void WriteState(TWriter Writer)
		{
			TComponentHelper.WriteState(this, Writer);
		}

		void IComponentMethods.WriteState(TWriter Writer)
		{
			WriteState(Writer);
		}

		public void DestroyComponents()
		{
			TComponentHelper.DestroyComponents(this);
		}

		public void Destroying()
		{
			TComponentHelper.Destroying(this);
		}

		public virtual bool ExecuteAction(TBasicAction Action)
		{
			return TComponentHelper.ExecuteAction(this, Action);
		}

		public Component FindComponent([System.Runtime.InteropServices.In] string AName)
		{
			return TComponentHelper.FindComponent(this, AName);
		}

		public void FreeNotification(Component AComponent)
		{
			TComponentHelper.FreeNotification(this, AComponent);
		}

		public void RemoveFreeNotification(Component AComponent)
		{
			TComponentHelper.RemoveFreeNotification(this, AComponent);
		}

		public TComponentEnumerator GetEnumerator()
		{
			return TComponentHelper.GetEnumerator(this);
		}

		public virtual Component GetParentComponent()
		{
			return TComponentHelper.GetParentComponent(this);
		}

		public virtual string GetNamePath()
		{
			return TComponentHelper.GetNamePath(this);
		}

		public virtual bool HasParent()
		{
			return TComponentHelper.HasParent(this);
		}

		public void InsertComponent(Component AComponent)
		{
			TComponentHelper.InsertComponent(this, AComponent);
		}

		public void RemoveComponent(Component AComponent)
		{
			TComponentHelper.RemoveComponent(this, AComponent);
		}

		public virtual void SetParentComponent(Component Value)
		{
			TComponentHelper.SetParentComponent(this, Value);
		}

		public void SetSubComponent(bool IsSubComponent)
		{
			TComponentHelper.SetSubComponent(this, IsSubComponent);
		}

		public virtual bool UpdateAction(TBasicAction Action)
		{
			return TComponentHelper.UpdateAction(this, Action);
		}

		public bool IsImplementorOf([System.Runtime.InteropServices.In][IInterface()] Object I)
		{
			return TComponentHelper.IsImplementorOf(this, I);
		}

		public bool ReferenceInterface([System.Runtime.InteropServices.In][IInterface] Object I, TOperation Operation)
		{
			return TComponentHelper.ReferenceInterface(this, I, Operation);
		}

    public static void ChangeComponentName(Component Instance, [System.Runtime.InteropServices.In] string NewName)
    {
      TComponentHelper.ChangeComponentName(Instance, NewName);
    }

    public static void SetComponentParent(Component Instance, Component Parent)
    {
      TComponentHelper.SetComponentParent(Instance, Parent);
    }

    protected internal virtual void AssignTo(MarshalByRefObject Dest)
    {
      TPersistentHelper.AssignTo(this, Dest);
    }

    void IPersistentMethods.AssignTo(MarshalByRefObject Dest)
    {
      AssignTo(Dest);
    }

		public virtual void Assign(MarshalByRefObject Source)
		{
			TPersistentHelper.Assign(this, Source);
		}

		public virtual IDesignerNotify GetRootDesigner()
		{
			return TPersistentHelper.GetRootDesigner(this);
		}

		public void Free()
		{
			// Free goes through TObjectHelper, the same call this class uses on its registry
			// objects and enumerator.
			TObjectHelper.Free(this);
		}

		[return: TAliasType(typeof(TClass))]
		public TClass ClassType()
		{
			return TObjectHelper.ClassType(this);
		}

		/// <summary>
		/// Class-level methods take the MetaClass instance as Self, standing for the class itself
		/// rather than an object.
		/// </summary>
		[TMethod(TMethodKind.mkClassProcedure)]
		public static String ClassName(MetaClass Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		[TMethod(TMethodKind.mkClassProcedure)]
		public static bool ClassNameIs(MetaClass Self, [System.Runtime.InteropServices.In] String Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethod(TMethodKind.mkClassProcedure)] [return: TAliasType(typeof(TClass))]
		public static TClass ClassParent(MetaClass Self)
		{
			return TObjectHelper.ClassParent(Self);
		}

		[TMethod(TMethodKind.mkClassProcedure)]
		public static Type ClassInfo(MetaClass Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		[TMethod(TMethodKind.mkClassProcedure)]
		public static bool InheritsFrom(MetaClass Self, TClass AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}

		[TMethod(TMethodKind.mkClassProcedure)]
		public static MemberInfo MethodAddress(MetaClass Self, [System.Runtime.InteropServices.In] String AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethod(TMethodKind.mkClassProcedure)]
		public static String MethodName(MetaClass Self, MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}

		public object FieldAddress([System.Runtime.InteropServices.In] String AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		static TCustomConnectDialog()
		{
			// Forces the DBAccess type initializer to run before this class is first used.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
		}

		[System.CLSCompliant(false), System.Runtime.InteropServices.ComVisible(false)]
		public partial class MetaClass : TClass
		{
			public MetaClass()
			{
				// The class reference records the dialog type's handle, which is what InstanceType
				// and class comparisons are based on.
				FInstanceTypeHandle = (typeof(TCustomConnectDialog)).TypeHandle;
			}

			static MetaClass()
			{
				// A single shared Instance is created first, and then the outer class's static
				// constructor is run.
				Instance = new MetaClass();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomConnectDialog).TypeHandle);
			}

			public virtual Object CreateInstance(Component Owner)
			{
				// Creates a dialog with the given owner, the path used when the class reference
				// builds instances.
				Object ResultAsObject1 = new TCustomConnectDialog(Owner);
				return ResultAsObject1;
			}

			protected internal virtual void UpdateRegistry(bool Register, [System.Runtime.InteropServices.In] string ClassID, [System.Runtime.InteropServices.In] string ProgID)
			{
				// Forwards COM registration for this class reference to the component helper.
				TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
			}
		}
  }
}
