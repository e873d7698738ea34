using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Delphi;
using Borland.Vcl.Design;
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Design.Units;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge.Design.Units
{
	public sealed class ScReg
	{
		/// <summary>
		/// Runs the class constructors of every unit this one depends on before its own
		/// initialization, so their static state exists before Register or InitializeUnit touches
		/// it.
		/// </summary>
		static ScReg()
		{
			// Forcing this type's own class constructor from inside it does not run it twice; the
			// runtime treats a request already in progress on the same thread as satisfied.
			RuntimeHelpers.RunClassConstructor(typeof(ScReg).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
			// The component units must be initialized before Register reads their static
			// component-class references; otherwise those references could still be null when
			// passed to the palette.
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScBridge).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSSHClient).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSSHChannel).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSSHServer).TypeHandle);
#if SSL_CLIENT
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSSLClient).TypeHandle);
#endif
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScCryptoAPIStorage).TypeHandle);
			InitializeUnit();
		}
		
		/// <summary>
		/// Called by the IDE when the package loads. It adds eight components to the palette page
		/// named "SecureBridge", one RegisterComponents call each, in this order.
		/// </summary>
		public static void	Register()
		{
			// Every call repeats the same page name, so all eight components land on one palette
			// tab; changing one literal would split them onto a separate tab.
			string TMP7162 = "SecureBridge";
			// A one-element array because RegisterComponents takes an array of component classes;
			// the eight could equally go in a single eight-element array and one call.
			__na21253d601aa31a4612b438b[]	TMP7163 = new __na21253d601aa31a4612b438b[0+1];
			TMP7163[0] = new __na21253d601aa31a4612b438b(typeof(TScSSHClient));
			Borland.Vcl.Units.Classes.RegisterComponents( TMP7162, TMP7163);
			string TMP7164 = "SecureBridge";
			__na21253d601aa31a4612b438b[]	TMP7165 = new __na21253d601aa31a4612b438b[0+1];
			TMP7165[0] = new __na21253d601aa31a4612b438b(typeof(TScSSHChannel));
			Borland.Vcl.Units.Classes.RegisterComponents( TMP7164, TMP7165);
			string TMP7166 = "SecureBridge";
			__na21253d601aa31a4612b438b[]	TMP7167 = new __na21253d601aa31a4612b438b[0+1];
			TMP7167[0] = new __na21253d601aa31a4612b438b(typeof(TScSSHShell));
			Borland.Vcl.Units.Classes.RegisterComponents( TMP7166, TMP7167);
			string TMP7168 = "SecureBridge";
			__na21253d601aa31a4612b438b[]	TMP7169 = new __na21253d601aa31a4612b438b[0+1];
			TMP7169[0] = new __na21253d601aa31a4612b438b(typeof(TScSSHServer));
			Borland.Vcl.Units.Classes.RegisterComponents( TMP7168, TMP7169);
#if SSL_CLIENT
			string TMP7170 = "SecureBridge";
			__na21253d601aa31a4612b438b[]	TMP7171 = new __na21253d601aa31a4612b438b[0+1];
			TMP7171[0] = new __na21253d601aa31a4612b438b(typeof(TScSSLClient));
			Borland.Vcl.Units.Classes.RegisterComponents( TMP7170, TMP7171);
#endif
			string TMP7172 = "SecureBridge";
			__na21253d601aa31a4612b438b[]	TMP7173 = new __na21253d601aa31a4612b438b[0+1];
			TMP7173[0] = new __na21253d601aa31a4612b438b(typeof(TScFileStorage));
			Borland.Vcl.Units.Classes.RegisterComponents( TMP7172, TMP7173);
			string TMP7174 = "SecureBridge";
			__na21253d601aa31a4612b438b[]	TMP7175 = new __na21253d601aa31a4612b438b[0+1];
			TMP7175[0] = new __na21253d601aa31a4612b438b(typeof(TScRegStorage));
			Borland.Vcl.Units.Classes.RegisterComponents( TMP7174, TMP7175);
			string TMP7176 = "SecureBridge";
			__na21253d601aa31a4612b438b[]	TMP7177 = new __na21253d601aa31a4612b438b[0+1];
			TMP7177[0] = new __na21253d601aa31a4612b438b(typeof(TScCryptoAPIStorage));
			Borland.Vcl.Units.Classes.RegisterComponents( TMP7176, TMP7177);
		}
		/// <summary>
		/// Empty per-unit initialization hook; it runs last in the class constructor, after all
		/// dependency units are ready.
		/// </summary>
		public static void InitializeUnit()
		{
		}
	}
}

