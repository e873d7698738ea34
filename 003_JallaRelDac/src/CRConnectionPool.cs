/*
 * Holds the settings that identify a pooled connection: minimum and maximum pool size, user name,
 * password, server, connection lifetime and a validate flag. AssignTo copies these seven values
 * from one parameters object to another, and Equals compares the same seven. The explicit
 * persistence interface members forward to the virtual methods, so overrides in derived types also
 * take effect through the interface. The nested metaclass creates default instances, whose
 * MaxPoolSize starts at 100.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Delphi;

namespace JallaRel.Dac
{
	[TUnitName("JallaRel.Dac.CRConnectionPool")]
	public partial class TCRConnectionParameters : MarshalByRefObject, IPersistent
	{
	protected internal virtual void AssignTo(MarshalByRefObject Dest)
	{
		// Only a parameters object gets the field-by-field copy; any other destination goes to the
		// generic persistence helper.
		if (Dest is TCRConnectionParameters)
		{
			(Dest as TCRConnectionParameters).MinPoolSize = MinPoolSize;
			(Dest as TCRConnectionParameters).MaxPoolSize = MaxPoolSize;
			(Dest as TCRConnectionParameters).Username = Username;
			(Dest as TCRConnectionParameters).Password = Password;
			(Dest as TCRConnectionParameters).Server = Server;
			(Dest as TCRConnectionParameters).ConnectionLifeTime = ConnectionLifeTime;
			(Dest as TCRConnectionParameters).Validate = Validate;
		}
		else TPersistentHelper.AssignTo(this, Dest);
	}

	public
		TCRConnectionParameters() : base()
	{
		TPersistentHelper.Create(this);
		// MaxPoolSize defaults to 100, and the other fields keep their type defaults.
		MaxPoolSize = 100;
	}

	public virtual bool Equals(TCRConnectionParameters ConnectionParameters)
	{
		// A null argument gives false without comparing anything.
		bool result = false;
		// Username and Server are compared without regard to case, and Password is compared
		// exactly. So "SCOTT" matches "scott" as a user name, but the password "Tiger" does not
		// match "tiger". Pool sizes, lifetime and Validate must be equal.
		if (ConnectionParameters != null)
			result = (MinPoolSize == ConnectionParameters.MinPoolSize) && (MaxPoolSize == ConnectionParameters.MaxPoolSize) && (ConnectionLifeTime == ConnectionParameters.ConnectionLifeTime) && (Borland.Vcl.Units.SysUtils.AnsiCompareText(Username, ConnectionParameters.Username) == 0) && (Borland.Vcl.Units.SysUtils.AnsiCompareText(Server, ConnectionParameters.Server) == 0) && (Borland.Delphi.Units.System.WStrCmp(Password, ConnectionParameters.Password) == 0) && (Validate == ConnectionParameters.Validate);
		return result;
	}

	void IPersistent.AssignTo(MarshalByRefObject Dest)
	{
		// The call goes through the virtual method, so a derived override is used even when the
		// caller holds only the interface.
		AssignTo(Dest);
	}

	protected internal virtual void DefineProperties(TFiler Filer)
	{
		TPersistentHelper.DefineProperties(this, Filer);
	}

	void IPersistent.DefineProperties(TFiler Filer)
	{
		DefineProperties(Filer);
	}

	protected internal virtual MarshalByRefObject GetOwner()
	{
		return TPersistentHelper.GetOwner(this);
	}

	MarshalByRefObject IPersistent.GetOwner()
	{
		return GetOwner();
	}

	public virtual void Assign(MarshalByRefObject Source)
	{
		TPersistentHelper.Assign(this, Source);
	}

	public virtual string GetNamePath()
	{
		return TPersistentHelper.GetNamePath(this);
	}

	public virtual IDesignerNotify GetRootDesigner()
	{
		return TPersistentHelper.GetRootDesigner(this);
	}

	public void Free()
	{
		TObjectHelper.Free(this);
	}

	[return: TAliasType(typeof(_TClass))]
	public _TClass ClassType()
	{
		return TObjectHelper.ClassType(this);
	}

	[TMethod(4)]
	public static string ClassName(MetaClass Self)
	{
		return TObjectHelper.ClassName((_TClass)(Self));
	}

	[TMethod(4)]
	public static bool ClassNameIs(MetaClass Self, [In] string Name)
	{
		return TObjectHelper.ClassNameIs((_TClass)(Self), Name);
	}

	[TMethod(4)]
	[return: TAliasType(typeof(_TClass))]
	public static _TClass ClassParent(MetaClass Self)
	{
		return TObjectHelper.ClassParent((_TClass)(Self));
	}

	[TMethod(4)]
	public static System.Type ClassInfo(MetaClass Self)
	{
		return TObjectHelper.ClassInfo((_TClass)(Self));
	}

	[TMethod(4)]
	public static bool InheritsFrom(MetaClass Self, _TClass AClass)
	{
		return TObjectHelper.InheritsFrom((_TClass)(Self), AClass);
	}

	[TMethod(4)]
	public static System.Reflection.MemberInfo MethodAddress(MetaClass Self, [In] string AName)
	{
		return TObjectHelper.MethodAddress((_TClass)(Self), AName);
	}

	[TMethod(4)]
	public static string MethodName(MetaClass Self, System.Reflection.MemberInfo ACode)
	{
		return TObjectHelper.MethodName((_TClass)(Self), ACode);
	}

	public object FieldAddress([In] string AName)
	{
		return TObjectHelper.FieldAddress(this, AName);
	}

	public void Dispatch(ref object Message)
	{
		TObjectHelper.Dispatch(this, ref Message);
	}

	static TCRConnectionParameters()
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.CRConnectionPool).TypeHandle);
	}

	[System.CLSCompliant(false), System.Runtime.InteropServices.ComVisible(false)]
	public partial class MetaClass : _TClass
	{
		
		public MetaClass() : base()
		{
			// Records which type this metaclass describes.
			FInstanceTypeHandle = typeof(TCRConnectionParameters).TypeHandle;
		}

		static MetaClass()
		{
			// The shared metaclass instance is created first, and only then is the owning type's
			// class constructor forced to run.
			Instance = new TCRConnectionParameters.MetaClass();
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCRConnectionParameters).TypeHandle);
		}

		public virtual object CreateInstance()
		{
			// Uses the public constructor, so each new instance starts with MaxPoolSize 100.
			object result = new TCRConnectionParameters();
			return result;
		}
	}
}
}
