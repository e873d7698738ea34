/*
 * Provides design-time helpers for SecureBridge components: TScClientList lets a designer pick one
 * component of a given class, and TScStorageEditor adds an Edit verb that opens a storage form on
 * the Keys property. GetClient asks the designer for component names of the type returned by
 * GetClientType, passing StrProc as the name callback, then branches on the number of entries in
 * Items. With none it returns null, with one it returns that component directly, and with more it
 * opens a small modal list near the component. The list box handlers end that list by setting
 * ModalResult, and a Windows helper class wraps global atom calls and PostMessage.
 */
namespace JallaRel.SecureBridge.Design
{
	using System.ComponentModel;
	using System;
	using System.Reflection;
	using Borland.Vcl.Design;
	using Borland.Vcl;
	using Borland.Studio.Vcl.Design;
	using Borland.Vcl.Units;
	using System.Runtime.InteropServices;
	using Borland.Delphi.Units;
	using System = global::System;  // the System unit class imported above would hide the namespace
	
	[global::Borland.Delphi.TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
	public abstract partial class TScClientList : IDisposable
	{
		
		
		/// <summary>
		/// Set by Dispose so that a second call does not free Items again.
		/// </summary>
		protected internal bool Disposed_;
		/// <summary>
		/// Holds the names of candidate components: created in the constructor, freed in Dispose,
		/// and indexed in step with the list box in GetClient.
		/// </summary>
		protected internal TStrings Items;
		/// <summary>
		/// Only set while GetClient shows the chooser; the key and double-click handlers cast it to
		/// set ModalResult, which ends ShowModal.
		/// </summary>
		protected internal TForm Form;
		
		internal void ListBoxDblClick(System.Object Sender)
		{
			((TCustomForm) Form).ModalResult = TModalResult.mrOk;
		}
		
		/// <summary>
		/// Enter (13) confirms and Escape (27) cancels; for any other key this handler changes
		/// nothing.
		/// </summary>
		internal void ListBoxKeyPress(System.Object Sender, ref System.Char Key)
		{
			switch ((char) Key)
			{
				case (char) 13:
					((TCustomForm) Form).ModalResult = TModalResult.mrOk;
					break;
				
				case (char) 27:
					((TCustomForm) Form).ModalResult = TModalResult.mrCancel;
					break;
				
			}
		}
		
		protected internal void StrProc([In] System.String S)
		{
		}
		
		/// <summary>The class of the components the list offers.</summary>
		protected internal abstract Borland.Delphi.TClass GetClientType();

		public TScClientList()
		{
			this.Items = new TStringList();
		}
		
		public virtual void Dispose()
		{
			if ( ! Disposed_)
			{
				this.Items.Free();
				Disposed_ = true;
			}
		}
		
		/// <summary>
		/// Returns the chosen component or null. With two or more names, the modal list starts on
		/// the first entry. The pick is read back from Items by the list box index, which matches
		/// because the list box items were assigned from Items.
		/// </summary>
		public Component GetClient(Component Component, IDesigner Designer)
		{
			Component Result = default(Component);
			TTypeData TypeData = new TTypeData(((object) GetClientType()).GetType());
			((IDesigner60) Designer).GetComponentNames(TypeData, this.StrProc);
			if (this.Items.Count == 0)
			{
				Result = null;
			}
			else if (this.Items.Count == 1)
			{
				Result = ((IDesigner60) Designer).GetComponent(this.Items[0]);
			}
			else
			{
				// The form has no owner, so it is freed explicitly after ShowModal returns.
				this.Form = new TForm(null);
				TListBox ListBox = new TListBox(this.Form);
				Form.BorderStyle = TFormBorderStyle.bsSizeToolWin;
				TPoint P = default(TPoint);
				if ((((IDesigner60) Designer).GetRoot() is TForm))
				{
					P = ((TControl) (((IDesigner60) Designer).GetRoot() as TForm)).BoundsRect.TopLeft;
				}
				else
				{
					// When the root is not a form, its DesignInfo is split: the low 16 bits give X
					// and the high 16 bits give Y.
					P = TPoint.Create((ushort) TComponentHelper.get_DesignInfo(((IDesigner60) Designer).GetRoot()), (ushort) (TComponentHelper.get_DesignInfo(((IDesigner60) Designer).GetRoot()) >> 16));
				}
				// Example: a root at (10, 20) and a component DesignInfo of 0x00640032 give Left =
				// 10 + 50 - 41 = 19 and Top = 20 + 100 - 5 = 115.
				Form.Left = P.X + (ushort) TComponentHelper.get_DesignInfo(Component) - 41;
				Form.Top = P.Y + (ushort) (TComponentHelper.get_DesignInfo(Component) >> 16) - 5;
				Form.Width = 124;
				Form.Height = 180;
				Form.Caption = "Client List";
				Form.InsertControl(ListBox);
				ListBox.Items.Assign((global::System.MarshalByRefObject) this.Items);
				ListBox.Align = TAlign.alClient;
				ListBox.ItemIndex = 0;
				ListBox.OnDblClick = this.ListBoxDblClick;
				ListBox.OnKeyPress = this.ListBoxKeyPress;
				if (((TCustomForm) Form).ShowModal() == (int) TModalResult.mrOk)
				{
					Result = ((IDesigner60) Designer).GetComponent(this.Items[ListBox.ItemIndex]);
				}
				else
				{
					Result = null;
				}
				((TControl) Form).Free();
			}
			return Result;
		}
		
		/// <summary>
		/// Free and the helpers below forward unchanged to TObjectHelper, passing this or Self.
		/// </summary>
		public void Free()
		{
			global::Borland.Delphi.TObjectHelper.Free(this);
		}
		
		public global::Borland.Delphi.__na21253d601aa31a4612b438b ClassType()
		{
			return global::Borland.Delphi.TObjectHelper.ClassType(this);
		}
		
		public static System.String ClassName(global::Borland.Delphi.__na21253d601aa31a4612b438b Self)
		{
			return global::Borland.Delphi.TObjectHelper.ClassName(Self);
		}
		
		public static System.Boolean ClassNameIs(global::Borland.Delphi.__na21253d601aa31a4612b438b Self, [In] System.String Name)
		{
			return global::Borland.Delphi.TObjectHelper.ClassNameIs(Self, Name);
		}
		
		public static global::Borland.Delphi.__na21253d601aa31a4612b438b ClassParent(global::Borland.Delphi.__na21253d601aa31a4612b438b Self)
		{
			return global::Borland.Delphi.TObjectHelper.ClassParent(Self);
		}
		
		public static Type ClassInfo(global::Borland.Delphi.__na21253d601aa31a4612b438b Self)
		{
			return global::Borland.Delphi.TObjectHelper.ClassInfo(Self);
		}
		
		public static System.Boolean InheritsFrom(global::Borland.Delphi.__na21253d601aa31a4612b438b Self, global::Borland.Delphi.__na21253d601aa31a4612b438b AClass)
		{
			return global::Borland.Delphi.TObjectHelper.InheritsFrom(Self, AClass);
		}
		
		public static MemberInfo MethodAddress(global::Borland.Delphi.__na21253d601aa31a4612b438b Self, [In] System.String AName)
		{
			return global::Borland.Delphi.TObjectHelper.MethodAddress(Self, AName);
		}
		
		public static System.String MethodName(global::Borland.Delphi.__na21253d601aa31a4612b438b Self, MemberInfo ACode)
		{
			return global::Borland.Delphi.TObjectHelper.MethodName(Self, ACode);
		}
		
		public System.Object FieldAddress([In] System.String AName)
		{
			return global::Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
		}
		
		public void Dispatch(ref System.Object Message)
		{
			global::Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
		}
		
		/// <summary>
		/// Forces the ScDesign unit class constructor to run before this type is used, so the
		/// unit's initialization happens first.
		/// </summary>
		static TScClientList()
		{
			global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.ScDesign).TypeHandle);
		}
		
	}
	
	
	[global::Borland.Delphi.TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
	public class TScStorageEditor : TComponentEditor
	{
		
		/// <summary>
		/// Exposes exactly one verb, which is why GetVerb and ExecuteVerb ignore Index.
		/// </summary>
		public override System.Int32 GetVerbCount()
		{
			int Result = 0;
			Result = 1;
			return Result;
		}
		
		public override System.String GetVerb(System.Int32 Index)
		{
			string Result = default(string);
			Result = "Edit";
			return Result;
		}
		
		public override void ExecuteVerb(System.Int32 Index)
		{
			// The form is created without an owner; the finally block frees it even if ShowModal
			// throws.
			TScStorageForm Form = new TScStorageForm(null);
			try
			{
				// Opens the editor on the Keys property of the component being edited.
				Form.InitialProperty = "Keys";
				Form.Component = this.Component;
				Form.ShowModal();
			}
			finally
			{
				((TControl) Form).Free();
			}
		}
		
		/// <summary>
		/// Runs the ScDesign unit initialization first, in the same way as TScClientList.
		/// </summary>
		static TScStorageEditor()
		{
			global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.ScDesign).TypeHandle);
		}
		
		public TScStorageEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
		{
		}
		
	}
	
}

