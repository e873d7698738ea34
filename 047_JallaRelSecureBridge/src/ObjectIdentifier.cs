/*
 * Holds an object identifier string together with a friendly name and keeps the two paired.
 * Setting either one through its property or setter looks up the other in BaseStorage. The other
 * is overwritten only when the lookup returns a non-empty string. Each lookup gets an unmanaged
 * copy of the string, and that copy is freed in a finally block. The remaining members forward
 * type queries and lifetime calls to TObjectHelper.
 */
namespace JallaRel.SecureBridge
{
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	[global::Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScBridge")]
	public partial class ObjectIdentifier
	{
		/// <summary>
		/// The identifier string, which SetFriendlyName replaces only when the name lookup finds a
		/// match.
		/// </summary>
		internal string FValue;

		/// <summary>
		/// This stays null after construction unless OIdToName recognises the identifier.
		/// </summary>
		internal string FFriendlyName;

		internal void SetValue([global::System.Runtime.InteropServices.In] string Value)
		{
			this.FValue = Value;
			string Name;
			// OIdToName receives an unmanaged ANSI copy of Value, and the finally block frees it
			// even if the lookup throws.
			global::System.IntPtr nativeOId = global::System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(Value);
			try
			{
				Name = global::JallaRel.SecureBridge.Units.ScBridge.BaseStorage.OIdToName(nativeOId);
				// A null or empty result leaves the previous friendly name in place.
				if (!string.IsNullOrEmpty(Name))
				{
					this.FFriendlyName = Name;
				}
			}
			finally
			{
				global::System.Runtime.InteropServices.Marshal.FreeHGlobal(nativeOId);
			}
		}

		internal void SetFriendlyName([global::System.Runtime.InteropServices.In] string Value)
		{
			this.FFriendlyName = Value;
			string OId;
			// NameToOId receives the name as an unmanaged UTF-16 copy, unlike the ANSI copy used
			// for identifiers.
			global::System.IntPtr nativeName = global::System.Runtime.InteropServices.Marshal.StringToHGlobalUni(this.FFriendlyName);
			try
			{
				OId = global::JallaRel.SecureBridge.Units.ScBridge.BaseStorage.NameToOId(nativeName);
				// If the name is unknown, FValue keeps its previous identifier even though
				// FFriendlyName already holds the new name.
				if (!string.IsNullOrEmpty(OId))
				{
					this.FValue = OId;
				}
			}
			finally
			{
				global::System.Runtime.InteropServices.Marshal.FreeHGlobal(nativeName);
			}
		}

		/// <summary>
		/// This is hidden from design-time property browsers, and setting it also refreshes
		/// FriendlyName through the lookup.
		/// </summary>
		[global::System.ComponentModel.Browsable(false)]
		public string Value
		{
			get
			{
				return this.FValue;
			}
			[param: global::System.Runtime.InteropServices.In]
			set
			{
				this.SetValue(value);
			}
		}

		/// <summary>
		/// Setting this also looks up the matching identifier and may replace Value.
		/// </summary>
		[global::System.ComponentModel.Browsable(false)]
		public string FriendlyName
		{
			get
			{
				return this.FFriendlyName;
			}
			[param: global::System.Runtime.InteropServices.In]
			set
			{
				this.SetFriendlyName(value);
			}
		}

		/// <summary>
		/// The constructor goes through SetValue, so the friendly name is resolved at construction.
		/// </summary>
		public ObjectIdentifier([global::System.Runtime.InteropServices.In] string Value)
		{
			this.SetValue(Value);
		}

		/// <summary>
		/// This runs the ScBridge unit's static constructor before this class is first used.
		/// </summary>
		static ObjectIdentifier()
		{
			global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.SecureBridge.Units.ScBridge).TypeHandle);
		}

		/// <summary>
		/// These members forward to TObjectHelper with this instance or the OidFactory Self
		/// reference.
		/// </summary>
		public void Free()
		{
			global::Borland.Delphi.TObjectHelper.Free(this);
		}

		[return: global::Borland.Delphi.TAliasType(typeof(global::Borland.Delphi.ClassReference))]
		public global::Borland.Delphi.ClassReference ClassType()
		{
			return global::Borland.Delphi.TObjectHelper.ClassType(this);
		}

		[global::Borland.Delphi.TMethod(global::Borland.Delphi.TMethodKinds.mkClass)]
		public static string ClassName(global::JallaRel.SecureBridge.ObjectIdentifier.OidFactory Self)
		{
			return global::Borland.Delphi.TObjectHelper.ClassName(Self);
		}

		[global::Borland.Delphi.TMethod(global::Borland.Delphi.TMethodKinds.mkClass)]
		public static bool ClassNameIs(global::JallaRel.SecureBridge.ObjectIdentifier.OidFactory Self, [global::System.Runtime.InteropServices.In] string Name)
		{
			return global::Borland.Delphi.TObjectHelper.ClassNameIs(Self, Name);
		}

		[return: global::Borland.Delphi.TAliasType(typeof(global::Borland.Delphi.ClassReference))]
		[global::Borland.Delphi.TMethod(global::Borland.Delphi.TMethodKinds.mkClass)]
		public static global::Borland.Delphi.ClassReference ClassParent(global::JallaRel.SecureBridge.ObjectIdentifier.OidFactory Self)
		{
			return global::Borland.Delphi.TObjectHelper.ClassParent(Self);
		}

		[global::Borland.Delphi.TMethod(global::Borland.Delphi.TMethodKinds.mkClass)]
		public static global::System.Type ClassInfo(global::JallaRel.SecureBridge.ObjectIdentifier.OidFactory Self)
		{
			return global::Borland.Delphi.TObjectHelper.ClassInfo(Self);
		}

		[global::Borland.Delphi.TMethod(global::Borland.Delphi.TMethodKinds.mkClass)]
		public static bool InheritsFrom(global::JallaRel.SecureBridge.ObjectIdentifier.OidFactory Self, global::Borland.Delphi.ClassReference AClass)
		{
			return global::Borland.Delphi.TObjectHelper.InheritsFrom(Self, AClass);
		}

		[global::Borland.Delphi.TMethod(global::Borland.Delphi.TMethodKinds.mkClass)]
		public static global::System.Reflection.MemberInfo MethodAddress(global::JallaRel.SecureBridge.ObjectIdentifier.OidFactory Self, [global::System.Runtime.InteropServices.In] string AName)
		{
			return global::Borland.Delphi.TObjectHelper.MethodAddress(Self, AName);
		}

		[global::Borland.Delphi.TMethod(global::Borland.Delphi.TMethodKinds.mkClass)]
		public static string MethodName(global::JallaRel.SecureBridge.ObjectIdentifier.OidFactory Self, global::System.Reflection.MemberInfo ACode)
		{
			return global::Borland.Delphi.TObjectHelper.MethodName(Self, ACode);
		}

		public object FieldAddress([global::System.Runtime.InteropServices.In] string AName)
		{
			return global::Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref object Message)
		{
			global::Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
		}
	}

}
