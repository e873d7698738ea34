/*
 * Holds an SSH user record, the comma-separated algorithm lists used in SSH settings, and a
 * terminal-size record. A user keeps a name, a password, its allowed authentication kinds and an
 * owned key. Each setter that changes state calls Changed, which writes the user back through its
 * list's storage unless an update bracket is open, a load is running or no list is attached.
 * SaveToBytes and LoadFromBytes share one versioned binary layout, and the server-side checks
 * CheckUserPass and CheckUserKey read the same authentication flags. The cipher and host-key
 * collections turn their items into one comma-joined string and rebuild themselves from one, and
 * their common base passes item updates to a single OnChanged handler.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Reflection;
using Borland.Vcl;
using Borland.Delphi;
using JallaRel.SecureBridge;


namespace JallaRel.SecureBridge
{


[Borland.Delphi.TUnitNameAttribute("JallaRel.SecureBridge.ScBridge")]
public partial class TScUser : System.MarshalByRefObject , System.IDisposable, Borland.Vcl.IPersistent
{
/// <summary>
/// Class reference for TScUser: the shared Prototype identifies the type in IsClass checks such as
/// the one in AssignTo, and CreateInstance builds a user tied to the given list.
/// </summary>
[System.CLSCompliant(false)]
[System.Runtime.InteropServices.ComVisible(false)]
public class SecureUserClass : Borland.Delphi.ClassReference
{
	new public readonly static TScUser.SecureUserClass Prototype;

	static SecureUserClass()
	{
        Prototype = new TScUser.SecureUserClass();
		// Forces TScUser's static constructor to run once the prototype exists, so the type is
		// initialised before it is used through this reference.
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (TScUser).TypeHandle);
    }

	public SecureUserClass()
	{
		FInstanceTypeHandle = typeof (TScUser).TypeHandle;
    }

	virtual new public object CreateInstance(TScUserList AUserList)
	{
		return new TScUser(AUserList);
    }


}

internal void SetUserName([System.Runtime.InteropServices.In]String Value)
{
	// RenameUser is called while FUserName still holds the old name, and the new name is stored
	// and saved only afterwards. An unchanged name skips both steps, so no save happens.
	if (Borland.Delphi.Units.System.CompareStrings(FUserName, Value) != 0)
	{
		if (UserList != null)
		{
			UserList.RenameUser(this, Value);
		} //endif

		FUserName = Value;
		Changed();
	} //endif

}

internal void SetPassword([System.Runtime.InteropServices.In]String Value)
{
	// Same guard as SetUserName: an equal password triggers no save in Changed.
	if (Borland.Delphi.Units.System.CompareStrings(FPassword, Value) != 0)
	{
		FPassword = Value;
		Changed();
	} //endif

}

/// <summary>
/// Keeps the key in step with the uaPublicKey flag. Turning the flag on creates an empty key
/// registered to this user, and turning it off frees that key. CheckUserKey, SetKey and
/// LoadFromBytes all depend on a key being present while the flag is set.
/// </summary>
internal void SetAuthentications([System.Runtime.InteropServices.In]TScUserAuthentications Value)
{
	if (FAuthentications != Value)
	{
		FAuthentications = Value;
		if ((FAuthentications & TScUserAuthentications.uaPublicKey) != 0 && FKey == null)
		{
			FKey = new TScKey(null);
			FKey.RegisterClient(this);
		} //endif

		if ((FAuthentications & TScUserAuthentications.uaPublicKey) == 0 && FKey != null)
		{
            // FreeAndNil works on an object reference, so the key passes through a local and the
            // nulled local is copied back, which leaves FKey null.
            object keyObject = FKey;
            Borland.Vcl.Units.SysUtils.FreeAndNil(ref keyObject);
            FKey = keyObject as TScKey;
		} //endif

		Changed();
	} //endif

}

internal void SetKey(TScKey Value)
{
	// The given key's content is copied into the key this user already owns, and the Value
	// reference itself is never stored. Without public key authentication there is no key to copy
	// into, so an EScError is raised instead.
	if (!object.Equals(FKey, Value))
	{
		if (FKey == null)
		{
			throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof (JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SKeyAuthNotSupported"));
		} //endif

		FKey.Assign((MarshalByRefObject)Value);
		Changed();
	} //endif

}

internal void SetUserList(TScUserList Value)
{
	if (!object.Equals(FUserList, Value))
	{
		// In the old list, the entry for this user has its object slot cleared rather than
		// removed, so that list no longer refers to this user.
		if (FUserList != null)
		{
			int I = FUserList.IndexOf(this);
			if (I > -1)
			{
				((TStrings)FUserList.@FList).set_Objects(I, (Object)null);
			} //endif

		} //endif

		FUserList = null;
		// Nothing here assigns Value to FUserList; attaching the user is left to the new list's
		// Add.
		if (Value != null)
		{
			Value.Add(this);
		} //endif

	} //endif

}

/// <summary>
/// Copies this user onto another TScUser through its property setters, in the order name, flags,
/// password, key. Setting Authentications first lets the destination create its own key when
/// uaPublicKey is set, which gives the key copy a target. A destination without that flag has no
/// key, so the key copy is skipped. Destinations of other types go to the general persistence
/// handler.
/// </summary>
protected internal virtual void AssignTo(System.MarshalByRefObject Dest)
{
	if (Units.ScUtils.IsClass(Dest, TScUser.SecureUserClass.Prototype))
	{
		BeginUpdate();
		try
		{
			((TScUser)Dest).@UserName = UserName;
			((TScUser)Dest).@Authentications = Authentications;
			((TScUser)Dest).@Password = Password;
			if (((TScUser)Dest).@Key != null)
			{
				((TScUser)Dest).@Key.Assign((MarshalByRefObject)Key);
			} //endif

		}
		finally
		{
			EndUpdate();
		}

	}
	else
	{
		Borland.Vcl.TPersistentHelper.AssignTo((System.MarshalByRefObject)this, Dest);
	} //endif

}

void Borland.Vcl.IPersistent.AssignTo(System.MarshalByRefObject Dest)
{
	this.AssignTo(Dest);
}

/// <summary>
/// Central save point for every setter. It saves only when FUpdateCount is zero, the user belongs
/// to a list and no load is running. For example, after two nested BeginUpdate calls the first
/// EndUpdate leaves the count at 1 and saves nothing, and the second brings it to 0 and saves once.
/// </summary>
protected internal void Changed()
{
	if (FUpdateCount == 0 && UserList != null && !FLoading)
	{
		UserList.@Storage.Save(this);
	} //endif

}

[Borland.Delphi.TMethodAttribute(4u)]
protected internal static string GetType(TScUser.SecureUserClass Self)
{
	// Fixed type tag for stored user records.
	string @result = "usr";
	return @result;
}

/// <summary>
/// Reads the layout that SaveToBytes writes: version byte 1, the user name, three flags for public
/// key, password and OS authentication, and the password. Only when public key authentication is on
/// does it then read a presence flag and the key bytes. The stored name must equal the current
/// UserName, so a record loads only into the user it was saved for. A different name or version
/// raises EScError.
/// </summary>
protected internal void LoadFromBytes([System.Runtime.InteropServices.In]byte[] Data)
{
	BeginUpdate();
	// FLoading stops Changed from saving while the fields are set from the stored record.
	FLoading = true;
	try
	{
		TSSH2DataReader Stream = new TSSH2DataReader(Data);
		try
		{
			TScUserAuthentications NAuthentications;
			byte Version = 0;
			Version = Stream.ReadByte();
			if (Version != 1)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof (JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SWrongDataFormat"));
			} //endif

			if (Borland.Delphi.Units.System.CompareStrings(UserName, System.Text.Encoding.ASCII.GetString(Stream.ReadString())) != 0)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof (JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SWrongDataFormat"));
			} //endif

			// The flags are rebuilt only from the three stored booleans, in the same order
			// SaveToBytes writes them.
			NAuthentications = (TScUserAuthentications)0;
			if (Stream.ReadBool())
			{
				NAuthentications = NAuthentications | TScUserAuthentications.uaPublicKey;
			} //endif

			if (Stream.ReadBool())
			{
				NAuthentications = NAuthentications | TScUserAuthentications.uaPassword;
			} //endif

			if (Stream.ReadBool())
			{
				NAuthentications = NAuthentications | TScUserAuthentications.uaOSAuthentication;
			} //endif

			// Setting the flags before the key is read creates the user's key when uaPublicKey is
			// on, so Key is non-null at the LoadFromBytes call below.
			Authentications = NAuthentications;
			Password = System.Text.Encoding.ASCII.GetString(Stream.ReadString());
			if ((Authentications & TScUserAuthentications.uaPublicKey) != 0 && Stream.ReadBool())
			{
				Key.LoadFromBytes(Stream.ReadString(), TScSavingFormat.sfSecureBridge);
			} //endif

		}
		finally
		{
			Stream.Free();
		}


	}
	finally
	{
		// EndUpdate runs while FLoading is still true, so its Changed call does not write the
		// record just loaded straight back. Swapping these two lines would trigger that save.
		EndUpdate();
		FLoading = false;
	}

}

/// <summary>
/// Produces the record that LoadFromBytes reads. Key bytes are taken only when public key
/// authentication is on and the key reports Ready. Otherwise PublicKeyData stays empty and a false
/// presence flag is written.
/// </summary>
protected internal byte[] SaveToBytes()
{
	byte[] result = default(byte[]);
	TSSH2DataStream Stream;
	byte[] PublicKeyData = new byte[0];
	// Key is dereferenced only when uaPublicKey is set, which SetAuthentications pairs with an
	// existing key.
	if ((Authentications & TScUserAuthentications.uaPublicKey) != 0 && Key.@Ready)
	{
		PublicKeyData = Key.SaveToBytes(TScSavingFormat.sfSecureBridge);
	} //endif

	Stream = new TSSH2DataStream();
	try
	{
		// Version byte; LoadFromBytes rejects any value other than 1.
		Stream.Write((byte)1);
		Stream.Write(UserName);
		Stream.Write((Authentications & TScUserAuthentications.uaPublicKey) != 0);
		Stream.Write((Authentications & TScUserAuthentications.uaPassword) != 0);
		Stream.Write((Authentications & TScUserAuthentications.uaOSAuthentication) != 0);
		Stream.Write(Password);
		if ((PublicKeyData == null ? 0 : PublicKeyData.Length) > 0)
		{
			Stream.Write(true);
			Stream.WriteAsString(PublicKeyData);
		}
		else
		{
			Stream.Write(false);
		} //endif

		result = (Stream.ToByteArray());
	}
	finally
	{
		Stream.Free();
	}

	return result;
}

/// <summary>
/// Password authentication is tried first and compares the given password with the stored one. Only
/// if that fails and OS authentication is allowed is the name and password pair passed to the
/// Windows LogonUser call, with an empty domain. A nonzero result accepts the user, and the
/// returned token is closed at once because only the yes/no answer is used.
/// </summary>
protected internal void CheckUserPass(TScSSHClientInfo ClientInfo, [System.Runtime.InteropServices.In]String Password, ref bool Accept)
{
	if ((Authentications & TScUserAuthentications.uaPassword) != 0)
	{
		Accept = Borland.Delphi.Units.System.CompareStrings(FPassword, Password) == 0;
	}
	else
	{
		Accept = false;
	} //endif

	if (!Accept && (Authentications & TScUserAuthentications.uaOSAuthentication) != 0)
	{
		IntPtr UserToken = default(IntPtr);
        uint LogonResult = (uint)Borland.Vcl.Units.Windows.LogonUser(UserName, "", Password, 2u, 0u, out UserToken);
		Accept = LogonResult != 0u;
		if (Accept && UserToken != IntPtr.Zero)
		{
			Borland.Vcl.Units.Windows.CloseHandle(UserToken);
		} //endif
	} //endif

}

/// <summary>
/// Accepts only when public key authentication is on and the offered key equals the stored one by
/// TScKey.Equals. The assertion guards the rule that uaPublicKey comes with an existing key.
/// </summary>
protected internal void CheckUserKey(TScSSHClientInfo ClientInfo, TScKey Key, ref bool Accept)
{
	if ((Authentications & TScUserAuthentications.uaPublicKey) != 0)
	{
		if (!(FKey != null))
		{
			Borland.Delphi.Units.System.AssertionFailed("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScBridge.pas", 4977);
		} //endif

		Accept = FKey.Equals(Key);
	}
	else
	{
		Accept = false;
	} //endif

}

/// <summary>
/// The list is stored directly rather than through SetUserList, so building a user does not add it
/// to AUserList. No flags are set, so no key is created.
/// </summary>
public TScUser(TScUserList AUserList)
{
	Borland.Vcl.TPersistentHelper.Create((System.MarshalByRefObject)this);
	FAuthentications = 0;
	FUserList = AUserList;
}

/// <summary>
/// Guarded by Disposed_, so a second call does nothing. Setting UserList to null goes through
/// SetUserList, which clears this user's slot in its list before the owned key is freed.
/// </summary>
virtual public void Dispose()
{
	if (!Disposed_)
	{
		UserList = null;
		if (FKey != null)
		{
			FKey.Free();
		} //endif
		Disposed_ = true;
	} //endif

}

/// <summary>
/// Each BeginUpdate must be matched by one EndUpdate, and saves are held until the count is back at
/// zero.
/// </summary>
public void BeginUpdate()
{
	FUpdateCount++;
}

public void EndUpdate()
{
	// Changed is called on every EndUpdate but saves only once the count has returned to zero.
	FUpdateCount--;
	Changed();
}

/// <summary>
/// The public setters all route through the Set methods above, so every change goes through the
/// save path in Changed.
/// </summary>
[Browsable(false)]public String UserName
{
	get
	{
		string value = default(string);
        value = FUserName;
        return value;
	}

	[param: System.Runtime.InteropServices.In]
	set
	{
		SetUserName(value);
	}

}

[Browsable(false)]public TScUserAuthentications Authentications
{
	get
	{
		TScUserAuthentications value = default(TScUserAuthentications);
        value = FAuthentications;
        return value;
	}

	[param: System.Runtime.InteropServices.In]
	set
	{
		SetAuthentications(value);
	}

}

[Browsable(false)]public String Password
{
	get
	{
		string value = default(string);
        value = FPassword;
        return value;
	}

	[param: System.Runtime.InteropServices.In]
	set
	{
		SetPassword(value);
	}

}

/// <summary>
/// Setting Key copies content into the owned key (see SetKey) and needs public key authentication
/// to be on.
/// </summary>
[Browsable(false)]public TScKey Key
{
	get
	{
		TScKey value = default(TScKey);
        value = FKey;
        return value;
	}

	set
	{
		SetKey(value);
	}

}

/// <summary>
/// Assigning a list goes through SetUserList, which detaches the user from the old list and asks
/// the new one to add it.
/// </summary>
[Browsable(false)]public TScUserList UserList
{
	get
	{
		TScUserList value = default(TScUserList);
        value = FUserList;
        return value;
	}

	set
	{
		SetUserList(value);
	}

}

/// <summary>
/// These IPersistent members forward to TPersistentHelper, which supplies the persistence behaviour
/// for this non-component class.
/// </summary>
protected internal virtual void DefineProperties(TFiler Filer)
{
	Borland.Vcl.TPersistentHelper.DefineProperties((System.MarshalByRefObject)this, Filer);
}

void Borland.Vcl.IPersistent.DefineProperties(TFiler Filer)
{
	this.DefineProperties(Filer);
}

protected internal virtual MarshalByRefObject GetOwner()
{
	MarshalByRefObject value = default(MarshalByRefObject);
	value = Borland.Vcl.TPersistentHelper.GetOwner((System.MarshalByRefObject)this);
	return value;
}

MarshalByRefObject Borland.Vcl.IPersistent.GetOwner()
{
	return this.GetOwner();
}

virtual public void Assign(MarshalByRefObject Source)
{
	Borland.Vcl.TPersistentHelper.Assign((System.MarshalByRefObject)this, Source);
}

virtual public string GetNamePath()
{
	string value = default(string);
	value = Borland.Vcl.TPersistentHelper.GetNamePath((System.MarshalByRefObject)this);
	return value;
}

virtual public IDesignerNotify GetRootDesigner()
{
	IDesignerNotify value = default(IDesignerNotify);
	value = Borland.Vcl.TPersistentHelper.GetRootDesigner((System.MarshalByRefObject)this);
	return value;
}

/// <summary>
/// Free and the class-level queries forward to TObjectHelper. The static members take the class
/// reference as Self.
/// </summary>
public void Free()
{
	Borland.Delphi.TObjectHelper.Free((object)this);
}

[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.ClassReference))]
public Borland.Delphi.ClassReference ClassType()
{
	Borland.Delphi.ClassReference value = default(Borland.Delphi.ClassReference);
	value = Borland.Delphi.TObjectHelper.ClassType((object)this);
	return value;
}

[Borland.Delphi.TMethodAttribute(4u)]
static public string ClassName(TScUser.SecureUserClass Self)
{
	string value = default(string);
	value = Borland.Delphi.TObjectHelper.ClassName((Borland.Delphi.ClassReference)Self);
	return value;
}

[Borland.Delphi.TMethodAttribute(4u)]
static public System.Boolean ClassNameIs(TScUser.SecureUserClass Self, [System.Runtime.InteropServices.In]String Name)
{
	System.Boolean value = default(System.Boolean);
	value = Borland.Delphi.TObjectHelper.ClassNameIs((Borland.Delphi.ClassReference)Self, Name);
	return value;
}

[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.ClassReference))]
[Borland.Delphi.TMethodAttribute(4u)]
static public Borland.Delphi.ClassReference ClassParent(TScUser.SecureUserClass Self)
{
	Borland.Delphi.ClassReference value = default(Borland.Delphi.ClassReference);
	value = Borland.Delphi.TObjectHelper.ClassParent((Borland.Delphi.ClassReference)Self);
	return value;
}

[Borland.Delphi.TMethodAttribute(4u)]
static public System.Type ClassInfo(TScUser.SecureUserClass Self)
{
	System.Type value = default(System.Type);
	value = Borland.Delphi.TObjectHelper.ClassInfo((Borland.Delphi.ClassReference)Self);
	return value;
}

[Borland.Delphi.TMethodAttribute(4u)]
static public System.Boolean InheritsFrom(TScUser.SecureUserClass Self, Borland.Delphi.ClassReference AClass)
{
	System.Boolean value = default(System.Boolean);
	value = Borland.Delphi.TObjectHelper.InheritsFrom((Borland.Delphi.ClassReference)Self, AClass);
	return value;
}

[Borland.Delphi.TMethodAttribute(4u)]
static public MemberInfo MethodAddress(TScUser.SecureUserClass Self, [System.Runtime.InteropServices.In]String AName)
{
	MemberInfo value = default(MemberInfo);
	value = Borland.Delphi.TObjectHelper.MethodAddress((Borland.Delphi.ClassReference)Self, AName);
	return value;
}

[Borland.Delphi.TMethodAttribute(4u)]
static public string MethodName(TScUser.SecureUserClass Self, MemberInfo ACode)
{
	string value = default(string);
	value = Borland.Delphi.TObjectHelper.MethodName((Borland.Delphi.ClassReference)Self, ACode);
	return value;
}

public object FieldAddress([System.Runtime.InteropServices.In]String AName)
{
    return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
}

public void Dispatch(ref object Message)
{
	Borland.Delphi.TObjectHelper.Dispatch((object)this, ref Message);
}

/// <summary>
/// Forces the ScBridge unit class's static constructor to run before TScUser is first used.
/// </summary>
static TScUser()
{
	System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (Units.ScBridge).TypeHandle);

}



}

[Borland.Delphi.TUnitNameAttribute("JallaRel.SecureBridge.ScBridge")]
public partial class TScSSHCiphers : TScCollection
{
/// <summary>
/// Class reference for TScSSHCiphers. Its parent is the base collection's reference, so
/// class-hierarchy queries see it as a TScCollection.
/// </summary>
[System.CLSCompliant(false)]
[System.Runtime.InteropServices.ComVisible(false)]
public class SshCiphersClass : TScCollection.ScCollectionClass
{
	new public readonly static TScSSHCiphers.SshCiphersClass Prototype;

	static SshCiphersClass()
	{
        Prototype = new TScSSHCiphers.SshCiphersClass();
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (TScSSHCiphers).TypeHandle);
    }

	public SshCiphersClass()
	{
		FInstanceTypeHandle = typeof (TScSSHCiphers).TypeHandle;
		FClassParent = TScCollection.ScCollectionClass.Prototype;
    }

	virtual new public object CreateInstance(MarshalByRefObject AOwner, [Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Vcl.TCollectionItem.CollectionItemClass))]Borland.Vcl.TCollectionItem.CollectionItemClass ItemClass)
	{
		return (object)new TScSSHCiphers(AOwner, ItemClass);
    }


}

/// <summary>
/// Joins each item's AsString with commas and no spaces; for example, items x and y give "x,y". An
/// empty collection gives an empty string.
/// </summary>
internal string GetAsString()
{
	string value = default(string);
	int I = 0;
	StringBuilder Res = new StringBuilder();
	try
	{
		int __loopTemp0 = Count - 1;
		for (I = 0; I <= __loopTemp0; I++)
		{
			if (I > 0)
			{
				Res.Append(",");
			} //endif

			Res.Append(((TScSSHCipherItem)get_Items(I)).@AsString);
		} //endfor

		value = (Res.ToString());
	}
	finally
	{
        TObjectHelper.Free(Res);
    }

	return value;
}

internal void SetAsString([System.Runtime.InteropServices.In]String Value)
{
	int I = 0;
	int J = 0;
	int Len = 0;
	TScSymmetricAlgorithm alg = default(TScSymmetricAlgorithm);
	Clear();
	string Trimmed = Borland.Vcl.Units.SysUtils.TrimRight(Value);
	// Len comes from the right-trimmed text, so an empty or blank value leaves the collection
	// empty after Clear. A trailing comma, as in "x,", ends the loop after "x" because the comma
	// position equals Len.
	Len = Trimmed == null ? 0 : Trimmed.Length;
	if (Len != 0)
	{
		I = 0;
		for (;;)
		{
			J = I + 1;
			I = Borland.Vcl.Units.StrUtils.PosEx(",", Value, J);
			if (I == 0)
			{
				I = Len + 1;
			} //endif

			// Each name is trimmed and lowercased before lookup, so " X " and "x" resolve alike.
			alg = CipherFactory.SSH2NameToAlgorithm(CipherFactory.CipherFactoryActivator.Prototype, Borland.Vcl.Units.SysUtils.LowerCase(Borland.Vcl.Units.SysUtils.Trim(Borland.Delphi.Units.System.CopyString(Value, J, I - J))));
			((TScSSHCipherItem)Add()).@Algorithm = alg;

			if (!(I < Len))
			{
				break;
			} //endif

		} //endfor

	} //endif

}

[Browsable(false)]public String AsString
{
	get
	{
		string value = default(string);
        value = GetAsString();
        return value;
	}

	[param: System.Runtime.InteropServices.In]
	set
	{
		SetAsString(value);
	}

}

static TScSSHCiphers()
{
	System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (Units.ScBridge).TypeHandle);

}

public TScSSHCiphers(MarshalByRefObject AOwner, [Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Vcl.TCollectionItem.CollectionItemClass))]Borland.Vcl.TCollectionItem.CollectionItemClass ItemClass) : 
		base(AOwner, ItemClass)
{
	
}



}

[Borland.Delphi.TUnitNameAttribute("JallaRel.SecureBridge.ScBridge")]
public partial class TScCollection : Borland.Vcl.TOwnedCollection
{
[System.CLSCompliant(false)]
[System.Runtime.InteropServices.ComVisible(false)]
public class ScCollectionClass : Borland.Vcl.TOwnedCollection.OwnedCollectionClass
{
	new public readonly static TScCollection.ScCollectionClass Prototype;

	static ScCollectionClass()
	{
        Prototype = new TScCollection.ScCollectionClass();
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (TScCollection).TypeHandle);
        }

	public ScCollectionClass()
	{
		FInstanceTypeHandle = typeof (TScCollection).TypeHandle;
		FClassParent = Borland.Vcl.TOwnedCollection.OwnedCollectionClass.Prototype;
    }

	virtual new public object CreateInstance(MarshalByRefObject AOwner, [Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Vcl.TCollectionItem.CollectionItemClass))]Borland.Vcl.TCollectionItem.CollectionItemClass ItemClass)
	{
		return (object)new TScCollection(AOwner, ItemClass);
    }


}

/// <summary>
/// Any item change calls the single OnChanged handler with the collection as sender; with no
/// handler set, nothing happens.
/// </summary>
protected internal override void Update(Borland.Vcl.TCollectionItem Item)
{
	if (get_OnChanged() != null)
	{
		get_OnChanged()(this);
	} //endif

}

/// <summary>
/// Copying from any TCollection clears this collection and then appends one new item per source
/// item in source order, each filled by that item's Assign, inside a BeginUpdate/EndUpdate bracket.
/// Other sources go to the inherited Assign.
/// </summary>
override public void Assign(MarshalByRefObject Source)
{
	if (Units.ScUtils.IsClass(Source, Borland.Vcl.TCollection.CollectionClass.Prototype))
	{
		BeginUpdate();
		try
		{
			int I = 0;
			Clear();
			int __loopTemp0 = ((TCollection)Source).Count - 1;
			for (I = 0; I <= __loopTemp0; I++)
			{
				Add().Assign((MarshalByRefObject)((TCollection)Source).get_Items(I));
			} //endfor

		}
		finally
		{
			EndUpdate();
		}

	}
	else
	{
		base.Assign(Source);
	} //endif

}

/// <summary>
/// The accessors are synchronized on the instance, so reading and replacing the handler never
/// interleave.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
public Borland.Vcl.TNotifyEvent get_OnChanged()
{
	Borland.Vcl.TNotifyEvent value = default(Borland.Vcl.TNotifyEvent);
    value = FOnChanged;
    return value;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
public void set_OnChanged(Borland.Vcl.TNotifyEvent Value)
{
	FOnChanged = Value;
}

/// <summary>
/// The event holds one handler only: add replaces any previous handler, and remove clears it only
/// when the given handler is the current one.
/// </summary>
[Browsable(false)]public event Borland.Vcl.TNotifyEvent OnChanged
{
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	add
	{
		set_OnChanged(value);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	remove
	{
		if (get_OnChanged() == value)
		{
			set_OnChanged(null);
		} //endif

	}

}

static TScCollection()
{
	System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (Units.ScBridge).TypeHandle);

}

public TScCollection(MarshalByRefObject AOwner, [Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Vcl.TCollectionItem.CollectionItemClass))]Borland.Vcl.TCollectionItem.CollectionItemClass ItemClass) : 
		base(AOwner, (Borland.Delphi.TClass)ItemClass)
{
	
}



}

[Borland.Delphi.TUnitNameAttribute("JallaRel.SecureBridge.ScBridge")]
public partial class TScSSHHostKeyAlgorithms : TScCollection
{
[System.CLSCompliant(false)]
[System.Runtime.InteropServices.ComVisible(false)]
public class HostKeyAlgorithmsClass : TScCollection.ScCollectionClass
{
	new public readonly static TScSSHHostKeyAlgorithms.HostKeyAlgorithmsClass Prototype;

	static HostKeyAlgorithmsClass()
	{
        Prototype = new TScSSHHostKeyAlgorithms.HostKeyAlgorithmsClass();
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (TScSSHHostKeyAlgorithms).TypeHandle);
    }

	public HostKeyAlgorithmsClass()
	{
		FInstanceTypeHandle = typeof (TScSSHHostKeyAlgorithms).TypeHandle;
		FClassParent = TScCollection.ScCollectionClass.Prototype;
    }

	virtual new public object CreateInstance(MarshalByRefObject AOwner, [Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Vcl.TCollectionItem.CollectionItemClass))]Borland.Vcl.TCollectionItem.CollectionItemClass ItemClass)
	{
		return (object)new TScSSHHostKeyAlgorithms(AOwner, ItemClass);
    }


}

/// <summary>
/// Same joining rule as the cipher list, applied to host-key algorithm items.
/// </summary>
internal string GetAsString()
{
	string value = default(string);
	int I = 0;
	StringBuilder Res = new StringBuilder();
	try
	{
		int __loopTemp0 = Count - 1;
		for (I = 0; I <= __loopTemp0; I++)
		{
			if (I > 0)
			{
				Res.Append(",");
			} //endif

			Res.Append(((TScSSHHostKeyAlgorithmItem)get_Items(I)).@AsString);
		} //endfor

		value = (Res.ToString());
	}
	finally
	{
        TObjectHelper.Free(Res);
    }

	return value;
}

/// <summary>
/// Same parsing as TScSSHCiphers.SetAsString, except that names resolve to public key algorithms.
/// </summary>
internal void SetAsString([System.Runtime.InteropServices.In]String Value)
{
	int I = 0;
	int J = 0;
	int Len = 0;
	TScAsymmetricAlgorithm alg = default (TScAsymmetricAlgorithm);
	Clear();
	string Trimmed = Borland.Vcl.Units.SysUtils.TrimRight(Value);
	Len = Trimmed == null ? 0 : Trimmed.Length;
	if (Len != 0)
	{
		I = 0;
		for (;;)
		{
			J = I + 1;
			I = Borland.Vcl.Units.StrUtils.PosEx(",", Value, J);
			if (I == 0)
			{
				I = Len + 1;
			} //endif

			alg = CipherFactory.SSH2NameToPublicKeyAlgorithm(CipherFactory.CipherFactoryActivator.Prototype, Borland.Vcl.Units.SysUtils.LowerCase(Borland.Vcl.Units.SysUtils.Trim(Borland.Delphi.Units.System.CopyString(Value, J, I - J))));
			((TScSSHHostKeyAlgorithmItem)Add()).@Algorithm = alg;

			if (!(I < Len))
			{
				break;
			} //endif

		} //endfor

	} //endif

}

[Browsable(false)]public String AsString
{
	get
	{
		string value = default(string);
        value = GetAsString();
        return value;
	}

	[param: System.Runtime.InteropServices.In]
	set
	{
		SetAsString(value);
	}

}

static TScSSHHostKeyAlgorithms()
{
	System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (Units.ScBridge).TypeHandle);

}

public TScSSHHostKeyAlgorithms(MarshalByRefObject AOwner, [Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Vcl.TCollectionItem.CollectionItemClass))]Borland.Vcl.TCollectionItem.CollectionItemClass ItemClass) : 
		base(AOwner, ItemClass)
{
	
}



}

[Borland.Delphi.TUnitNameAttribute("JallaRel.SecureBridge.ScBridge")]
public partial class TScTerminalInfo : System.MarshalByRefObject, Borland.Vcl.IPersistent
{
/// <summary>
/// Class reference for TScTerminalInfo, used by the type check in AssignTo and by CreateInstance.
/// </summary>
[System.CLSCompliant(false)]
[System.Runtime.InteropServices.ComVisible(false)]
public class TerminalInfoClass : Borland.Delphi.ClassReference
{
	new public readonly static TScTerminalInfo.TerminalInfoClass Prototype;

	static TerminalInfoClass()
	{
        Prototype = new TScTerminalInfo.TerminalInfoClass();
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (TScTerminalInfo).TypeHandle);
    }

	public TerminalInfoClass()
	{
		FInstanceTypeHandle = typeof (TScTerminalInfo).TypeHandle;
    }

	virtual new public object CreateInstance()
	{
		return (object)new TScTerminalInfo();
    }


}

/// <summary>
/// Copies the five fields directly, bypassing the property setters. Destinations of other types go
/// to the persistence helper.
/// </summary>
protected internal virtual void AssignTo(System.MarshalByRefObject Dest)
{
	if (Units.ScUtils.IsClass(Dest, TScTerminalInfo.TerminalInfoClass.Prototype))
	{
		((TScTerminalInfo)Dest).@FCols = FCols;
		((TScTerminalInfo)Dest).@FRows = FRows;
		((TScTerminalInfo)Dest).@FHeight = FHeight;
		((TScTerminalInfo)Dest).@FWidth = FWidth;
		((TScTerminalInfo)Dest).@FTerminalType = FTerminalType;
	}
	else
	{
		Borland.Vcl.TPersistentHelper.AssignTo((System.MarshalByRefObject)this, Dest);
	} //endif

}

void Borland.Vcl.IPersistent.AssignTo(System.MarshalByRefObject Dest)
{
	this.AssignTo(Dest);
}

/// <summary>
/// Defaults are 80 columns by 25 rows, 640 by 480 for Width and Height, and terminal type "vt100".
/// </summary>
public TScTerminalInfo()
{
	Borland.Vcl.TPersistentHelper.Create((System.MarshalByRefObject)this);
	FCols = 80;
	FRows = 25;
	FWidth = 640;
	FHeight = 480;
	FTerminalType = "vt100";
}

/// <summary>
/// The setters store values as given with no range check, so zero or negative sizes are kept.
/// </summary>
[Browsable(false)]public int Cols
{
	get
	{
		int value = default(int);
        value = FCols;
        return value;
	}

	set
	{
		FCols = value;
	}

}

[Browsable(false)]public int Rows
{
	get
	{
		int value = default(int);
        value = FRows;
        return value;
	}

	set
	{
		FRows = value;
	}

}

[Browsable(false)]public int Height
{
	get
	{
		int value = default(int);
        value = FHeight;
        return value;
	}

	set
	{
		FHeight = value;
	}

}

[Browsable(false)]public int Width
{
	get
	{
		int value = default(int);
        value = FWidth;
        return value;
	}

	set
	{
		FWidth = value;
	}

}

[Browsable(false)]public String TerminalType
{
	get
	{
		string value = default(string);
        value = FTerminalType;
        return value;
	}

	set
	{
		FTerminalType = value;
	}

}

protected internal virtual void DefineProperties(TFiler Filer)
{
	Borland.Vcl.TPersistentHelper.DefineProperties((System.MarshalByRefObject)this, Filer);
}

void Borland.Vcl.IPersistent.DefineProperties(TFiler Filer)
{
	this.DefineProperties(Filer);
}

protected internal virtual MarshalByRefObject GetOwner()
{
	MarshalByRefObject value = default(MarshalByRefObject);
	value = Borland.Vcl.TPersistentHelper.GetOwner((System.MarshalByRefObject)this);
	return value;
}

MarshalByRefObject Borland.Vcl.IPersistent.GetOwner()
{
	return this.GetOwner();
}

virtual public void Assign(MarshalByRefObject Source)
{
	Borland.Vcl.TPersistentHelper.Assign((System.MarshalByRefObject)this, Source);
}

virtual public string GetNamePath()
{
	string value = default(string);
	value = Borland.Vcl.TPersistentHelper.GetNamePath((System.MarshalByRefObject)this);
	return value;
}

virtual public IDesignerNotify GetRootDesigner()
{
	IDesignerNotify value = default(IDesignerNotify);
	value = Borland.Vcl.TPersistentHelper.GetRootDesigner((System.MarshalByRefObject)this);
	return value;
}

public void Free()
{
	Borland.Delphi.TObjectHelper.Free((object)this);
}

[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.ClassReference))]
public Borland.Delphi.ClassReference ClassType()
{
	Borland.Delphi.ClassReference value = default(Borland.Delphi.ClassReference);
	value = Borland.Delphi.TObjectHelper.ClassType((object)this);
	return value;
}

[Borland.Delphi.TMethodAttribute(4u)]
static public string ClassName(TScTerminalInfo.TerminalInfoClass Self)
{
	string value = default(string);
	value = Borland.Delphi.TObjectHelper.ClassName((Borland.Delphi.ClassReference)Self);
	return value;
}

[Borland.Delphi.TMethodAttribute(4u)]
static public System.Boolean ClassNameIs(TScTerminalInfo.TerminalInfoClass Self, [System.Runtime.InteropServices.In]String Name)
{
	System.Boolean value = default(System.Boolean);
	value = Borland.Delphi.TObjectHelper.ClassNameIs((Borland.Delphi.ClassReference)Self, Name);
	return value;
}

[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.ClassReference))]
[Borland.Delphi.TMethodAttribute(4u)]
static public Borland.Delphi.ClassReference ClassParent(TScTerminalInfo.TerminalInfoClass Self)
{
	Borland.Delphi.ClassReference value = default(Borland.Delphi.ClassReference);
	value = Borland.Delphi.TObjectHelper.ClassParent((Borland.Delphi.ClassReference)Self);
	return value;
}

[Borland.Delphi.TMethodAttribute(4u)]
static public System.Type ClassInfo(TScTerminalInfo.TerminalInfoClass Self)
{
	System.Type value = default(System.Type);
	value = Borland.Delphi.TObjectHelper.ClassInfo((Borland.Delphi.ClassReference)Self);
	return value;
}

[Borland.Delphi.TMethodAttribute(4u)]
static public System.Boolean InheritsFrom(TScTerminalInfo.TerminalInfoClass Self, Borland.Delphi.ClassReference AClass)
{
	System.Boolean value = default(System.Boolean);
	value = Borland.Delphi.TObjectHelper.InheritsFrom((Borland.Delphi.ClassReference)Self, AClass);
	return value;
}

[Borland.Delphi.TMethodAttribute(4u)]
static public MemberInfo MethodAddress(TScTerminalInfo.TerminalInfoClass Self, [System.Runtime.InteropServices.In]String AName)
{
	MemberInfo value = default(MemberInfo);
	value = Borland.Delphi.TObjectHelper.MethodAddress((Borland.Delphi.ClassReference)Self, AName);
	return value;
}

[Borland.Delphi.TMethodAttribute(4u)]
static public string MethodName(TScTerminalInfo.TerminalInfoClass Self, MemberInfo ACode)
{
	string value = default(string);
	value = Borland.Delphi.TObjectHelper.MethodName((Borland.Delphi.ClassReference)Self, ACode);
	return value;
}

public object FieldAddress([System.Runtime.InteropServices.In]String AName)
{
    return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
}

public void Dispatch(ref object Message)
{
	Borland.Delphi.TObjectHelper.Dispatch((object)this, ref Message);
}

/// <summary>
/// Forces the ScBridge unit class's static constructor to run before TScTerminalInfo is first used.
/// </summary>
static TScTerminalInfo()
{
	System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (Units.ScBridge).TypeHandle);

}



}


}