namespace Borland.Vcl.Units
{
	using System;
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using Borland.Delphi;
	
	internal sealed class Windows
	{
		
		/// <summary>
		/// Atom calls go to GlobalAtoms rather than the Win32 API; PostMessage is the only native
		/// call here.
		/// </summary>
		internal static System.UInt16 GlobalAddAtom([In] global::System.String lpString) => global::Borland.Vcl.GlobalAtoms.Add(lpString);
		
		internal static System.UInt16 GlobalDeleteAtom(System.UInt16 nAtom) => global::Borland.Vcl.GlobalAtoms.Delete(nAtom);
		
		internal static System.UInt16 GlobalFindAtom([In] global::System.String lpString) => global::Borland.Vcl.GlobalAtoms.Find(lpString);
		
		/// <summary>
		/// SetLastError lets callers read the Win32 error through Marshal.GetLastWin32Error after a
		/// false return. CharSet.Auto picks the Unicode or ANSI entry point by platform.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurity()]
		internal static extern LongBool PostMessage([Borland.Vcl.THandle] System.IntPtr hWnd, System.UInt32 Msg, [Borland.Vcl.THandle] System.IntPtr wParam, [Borland.Vcl.THandle] System.IntPtr lParam);
		
		/// <summary>
		/// Runs the System and Types unit class constructors before initialization_initialize, so
		/// their setup is in place first.
		/// </summary>
		static Windows()
		{
			global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
			global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
			global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Types).TypeHandle);
			initialization_initialize();
		}
		
		internal static void initialization_initialize()
		{
		}
		
		/// <summary>
		/// Records type aliases as private fields: BOOL maps to LongBool, and the handle and
		/// pointer names map to IntPtr.
		/// </summary>
		private class TypeAliases
		{
			
			private LongBool BOOL;
			private System.IntPtr LPCWSTR;
			private System.IntPtr PSID;
			private System.IntPtr PSECURITY_DESCRIPTOR;
			
			private System.IntPtr FARPROC;
			
			private System.IntPtr TFarProc;
			
			private System.IntPtr PROC_22;
			
			private System.IntPtr ENUMRESTYPEPROC;
			
			private System.IntPtr ENUMRESNAMEPROC;
			
			private System.IntPtr ENUMRESLANGPROC;
			
			private System.IntPtr TWinTrustSubject;
			
			private System.IntPtr HDEVNOTIFY;
			
		}
		
	}
	
}