namespace JallaRel.SecureBridge.Design
{
	/// <summary>
	/// Layout is left to the runtime because the struct is never passed to unmanaged code as a
	/// fixed layout.
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	struct TMemoArray
	{
		public TWinControl[] MemoArr;
	}

#if SC_DESIGN_SKELETONS // empty repeats of the classes whose full copies are built
	/// <summary>
	/// The TUnitName attribute records the source unit each type belongs to, so several units'
	/// types can share this one namespace.
	/// </summary>
	[TUnitName("JallaRel.SecureBridge.Design.ScEditor")]
	public class TScEditorForm : TForm
	{
	}

	[TUnitName("JallaRel.SecureBridge.Design.ScEditor")]
	public class TDAMemo : TMemo
	{
	}

	[TUnitName("JallaRel.SecureBridge.Design.ScFrame")]
	public class TScFrame : TFrame
	{
	}

	public partial class TScTabEditorForm : TScEditorForm
	{
	}

	[TUnitName("JallaRel.SecureBridge.Design.ScColFrame")]
	public class TScColFrame : TScFrame
	{
	}

	[TUnitName("JallaRel.SecureBridge.Design.ScKeysFrame")]
	public class TScKeyEdit
	{
	}

	public partial class TScKeysFrame : TScColFrame
	{
	}

	/// <summary>
	/// Has no TUnitName attribute and is not public, so it is internal to this assembly, as is
	/// TScUserItem.
	/// </summary>
	class TScKeyItem : TCollectionItem
	{
	}

#endif

	/// <summary>
	/// The object inspector's editor of an SSH client's cipher and host key algorithm lists: opens the algorithms form
	/// on the collection, and tells the designer of a change the form saved.
	/// </summary>
	[TUnitName("JallaRel.SecureBridge.Design.ScCollectionEditor")]
	public class TScCollectionEditor : TStringProperty
	{
		public TScCollectionEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
		{
		}

		public override TPropertyAttributes GetAttributes() => TPropertyAttributes.paDialog | TPropertyAttributes.paReadOnly;

		public override string GetValue() => "(" + GetPropType().Name + ")";

		public override void Edit()
		{
			TScAlgorithmsForm Form = new TScAlgorithmsForm(null);
			try
			{
				Form.Collection = (TScCollection)GetObjectValue();
				if (Form.Collection is TScSSHHostKeyAlgorithms)
					Form.FCurType = typeof(TScAsymmetricAlgorithm);
#if SSL_CLIENT
				else if (Form.Collection is TScSSLCipherSuites)
					Form.FCurType = typeof(TScSSLCipherAlgorithm);
#endif
				else
					Form.FCurType = typeof(TScSymmetricAlgorithm);
				if (Form.ShowModal() == (int)TModalResult.mrOk)
					Modified();
			}
			finally
			{
				Form.Free();
			}
		}

		static TScCollectionEditor()
		{
			RuntimeHelpers.RunClassConstructor(typeof(ScCollectionEditor).TypeHandle);
		}
	}

#if SC_DESIGN_SKELETONS

	[TUnitName("JallaRel.SecureBridge.Design.ScCollectionEditor")]
	public class TScAlgorithmsForm : TScDualListEditorForm
	{
	}

	[TUnitName("JallaRel.SecureBridge.Design.ScUsersFrame")]
	public class TScUsersFrame : TScColFrame
	{
	}

	class TScUserItem : TCollectionItem
	{
	}

	[TUnitName("JallaRel.SecureBridge.Design.ScStorageEditor")]
	public class TScStorageForm : TScTabEditorForm
	{
	}

	[TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
	public class TScSSHDesignNotification : TScDesignNotification
	{
	}

	[TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
	public abstract partial class TScDesignNotification : IDesignNotification
	{
	}

	[TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
	public class TScSSHClientList : TScClientList
	{
	}

	[TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
	public class TScStorageDesignNotification : TScDesignNotification
	{
	}

	[TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
	public class TScStorageList : TScClientList
	{
	}

	[TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
	public abstract partial class TScClientList : IDisposable
	{
	}

	[TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
	public class TKeyNameEditor : TStringProperty
	{
	}

	[TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
	public class TScStorageEditor : TComponentEditor
	{
	}

	[TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
	public class TScRekeyLimitEditor : TStringProperty
	{
	}

	[TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
	public class TScPathEditor : TStringProperty
	{
	}
#endif
}
