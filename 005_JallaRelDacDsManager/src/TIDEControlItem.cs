/*
 * Holds one control entry's image, mask, control name and package name, and exposes them through
 * the IDsmIDEControlItem interface methods, which forward to protected members. Assigning Image
 * copies the source bitmap into an owned bitmap. If the source is larger than 16 pixels each way,
 * it then swaps the bottom-left pixel's colour with white, and only then takes the mask from the
 * result. The constructor creates both bitmaps and Dispose releases them once. The nested meta
 * class records the item type and can build new instances.
 */
using System.Drawing;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
namespace JallaRel.Dac.DsManager {
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DsManager.DsmIDECntrlList")]
	public partial class TIDEControlItem : System.MarshalByRefObject, IDsmIDEControlItem, System.IDisposable, Borland.Vcl.__n55dcf512b8b3d981086a5e3e {
		/// <summary>
		/// Value must not be null, because its Height and Width are read after the copy. The order
		/// matters: the colour swap works on the copy in FBitmap, and the mask handle is taken only
		/// afterwards, so the mask reflects the swapped colours.
		/// </summary>
		internal void SetBitmap([System.Runtime.InteropServices.In] TBitmap Value) {
			FBitmap.Assign(Value);
			// Both sides must be greater than 16. A 16x16 source skips the swap because 16 is not
			// greater than 16, a 32x16 source also skips it, and a 24x24 source gets it.
			if ((Value.Height > 16) && (Value.Width > 16))
				TIDEControlItem.ApplyTransparency(this, 16, 16);
			FMask.Handle = FBitmap.MaskHandle;
		}
		[return: Borland.Vcl.HBITMAP]
		protected internal uint GetImage() {
			// Returns the handle of the owned FBitmap copy, so callers see the image after any
			// colour swap done in SetBitmap.
			uint Result = Image.Handle;
			return Result;
		}
		/// <summary>
		/// The explicit interface implementations forward to the protected members, so the
		/// interface and the class give the same results.
		/// </summary>
		uint IDsmIDEControlItem.GetImage() { return this.GetImage(); }
		protected internal void GetControlName(out string Name) {
			Name = ControlName;
		}
		void IDsmIDEControlItem.GetControlName(out string Name) { this.GetControlName(out Name); }
		protected internal void GetPackageName(out string Name) {
			Name = PackageName;
		}
		void IDsmIDEControlItem.GetPackageName(out string Name) { this.GetPackageName(out Name); }
		/// <summary>
		/// Runs the persistent helper setup first, then creates the two bitmaps that SetBitmap, the
		/// properties and Dispose expect to exist.
		/// </summary>
		public TIDEControlItem() {
			Borland.Vcl.TPersistentHelper.Create(this);
			FBitmap = new TBitmap();
			FMask = new TBitmap();
		}
		/// <summary>
		/// The Disposed_ flag makes repeated calls harmless, because the bitmaps are freed on the
		/// first call only.
		/// </summary>
		public virtual void Dispose() {
			if (!Disposed_) {
				FBitmap.Free();
				FMask.Free();
				Disposed_ = true;
			}
		}
		[System.ComponentModel.BrowsableAttribute(false)]
		public TBitmap Image {
			get {
				TBitmap Result = FBitmap;
				return Result;
			}
			[param: System.Runtime.InteropServices.In]
			set {
				SetBitmap(value);
			}
		}
		[System.ComponentModel.BrowsableAttribute(false)]
		public TBitmap MaskImage {
			get {
				TBitmap Result = FMask;
				return Result;
			}
		}
		[System.ComponentModel.BrowsableAttribute(false)]
		public string ControlName {
			get {
				string Result = FControlName;
				return Result;
			}
			set {
				FControlName = value;
			}
		}
		[System.ComponentModel.BrowsableAttribute(false)]
		public string PackageName {
			get {
				string Result = FPackageName;
				return Result;
			}
			set {
				FPackageName = value;
			}
		}
		/// <summary>
		/// These persistence members delegate to TPersistentHelper, and the explicit
		/// implementations route the helper interface back to the overridable virtual versions.
		/// </summary>
		protected internal virtual void AssignTo(System.MarshalByRefObject Dest) { Borland.Vcl.TPersistentHelper.AssignTo(this, Dest); }
		void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.AssignTo(System.MarshalByRefObject Dest) { this.AssignTo(Dest); }
		protected internal virtual void DefineProperties(Borland.Vcl.TFiler Filer) { Borland.Vcl.TPersistentHelper.DefineProperties(this, Filer); }
		void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.DefineProperties(TFiler Filer) { this.DefineProperties(Filer); }
		protected internal virtual System.MarshalByRefObject GetOwner() { return Borland.Vcl.TPersistentHelper.GetOwner(this); }
		System.MarshalByRefObject Borland.Vcl.__n55dcf512b8b3d981086a5e3e.GetOwner() { return this.GetOwner(); }
		public virtual void Assign(System.MarshalByRefObject Source) { Borland.Vcl.TPersistentHelper.Assign(this, Source); }
		public virtual string GetNamePath() { return Borland.Vcl.TPersistentHelper.GetNamePath(this); }
		public virtual Borland.Vcl.IDesignerNotify GetRootDesigner() { return Borland.Vcl.TPersistentHelper.GetRootDesigner(this); }
		public void Free() {
			Borland.Delphi.TObjectHelper.Free(this);
		}
		#pragma warning disable 1591
		[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
		public Borland.Delphi.__na21253d601aa31a4612b438b ClassType() { return Borland.Delphi.TObjectHelper.ClassType(this); }
		[Borland.Delphi.TMethodAttribute(4)]
		public static string ClassName(TIDEControlItemMeta Self) { return Borland.Delphi.TObjectHelper.ClassName(Self); }
		[Borland.Delphi.TMethodAttribute(4)]
		public static bool ClassNameIs(TIDEControlItemMeta Self, [System.Runtime.InteropServices.In] string Name) { return Borland.Delphi.TObjectHelper.ClassNameIs(Self, Name); }
		[Borland.Delphi.TMethodAttribute(4)]
		[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
		public static Borland.Delphi.__na21253d601aa31a4612b438b ClassParent(TIDEControlItemMeta Self) { return Borland.Delphi.TObjectHelper.ClassParent(Self); }
		[Borland.Delphi.TMethodAttribute(4)]
		public static System.Type ClassInfo(TIDEControlItemMeta Self) { return Borland.Delphi.TObjectHelper.ClassInfo(Self); }
		[Borland.Delphi.TMethodAttribute(4)]
		public static bool InheritsFrom(TIDEControlItemMeta Self, Borland.Delphi.__na21253d601aa31a4612b438b AClass) { return Borland.Delphi.TObjectHelper.InheritsFrom(Self, AClass); }
		[Borland.Delphi.TMethodAttribute(4)]
		public static System.Reflection.MemberInfo MethodAddress(TIDEControlItemMeta Self, [System.Runtime.InteropServices.In] string AName) { return Borland.Delphi.TObjectHelper.MethodAddress(Self, AName); }
		[Borland.Delphi.TMethodAttribute(4)]
		public static string MethodName(TIDEControlItemMeta Self, System.Reflection.MemberInfo ACode) { return Borland.Delphi.TObjectHelper.MethodName(Self, ACode); }
		public object FieldAddress([System.Runtime.InteropServices.In] string AName) { return Borland.Delphi.TObjectHelper.FieldAddress(this, AName); }
		public void Dispatch(ref object Message) { Borland.Delphi.TObjectHelper.Dispatch(this, ref Message); }
		#pragma warning restore 1591
		/// <summary>
		/// Forces the DsmIDECntrlList unit's class constructor to run before this type is first
		/// used, so unit-level initialization is in place.
		/// </summary>
		static TIDEControlItem() {
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.DsmIDECntrlList).TypeHandle);
		}
		/// <summary>
		/// Replaces every pixel equal to Mask with Color, walking column by column. Each end bound
		/// is raised by one so the do-while stops when the counter reaches it. For a width of 3,
		/// lastX goes from 2 to 3 and x visits 0, 1 and 2. A zero width or height gives a bound of
		/// -1, which fails the check, so no pixel is read.
		/// </summary>
		private static void ReplaceColor([System.Runtime.InteropServices.In] TIDEControlItem Self, Borland.Vcl.TColor Color, Borland.Vcl.TColor Mask) {
			int firstX = default(int);
			int y, lastY, x;
			int lastX = Self.FBitmap.Width - 1;
			x = firstX;
			if (lastX >= x) {
				lastX++;
				do {
					int firstY = default(int);
					lastY = Self.FBitmap.Height - 1;
					y = firstY;
					if (lastY >= y) {
						lastY++;
						do {
							if (Self.FBitmap.Canvas.get_Pixels(x, y) == Mask)
								Self.FBitmap.Canvas.set_Pixels(x, y, Color);
							y++;
						}
						while (y != lastY);
					}
					x++;
				}
				while (x != lastX);
			}
		}
		/// <summary>
		/// Swaps two colours: the bottom-left pixel's colour becomes white and existing white
		/// becomes that colour. Each pixel is examined once, so the two colours are exchanged
		/// rather than merged. If the corner pixel is already white, nothing changes.
		/// </summary>
		private static void ApplyTransparency([System.Runtime.InteropServices.In] TIDEControlItem Self, int X, int Y) {
			// The reference colour is read once from the bottom-left pixel before any writes, so
			// later writes cannot change what is matched. SetBitmap calls this only when both
			// sides exceed 16.
			Borland.Vcl.TColor Mask = Self.FBitmap.Canvas.get_Pixels(0, Self.FBitmap.Height - 1);
			for (int px = 0; px < Self.FBitmap.Width; px++)
				for (int py = 0; py < Self.FBitmap.Height; py++) {
					// Each pixel is read and written through the canvas one at a time, so the cost
					// grows with width times height.
					Borland.Vcl.TColor pixel = Self.FBitmap.Canvas.get_Pixels(px, py);
					if (pixel == Mask)
						Self.FBitmap.Canvas.set_Pixels(px, py, (TColor)0xFFFFFF);
					else if (pixel == (TColor)0xFFFFFF)
						Self.FBitmap.Canvas.set_Pixels(px, py, Mask);
				}
		}
		[System.Runtime.InteropServices.ComVisibleAttribute(false)]
		[System.CLSCompliantAttribute(false)]
		public class TIDEControlItemMeta : Borland.Delphi.__na21253d601aa31a4612b438b {
			public TIDEControlItemMeta()
			: base() {
				FInstanceTypeHandle = typeof(TIDEControlItem).TypeHandle;
			}
			#pragma warning disable 1591
			static TIDEControlItemMeta() {
				bi = new TIDEControlItem.TIDEControlItemMeta();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIDEControlItem).TypeHandle);
			}
			#pragma warning restore 1591
			#pragma warning disable 1591
			/// <summary>
			/// Returns a new TIDEControlItem made by the parameterless constructor, so the result
			/// already owns both bitmaps.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307() { object Result = new TIDEControlItem(); return Result; }
			#pragma warning restore 1591
		}
	}
}
