/*
 * Gives static access to a TScSSHClient's client registration and its TSshClientForwarder, with
 * each call passing straight to the given Obj instance. It also offers object-style type queries
 * that are routed through TObjectHelper. A static constructor makes ScSSHClient's type initializer
 * run before any member here is first used, so that type's static state is set up first.
 */
using Borland.Delphi;
using Borland.Delphi.System;
using Borland.Vcl;
using JallaRel.SecureBridge.Units;
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace JallaRel.SecureBridge
{
	/// <summary>Corresponds to Delphi type: JallaRel.SecureBridge.ScSSHClient.TScClientUtils</summary>
	[TUnitName("JallaRel.SecureBridge.ScSSHClient")]
	public partial class TScClientUtils
	{
		/// <summary>
		/// Passes the client and its connect-change callback to Obj.RegisterClient, and
		/// UnRegisterClient below passes the same client back to be removed.
		/// </summary>
		[TMethod(4u)]
		public static void RegisterClient(ClientClass Self, TScSSHClient Obj, object Client, TScConnectChangeEvent Event)
		{
			Obj.RegisterClient(Client, Event);
		}
		[TMethod(4u)]
		public static void UnRegisterClient(ClientClass Self, TScSSHClient Obj, object Client)
		{
			Obj.UnRegisterClient(Client);
		}
		/// <summary>
		/// Reads Obj's SshClient property, and SetSshClient below writes it, with no checks on the
		/// value in either direction.
		/// </summary>
		[TMethod(4u)]
		public static TSshClientForwarder GetSshClient(ClientClass Self, TScSSHClient Obj)
		{
			return Obj.SshClient;
		}
		[TMethod(4u)]
		public static void SetSshClient(ClientClass Self, TScSSHClient Obj, TSshClientForwarder SshClient)
		{
			Obj.SshClient = SshClient;
		}
		public void Free()
		{
			TObjectHelper.Free(this);
		}
		[return: TAliasType(typeof(ClassReference))]
		public ClassReference ClassType()
		{
			return TObjectHelper.ClassType(this);
		}
		/// <summary>
		/// The class queries below cast Self to ClassReference and delegate to TObjectHelper, so
		/// they describe the class passed in rather than this instance.
		/// </summary>
		[TMethod(4u)]
		public static string ClassName(ClientClass Self)
		{
			return TObjectHelper.ClassName ((ClassReference)Self);
		}
		[TMethod(4u)]
		public static bool ClassNameIs(ClientClass Self, [In] string Name)
		{
			return TObjectHelper.ClassNameIs ((ClassReference)Self, Name);
		}
		[TMethod(4u)]
		[return: TAliasType(typeof(ClassReference))]
		public static ClassReference ClassParent(ClientClass Self)
		{
			return TObjectHelper.ClassParent ((ClassReference)Self);
		}
		[TMethod(4u)]
		public static Type ClassInfo(ClientClass Self)
		{
			return TObjectHelper.ClassInfo ((ClassReference)Self);
		}
		[TMethod(4u)]
		public static bool InheritsFrom(ClientClass Self, ClassReference AClass)
		{
			return TObjectHelper.InheritsFrom ((ClassReference)Self, AClass);
		}
		[TMethod(4u)]
		public static MemberInfo MethodAddress(ClientClass Self, [In] string AName)
		{
			return TObjectHelper.MethodAddress ((ClassReference)Self, AName);
		}
		[TMethod(4u)]
		public static string MethodName(ClientClass Self, MemberInfo ACode)
		{
			return TObjectHelper.MethodName ((ClassReference)Self, ACode);
		}
		public object FieldAddress([In] string AName)
		{
			return TObjectHelper.FieldAddress (this, AName);
		}
		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch (this, ref Message);
		}
		/// <summary>
		/// RuntimeHelpers.RunClassConstructor runs a type initializer at most once, so this only
		/// makes sure ScSSHClient's initializer has run before this type is used.
		/// </summary>
		static TScClientUtils()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScSSHClient).TypeHandle);
		}
	}
}
