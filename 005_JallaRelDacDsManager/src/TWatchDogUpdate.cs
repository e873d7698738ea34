/*
 * Defers an update of a dataset entry: the constructor stores the entry, its list and the
 * requested update kinds, then starts a 300 ms timer. On the first tick the timer is switched off
 * and the requested updates run. Field definitions are refreshed along the descendant chain, the
 * component name is re-read, and the object then frees itself. Once created, the object ends its
 * own life, and Dispose frees the timer only once.
 */
namespace JallaRel.Dac.DsManager {
	using Borland.Delphi;
	using System;
	using System.ComponentModel;
	using Borland.Vcl;
	using JallaRel.Dac;
	using Borland.Vcl.Design.DbRtl;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DsManager.DsmClasses")]
	public partial class TWatchDogUpdate : System.IDisposable {
		internal TUpdateKinds FUpdateKinds;
		internal TTimer FTimer;
		protected internal bool Disposed_ = false;
		/// <summary>
		/// Disabling the timer first stops a later tick from repeating the work before Free runs.
		/// </summary>
		protected internal virtual void OnTimer(object Sender) {
			FTimer.Enabled = false;
			try {
				if ((FUpdateKinds & TUpdateKinds.ukFieldDefs) != 0) {
					// The walk starts at the first descendant, not at FDataSetAttr itself, and
					// follows Descendant links until null; with no descendant nothing is
					// refreshed.
					TDataSetAttr Child = FDataSetAttr.Descendant;
					if (Child != null)
						do {
							FDataSetList.InternalUpdateFieldDefs(Child, true, false);
							Child = Child.Descendant;
						}
						while (Child != null);
				}
				// The null check on Component keeps the name reads below from running when no
				// component is attached.
				if (((FUpdateKinds & TUpdateKinds.ukComponentName) != 0) && (FDataSetAttr.Component != null)) {
					FDataSetAttr.SetComponentName(Borland.Vcl.TComponentHelper.get_Name(FDataSetAttr.Component));
					// The current name is passed as both the old and the new name, so the rename
					// notification carries the same value twice.
					FDataSetList.DoComponentRename(this, FDataSetAttr.Component,
						Borland.Vcl.TComponentHelper.get_Name(FDataSetAttr.Component), Borland.Vcl.TComponentHelper.get_Name(FDataSetAttr.Component));
				}
			}
			catch (Exception E) {
				// Any exception, including a non-CLS one wrapped by the runtime, is stored in the
				// runtime's exception variable and cleared at once. Nothing escapes the timer
				// event, and Free below still runs.
				System.Runtime.CompilerServices.RuntimeWrappedException e = E as System.Runtime.CompilerServices.RuntimeWrappedException;
				Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = e != null ? e.WrappedException : E;
				Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
			}
			// Freeing here ends the object from inside its own timer event, so its creator does
			// not need to keep or free it.
			Free();
		}
		public TWatchDogUpdate(TDataSetAttr DataSetAttr, TDataSetList DataSetList, TUpdateKinds UpdateKinds) {
			FUpdateKinds = UpdateKinds;
			FDataSetAttr = DataSetAttr;
			FDataSetList = DataSetList;
			// The timer has no owner, so this object frees it in Dispose.
			FTimer = new TTimer((System.ComponentModel.Component)null);
			FTimer.Interval = 300;
			FTimer.OnTimer = OnTimer;
			FTimer.Enabled = true;
		}
		public virtual void Dispose() {
			if (!Disposed_) {
				FTimer.Free();
				Disposed_ = true;
			}
		}
		public void Free() {
			Borland.Delphi.TObjectHelper.Free(this);
		}
		#pragma warning disable 1591
		[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
		public Borland.Delphi.__na21253d601aa31a4612b438b ClassType() { return Borland.Delphi.TObjectHelper.ClassType(this); }
		[Borland.Delphi.TMethodAttribute(4)]
		public static string ClassName(ah Self) { return Borland.Delphi.TObjectHelper.ClassName(Self); }
		[Borland.Delphi.TMethodAttribute(4)]
		public static bool ClassNameIs(ah Self, [System.Runtime.InteropServices.In] string Name) { return Borland.Delphi.TObjectHelper.ClassNameIs(Self, Name); }
		[Borland.Delphi.TMethodAttribute(4)]
		[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
		public static Borland.Delphi.__na21253d601aa31a4612b438b ClassParent(ah Self) { return Borland.Delphi.TObjectHelper.ClassParent(Self); }
		[Borland.Delphi.TMethodAttribute(4)]
		public static System.Type ClassInfo(ah Self) { return Borland.Delphi.TObjectHelper.ClassInfo(Self); }
		[Borland.Delphi.TMethodAttribute(4)]
		public static bool InheritsFrom(ah Self, Borland.Delphi.__na21253d601aa31a4612b438b AClass) { return Borland.Delphi.TObjectHelper.InheritsFrom(Self, AClass); }
		[Borland.Delphi.TMethodAttribute(4)]
		public static System.Reflection.MemberInfo MethodAddress(ah Self, [System.Runtime.InteropServices.In] string AName) { return Borland.Delphi.TObjectHelper.MethodAddress(Self, AName); }
		[Borland.Delphi.TMethodAttribute(4)]
		public static string MethodName(ah Self, System.Reflection.MemberInfo ACode) { return Borland.Delphi.TObjectHelper.MethodName(Self, ACode); }
		public object FieldAddress([System.Runtime.InteropServices.In] string AName) { return Borland.Delphi.TObjectHelper.FieldAddress(this, AName); }
		public void Dispatch(ref object Message) { Borland.Delphi.TObjectHelper.Dispatch(this, ref Message); }
		#pragma warning restore 1591
		/// <summary>
		/// Runs the DsmClasses unit's class constructor before this type is first used.
		/// </summary>
		static TWatchDogUpdate() {
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.DsmClasses).TypeHandle);
		}
	}
}
