/*
 * Builds lists of component classes that work with data, taken from the IDE's installed and
 * enabled packages, and declares the enums and event delegates that the module's designer
 * notifications use. TIDEControlList.Load first empties three interface lists. InternalLoad then
 * walks each component of each enabled package, classifies its class name with GetControlType, and
 * files a new TIDEControlItem into the dataset, field or component list. Each item keeps its class
 * name, its package display name, its own copy of a 16x16 icon and a mask bitmap. Callers reach
 * items through IDsmIDEControlItem and IDsmIDEControlList, which hand out raw bitmap handles. The
 * persistence and class-reference members of both classes pass straight through to
 * TPersistentHelper and TObjectHelper.
 */
namespace JallaRel.Dac.DsManager
{
	using Borland.Delphi;
	using System.Runtime.InteropServices;
	using System;
	using System.ComponentModel;
	using Borland.Vcl;
	using Borland.Vcl.Units;
	using Borland.Studio.ToolsAPI;
	using Borland.Vcl.Design;

	public enum TNodeDataType : byte { ndtDataSet, ndtField, ndtFieldDef, ndtBlank, ndtRoot, ndtForm, ndtConnection }

	#region Events

	public delegate void TNotifyChangeState(System.Object Sender, IOTAModule Module, System.String FormName, bool Active);

	public delegate void TNotifyComponentRenamed(System.Object Sender, TOTAHandle ComponentHandle, System.String OldName, System.String NewName);

	public delegate void TNotifyDesigner(System.Object Sender, IDesigner Designer);

	public delegate void TNotifyDesignerClosed(System.Object Sender, IDesigner Designer);

	public delegate void TNotifyDesignerInintialized(System.Object Sender, IDesigner Designer);

	public delegate void TNotifyItemDeleted(System.Object Sender, IDesigner ADesigner, System.MarshalByRefObject AItem);

	public delegate void TNotifyItemInserted(System.Object Sender, IDesigner ADesigner, System.MarshalByRefObject AItem);

	public delegate void TNotifyItemsModified(System.Object Sender, IDesigner ADesigner);

	public delegate void TNotifyModuleRenamed(System.Object Sender, System.String OldName, System.String NewName);

	public delegate void TNotifySelectionChanged(System.Object Sender, IDesignerSelections ASelection);

	public delegate void TOnAfterCompile(System.Object Sender, bool Succeeded);

	/// <summary>
	/// Handlers can set Cancel through the ref parameter, which lets them report back to the code
	/// that raises the event before compiling goes on.
	/// </summary>
	public delegate void TOnBeforeCompile(System.Object Sender, IOTAProject Project, ref bool Cancel);

	/// <summary>
	/// Cancel is passed by ref, so a handler can ask for the file operation named by NotifyCode to
	/// be stopped.
	/// </summary>
	public delegate void TOnFileNotification(System.Object Sender, OTAFileNotification NotifyCode, System.String FileName, ref bool Cancel);

	#endregion

	public enum TPersonality : byte { VCL, CLR, CLX }

	public enum TRefreshMode : byte { rmInclude, rmNone }

	public enum TResamplingFilter : byte { rfBox, rfTriangle, rfHermite, rfBell, rfSpline, rfLanczos3, rfMitchell }

	public enum TSearchMode : byte { smName, smDisplayName, smFieldName }

	public enum TUpdateKind : byte { ukFieldDefs, ukComponentName }

	/// <summary>
	/// The flags values are 1 and 2, so a value of 3 means both kinds. The single-value TUpdateKind
	/// counts from 0 instead, so its members can't be cast across to this set unchanged.
	/// </summary>
	[Serializable]
	[Flags]
	public enum TUpdateKinds : byte { ukFieldDefs = 1, ukComponentName = 2 }

	public partial class TIDEControlItem : System.MarshalByRefObject, IDsmIDEControlItem, System.IDisposable, Borland.Vcl.__n55dcf512b8b3d981086a5e3e
	{
		#region PrivateMethods

		/// <summary>
		/// Assign copies the incoming bitmap, so the caller keeps ownership of Value. When Value is
		/// larger than 16 in both directions, for example 24x24, the copy goes through the colour
		/// swap in SetImageHeightWidth. A 16x16 or 24x16 image skips it.
		/// </summary>
		internal void SetBitmap([In] TBitmap Value)
		{
			this.FBitmap.Assign(Value);
			if ((Value.Height > 16) && (Value.Width > 16))
				SetImageHeightWidth(this, 16, 16);
			// The mask is set last, after any recolouring, so it is built from the final pixels of
			// FBitmap.
			this.FMask.Handle = this.FBitmap.MaskHandle;
		}

		/// <summary>
		/// Visits every pixel of FBitmap and rewrites each pixel that equals Mask as Color. A 16x16
		/// image costs 256 pixel reads.
		/// </summary>
		private static void ReplaceColor([In] TIDEControlItem Self, TColor Color, TColor Mask)
		{
			for (int X = 0; X < Self.FBitmap.Width; X++)
			{
				for (int Y = 0; Y < Self.FBitmap.Height; Y++)
				{
					if (Self.FBitmap.Canvas.get_Pixels(X, Y) == Mask)
						Self.FBitmap.Canvas.set_Pixels(X, Y, Color);
				}
			}
		}

		/// <summary>
		/// Treats the bottom-left pixel as the transparent colour and runs two replacement passes.
		/// The X and Y arguments are not read.
		/// </summary>
		private static void SetImageHeightWidth([In] TIDEControlItem Self, int X, int Y)
		{
			TColor TransparentColor = Self.FBitmap.Canvas.get_Pixels(0, Self.FBitmap.Height - 1);
			// The first pass turns transparent-coloured pixels white. The second turns every white
			// pixel, original or just changed, into the transparent colour. If the corner is
			// magenta, both white and magenta pixels end up magenta.
			ReplaceColor(Self, Graphics.clWhite, TransparentColor);
			ReplaceColor(Self, TransparentColor, Graphics.clWhite);
		}

		#endregion

		#region ProtectedMethods

		[return: THandle()]
		protected internal System.IntPtr GetImage()
		{
			// Returns the live handle of the item's own bitmap. The handle stays owned by FBitmap
			// and is destroyed when Dispose frees it.
			System.IntPtr Result = this.Image.Handle;
			return Result;
		}

		System.IntPtr IDsmIDEControlItem.GetImage()
		{
			return GetImage();
		}
		protected internal void GetControlName(out string Name)
		{
			Name = this.ControlName;
		}

		void IDsmIDEControlItem.GetControlName(out string Name)
		{
			GetControlName(out Name);
		}
		protected internal void GetPackageName(out string Name)
		{
			Name = this.PackageName;
		}

		void IDsmIDEControlItem.GetPackageName(out string Name)
		{
			GetPackageName(out Name);
		}
		#endregion

		#region InteralDestructorCode
		/// <summary>
		/// Both bitmaps are created here and owned by the item until Dispose.
		/// </summary>
		public TIDEControlItem()
			: base()
		{
			TPersistentHelper.Create(this);
			this.FBitmap = new TBitmap();
			this.FMask = new TBitmap();
		}

		/// <summary>
		/// Disposed_ guards against a second call, so the bitmaps are freed once only. The Image
		/// and MaskImage properties must not be used afterwards.
		/// </summary>
		public virtual void Dispose()
		{
			if (!this.Disposed_)
			{
				this.FBitmap.Free();
				this.FMask.Free();
				Disposed_ = true;
			}
		}
		#endregion
		#region PublicProperties

		[Browsable(false)]
		public TBitmap Image
		{
			get
			{
				TBitmap Result = this.FBitmap;
				return Result;
			}
			[param: In]
			set
			{
				// Routes through SetBitmap, so setting Image copies the bitmap and may recolour
				// it. It never stores the caller's instance.
				this.SetBitmap(value);
			}
		}

		[Browsable(false)]
		public TBitmap MaskImage
		{
			get
			{
				TBitmap Result = this.FMask;
				return Result;
			}
		}

		[Browsable(false)]
		public System.String ControlName
		{
			get
			{
				System.String Result = this.FControlName;
				return Result;
			}
			set
			{
				this.FControlName = value;
			}
		}

		[Browsable(false)]
		public System.String PackageName
		{
			get
			{
				System.String Result = this.FPackageName;
				return Result;
			}
			set
			{
				this.FPackageName = value;
			}
		}
		#endregion

		#region ProtectedMethods_ProtectedProperties

		protected internal virtual void AssignTo(System.MarshalByRefObject Dest)
		{
			TPersistentHelper.AssignTo(this, Dest);
			return;
		}

		void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.AssignTo(System.MarshalByRefObject Dest)
		{
			AssignTo(Dest);
		}
		protected internal virtual void DefineProperties(TFiler Filer)
		{
			TPersistentHelper.DefineProperties(this, Filer);
			return;
		}

		void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.DefineProperties(TFiler Filer)
		{
			DefineProperties(Filer);
		}
		protected internal virtual System.MarshalByRefObject GetOwner()
		{
			System.MarshalByRefObject Result = TPersistentHelper.GetOwner(this);
			return Result;
		}

		System.MarshalByRefObject Borland.Vcl.__n55dcf512b8b3d981086a5e3e.GetOwner()
		{
			return GetOwner();
		}
		#endregion

		#region PublicMethods

		public virtual void Assign(System.MarshalByRefObject Source)
		{
			TPersistentHelper.Assign(this, Source);
			return;
		}

		public virtual string GetNamePath()
		{
			string Result = TPersistentHelper.GetNamePath(this);
			return Result;
		}

		public virtual IDesignerNotify GetRootDesigner()
		{
			IDesignerNotify Result = TPersistentHelper.GetRootDesigner(this);
			return Result;
		}

		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public __na21253d601aa31a4612b438b ClassType()
		{
			__na21253d601aa31a4612b438b result = TObjectHelper.ClassType(this);
			return result;
		}

		public static string ClassName(ControlItemClass Self)
		{
			string Result = TObjectHelper.ClassName(Self);
			return Result;
		}

		public static bool ClassNameIs(ControlItemClass Self, [In] string Name)
		{
			bool Result = TObjectHelper.ClassNameIs(Self, Name);
			return Result;
		}

		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public static __na21253d601aa31a4612b438b ClassParent(ControlItemClass Self)
		{
			__na21253d601aa31a4612b438b Result = TObjectHelper.ClassParent(Self);
			return Result;
		}

		public static System.Type ClassInfo(ControlItemClass Self)
		{
			System.Type Result = TObjectHelper.ClassInfo(Self);
			return Result;
		}

		public static bool InheritsFrom(ControlItemClass Self, __na21253d601aa31a4612b438b AClass)
		{
			bool Result = TObjectHelper.InheritsFrom(Self, AClass);
			return Result;
		}

		public static System.Reflection.MemberInfo MethodAddress(ControlItemClass Self, [In] string AName)
		{
			System.Reflection.MemberInfo Result = TObjectHelper.MethodAddress(Self, AName);
			return Result;
		}

		public static string MethodName(ControlItemClass Self, System.Reflection.MemberInfo ACode)
		{
			string Result = TObjectHelper.MethodName(Self, ACode);
			return Result;
		}

		public object FieldAddress([In] string AName)
		{
			object Result = TObjectHelper.FieldAddress(this, AName);
			return Result;
		}

		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ControlItemClass : __na21253d601aa31a4612b438b
		{

			/// <summary>
			/// Ties this class-reference object to TIDEControlItem through its type handle. The
			/// TObjectHelper class queries above take it as Self.
			/// </summary>
			public ControlItemClass()
			{
				base.FInstanceTypeHandle = typeof(TIDEControlItem).TypeHandle;
			}

			/// <summary>
			/// Creates the shared Instance and forces TIDEControlItem's static initialisation to
			/// run before anything is created through this class reference.
			/// </summary>
			static ControlItemClass()
			{
				Instance = new ControlItemClass();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIDEControlItem).TypeHandle);
			}

			/// <summary>
			/// Builds a fresh item with its own empty bitmaps, the same as calling the public
			/// constructor.
			/// </summary>
			public virtual object CreateInstance()
			{
				object result = new TIDEControlItem();
				return result;
			}
		}
		#endregion
	}

	public partial class TIDEControlList : System.MarshalByRefObject, IDsmIDEControlList, System.IDisposable, Borland.Vcl.__n55dcf512b8b3d981086a5e3e
	{
		#region PrivateMethods

		internal IDsmIDEControlItem GetDsControl(int Index)
		{
			// The list stores interfaces, so the cast recovers the item type. Index is not
			// range-checked here and is passed straight to the list.
			IDsmIDEControlItem Result = (IDsmIDEControlItem)this.FDsList.Get(Index);
			return Result;
		}

		internal int GetDsCount()
		{
			int Result = this.FDsList.GetCount();
			return Result;
		}

		internal IDsmIDEControlItem GetFldControl(int Index)
		{
			IDsmIDEControlItem Result = (IDsmIDEControlItem)this.FFldList.Get(Index);
			return Result;
		}

		internal int GetFldControlCount()
		{
			int Result = this.FFldList.GetCount();
			return Result;
		}

		/// <summary>
		/// Classifies a registered class name. The name "TcxGrid" is matched case-insensitively and
		/// counts as a dataset control without any lookup. A class that is not registered, or any
		/// exception along the way, gives ctOther.
		/// </summary>
		internal TControlType GetControlType([In] string Name)
		{
			__na21253d601aa31a4612b438b CompClass;
			System.Reflection.MemberInfo[] PropList;
			System.Reflection.MemberInfo PropInfo;
			int PropCount;
			bool IsDS;
			bool IsField = false;
			TControlType isa;
			if (SysUtils.SameText(Name, "TcxGrid"))
				isa = TControlType.ctDataSet;
			else
			{
				isa = TControlType.ctOther;
				IsDS = false;
				try
				{
					CompClass = Classes.GetClass(Name);
					if (CompClass != null)
					{
						// Descendants of TCustomDASQL or TDAScript return ctComponent at once,
						// before the property scan.
						if ((TObjectHelper.InheritsFrom(CompClass, TCustomDASQL.__n7ddd0d0dea864927315cdf14.__nb235c1e93c71e7796b98d39c)) ||
							 (TObjectHelper.InheritsFrom(CompClass, TDAScript.__nf841cd29179e54e5cce3856a.__nb235c1e93c71e7796b98d39c)))
						{
							isa = TControlType.ctComponent;
							Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
							return isa;
						}
					}
					// Only TControl descendants are inspected. Any other registered class stays
					// ctOther.
					if ((CompClass != null) && (TObjectHelper.InheritsFrom(CompClass, TControl.__n4ca8c4fc9c8d6b046098b255.__nb235c1e93c71e7796b98d39c)))
					{
						PropList = TypInfo.GetPropList(TObjectHelper.ClassInfo(CompClass));
						// A null property list is treated as having no properties.
						PropCount = (PropList != null ? PropList.Length : 0);
						for (int I = 0; I < PropCount; I++)
						{
							PropInfo = PropList[I];
							switch (TTypeInfoHelper.Kind(TPropInfoHelper.PropType(PropInfo)))
							{
								// A class-typed property whose type is named TDataSource marks the
								// control as data-aware. A property named DataBinding marks it as
								// both data-aware and field-bound.
								case TTypeKind.tkClass:
									if (SysUtils.SameText(TPropInfoHelper.PropType(PropInfo).Name, "TDataSource"))
										IsDS = true;
									if (SysUtils.SameText(PropInfo.Name, "DataBinding"))
									{
										IsField = true;
										IsDS = true;
									}
									break;
								// A string or char property named DataField marks a field-bound
								// control.
								case TTypeKind.tkString:
								case TTypeKind.tkWString:
								case TTypeKind.tkLString:
								case TTypeKind.tkWChar:
									if (SysUtils.SameText(PropInfo.Name, "DataField"))
										IsField = true;
									break;
							}
							// The scan stops as soon as both flags are set, because no later
							// property can change the result.
							if ((IsField) && (IsDS))
								break;
						}
						// Both flags give ctField, for example a control with a TDataSource
						// property plus a string DataField. A data source alone gives ctDataSet.
						// DataField without a data source stays ctOther.
						if ((IsField) && (IsDS))
							isa = TControlType.ctField;
						else if (IsDS)
							isa = TControlType.ctDataSet;
					}
				}
				catch (System.Exception E)
				{
					object Exception = (E is System.Runtime.CompilerServices.RuntimeWrappedException ?
						 ((System.Runtime.CompilerServices.RuntimeWrappedException)E).WrappedException : E);
					Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = Exception;
					isa = TControlType.ctOther;
					Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
				}
			}
			return isa;
		}

		/// <summary>
		/// Wraps the item's bitmap handle in a temporary TBitmap only so it can be copied into
		/// Icon.
		/// </summary>
		private static void CopyItemImage([In] ref TBitmap Icon, IDsmIDEControlItem Item)
		{
			TBitmap ItemImage = new TBitmap();
			try
			{
				ItemImage.Handle = Item.GetImage();
				Icon.Assign(ItemImage);
			}
			finally
			{
				// ReleaseHandle detaches the borrowed handle before Free, so the item's own bitmap
				// is not destroyed.
				ItemImage.ReleaseHandle();
				ItemImage.Free();
			}
		}

		/// <summary>
		/// Keeps the text after the last dot. "A.B.TMyGrid" gives "TMyGrid", and a name without
		/// dots, such as "TMyGrid", is returned unchanged.
		/// </summary>
		private static string ExtractCompName(string FullName)
		{
			int DotPos = FullName.LastIndexOf('.');
			string Result;
			if (DotPos == -1)
				Result = FullName;
			else
				Result = FullName.Substring(DotPos + 1);
			return Result;
		}

		#endregion

		#region ProtectedMethods

		/// <summary>
		/// The image is filled by GetCtrlImageByClassName. ReleaseHandle then detaches the handle
		/// before Free, so the returned handle outlives the temporary bitmap and belongs to the
		/// caller.
		/// </summary>
		[return: THandle()]
		protected internal System.IntPtr GetImageByClassName(string ClassName, byte CtrlType)
		{
			System.IntPtr Result;
			TBitmap CtrlImage = new TBitmap();
			try
			{
				GetCtrlImageByClassName(ClassName, (TControlType)CtrlType, ref CtrlImage);
				Result = CtrlImage.Handle;
			}
			finally
			{
				CtrlImage.ReleaseHandle();
				CtrlImage.Free();
			}
			return Result;
		}

		System.IntPtr IDsmIDEControlList.GetImageByClassName(System.String ClassName, byte CtrlType)
		{
			return GetImageByClassName(ClassName, CtrlType);
		}
		protected internal int GetFieldCtrlCount()
		{
			int Result = this.FieldCtrlCount;
			return Result;
		}

		int IDsmIDEControlList.GetFieldCtrlCount()
		{
			return GetFieldCtrlCount();
		}
		protected internal void GetDataSetCtrl(int i, out IDsmIDEControlItem Item)
		{
			Item = this.get_DataSetCtrl(i);
		}

		void IDsmIDEControlList.GetDataSetCtrl(int i, out IDsmIDEControlItem Item)
		{
			GetDataSetCtrl(i, out Item);
		}
		protected internal int GetDataSetCtrlCount()
		{
			int Result = this.DataSetCtrlCount;
			return Result;
		}

		int IDsmIDEControlList.GetDataSetCtrlCount()
		{
			return GetDataSetCtrlCount();
		}
		/// <summary>
		/// Maps the Loaded flag onto WordBool, where -1 means true and 0 means false.
		/// </summary>
		protected internal WordBool IsLoaded()
		{
			WordBool Result = (WordBool)(-(this.Loaded ? 1 : 0));
			return Result;
		}

		WordBool IDsmIDEControlList.IsLoaded()
		{
			return IsLoaded();
		}
		/// <summary>
		/// Returns true (-1) for a registered class that does not descend from TCustomDASQL or
		/// TDAScript. An unregistered name, or either of those two families, returns false (0).
		/// </summary>
		protected internal WordBool IsVisualControl(string Name)
		{
			__na21253d601aa31a4612b438b CtrlClass;
			WordBool isa;
			CtrlClass = Classes.GetClass(Name);
			if (CtrlClass != null)
				isa = ((TObjectHelper.InheritsFrom(CtrlClass, TCustomDASQL.__n7ddd0d0dea864927315cdf14.__nb235c1e93c71e7796b98d39c)) || (TObjectHelper.InheritsFrom(CtrlClass, TDAScript.__nf841cd29179e54e5cce3856a.__nb235c1e93c71e7796b98d39c)) ? (WordBool)0 : (WordBool)(-1));
			else
				isa = (WordBool)0;
			return isa;
		}

		WordBool IDsmIDEControlList.IsVisualControl(System.String Name)
		{
			return IsVisualControl(Name);
		}
		/// <summary>
		/// Appends to the three lists without clearing them first, so callers go through Load,
		/// which clears them beforehand.
		/// </summary>
		protected internal void InternalLoad()
		{
			TControlType ctrlType;
			TIDEControlItem item;
			string CompName;
			IOTAPackageInformation Package;
			TBitmap IconDataset = new TBitmap();
			try
			{
				IOTAPackageInstallService PIService = (IOTAPackageInstallService)Borland.Studio.ToolsAPI.
					 BorlandIDE.GetService(typeof(IOTAPackageInstallService));
				// The package count is taken from this one read, while the loop indexes
				// InstalledPackages again on each pass.
				IOTAPackageInformation[] Packages = PIService.InstalledPackages;
				int PackageCount = (Packages != null ? Packages.Length : 0);
				for (int i = 0; i < PackageCount; i++)
				{
					Package = PIService.InstalledPackages[i];
					// Components of disabled packages are skipped entirely.
					if (Package.Enabled)
					{
						IOTAPackageComponent[] Components = Package.Components;
						int CompCount = (Components != null ? Components.Length : 0);
						for (int j = 0; j < CompCount; j++)
						{
							CompName = ExtractCompName(Package.Components[j].Name);
							ctrlType = GetControlType(CompName);
							// Items are built only when the type compares at or below ctComponent.
							// The switch below then files ctDataSet, ctField and ctComponent into
							// their lists, and any other value that passes the test is dropped.
							if (ctrlType <= TControlType.ctComponent)
							{
								item = new TIDEControlItem();
								item.ControlName = CompName;
								item.PackageName = Package.DisplayName;
								// The component image is requested at 16x16, matching ImageHeight
								// and ImageWidth.
								IconDataset.Assign(Package.Components[j].ComponentImage(OTAComponentImageSize.ImageSize16x16));
								// The setter copies IconDataset into the item, so the one
								// IconDataset bitmap can be reused for the next component.
								item.Image = IconDataset;
								IconDataset.ReleaseHandle();
								switch (ctrlType)
								{
									case TControlType.ctDataSet:
										this.FDsList.Add(item);
										break;
									case TControlType.ctField:
										this.FFldList.Add(item);
										break;
									case TControlType.ctComponent:
										this.FComponentList.Add(item);
										break;
								}
							}
						}
					}
				}
			}
			finally
			{
				IconDataset.ReleaseHandle();
			}
		}
		#endregion

		#region InteralDestructorCode
		public TIDEControlList()
			: base()
		{
			TPersistentHelper.Create(this);
			this.FLoaded = false;
			this.FFldList = new TInterfaceList();
			this.FDsList = new TInterfaceList();
			this.FComponentList = new TInterfaceList();
		}

		/// <summary>
		/// After Dispose the lists are null, so Load, Clear or any indexed access would throw a
		/// NullReferenceException.
		/// </summary>
		public virtual void Dispose()
		{
			if (!this.Disposed_)
			{
				Clear();
				this.FFldList = null;
				this.FDsList = null;
				this.FComponentList = null;
				Disposed_ = true;
			}
		}
		#endregion
		#region PublicMethods

		/// <summary>
		/// Clear runs first, so calling Load again rebuilds the lists instead of duplicating
		/// entries. If InternalLoad throws, FLoaded keeps its earlier value and the lists hold
		/// whatever was added before the failure.
		/// </summary>
		public void Load()
		{
			Clear();
			InternalLoad();
			this.FLoaded = true;
		}

		public void Clear()
		{
			this.FDsList.Clear();
			this.FFldList.Clear();
			this.FComponentList.Clear();
		}
		#endregion

		#region PublicProperties

		/// <summary>
		/// The C# indexer is exposed under the name FieldCtrl and reads the field list only.
		/// Dataset items go through get_DataSetCtrl.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("FieldCtrl")]
		[Browsable(false)]
		public IDsmIDEControlItem this[int Index]
		{
			get
			{
				IDsmIDEControlItem Result = GetFldControl(Index);
				return Result;
			}
		}

		[Browsable(false)]
		public int FieldCtrlCount
		{
			get
			{
				int Result = GetFldControlCount();
				return Result;
			}
		}

		public IDsmIDEControlItem get_DataSetCtrl(int Index)
		{
			IDsmIDEControlItem Result = GetDsControl(Index);
			return Result;
		}

		[Browsable(false)]
		public int DataSetCtrlCount
		{
			get
			{
				int Result = GetDsCount();
				return Result;
			}
		}

		[Browsable(false)]
		public bool Loaded
		{
			get
			{
				bool Result = this.FLoaded;
				return Result;
			}
			set
			{
				this.FLoaded = value;
			}
		}

		/// <summary>
		/// The fixed 16 matches the 16x16 size requested from the IDE for every icon in
		/// InternalLoad.
		/// </summary>
		public int ImageHeight()
		{
			int Result = 16;
			return Result;
		}

		public int ImageWidth()
		{
			int Result = 16;
			return Result;
		}
		#endregion

		#region ProtectedMethods_ProtectedProperties

		protected internal virtual void AssignTo(System.MarshalByRefObject Dest)
		{
			TPersistentHelper.AssignTo(this, Dest);
			return;
		}

		void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.AssignTo(System.MarshalByRefObject Dest)
		{
			AssignTo(Dest);
		}
		protected internal virtual void DefineProperties(TFiler Filer)
		{
			TPersistentHelper.DefineProperties(this, Filer);
			return;
		}

		void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.DefineProperties(TFiler Filer)
		{
			DefineProperties(Filer);
		}
		protected internal virtual System.MarshalByRefObject GetOwner()
		{
			System.MarshalByRefObject Result = TPersistentHelper.GetOwner(this);
			return Result;
		}

		System.MarshalByRefObject Borland.Vcl.__n55dcf512b8b3d981086a5e3e.GetOwner()
		{
			return GetOwner();
		}
		#endregion

		#region PublicMethods

		public virtual void Assign(System.MarshalByRefObject Source)
		{
			TPersistentHelper.Assign(this, Source);
			return;
		}

		public virtual string GetNamePath()
		{
			string Result = TPersistentHelper.GetNamePath(this);
			return Result;
		}

		public virtual IDesignerNotify GetRootDesigner()
		{
			IDesignerNotify Result = TPersistentHelper.GetRootDesigner(this);
			return Result;
		}

		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public __na21253d601aa31a4612b438b ClassType()
		{
			__na21253d601aa31a4612b438b result = TObjectHelper.ClassType(this);
			return result;
		}

		public static string ClassName(ControlListClass Self)
		{
			string Result = TObjectHelper.ClassName(Self);
			return Result;
		}

		public static bool ClassNameIs(ControlListClass Self, [In] string Name)
		{
			bool Result = TObjectHelper.ClassNameIs(Self, Name);
			return Result;
		}

		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public static __na21253d601aa31a4612b438b ClassParent(ControlListClass Self)
		{
			__na21253d601aa31a4612b438b Result = TObjectHelper.ClassParent(Self);
			return Result;
		}

		public static System.Type ClassInfo(ControlListClass Self)
		{
			System.Type Result = TObjectHelper.ClassInfo(Self);
			return Result;
		}

		public static bool InheritsFrom(ControlListClass Self, __na21253d601aa31a4612b438b AClass)
		{
			bool Result = TObjectHelper.InheritsFrom(Self, AClass);
			return Result;
		}

		public static System.Reflection.MemberInfo MethodAddress(ControlListClass Self, [In] string AName)
		{
			System.Reflection.MemberInfo Result = TObjectHelper.MethodAddress(Self, AName);
			return Result;
		}

		public static string MethodName(ControlListClass Self, System.Reflection.MemberInfo ACode)
		{
			string Result = TObjectHelper.MethodName(Self, ACode);
			return Result;
		}

		public object FieldAddress([In] string AName)
		{
			object Result = TObjectHelper.FieldAddress(this, AName);
			return Result;
		}

		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ControlListClass : __na21253d601aa31a4612b438b
		{

			/// <summary>
			/// Ties this class-reference object to TIDEControlList through its type handle, for the
			/// static class queries above.
			/// </summary>
			public ControlListClass()
			{
				base.FInstanceTypeHandle = typeof(TIDEControlList).TypeHandle;
			}

			/// <summary>
			/// Creates the shared Instance and runs TIDEControlList's static initialisation ahead
			/// of first use.
			/// </summary>
			static ControlListClass()
			{
				Instance = new ControlListClass();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIDEControlList).TypeHandle);
			}

			/// <summary>
			/// Returns a new, empty list that is not loaded; Load has to be called before it holds
			/// any items.
			/// </summary>
			public virtual object CreateInstance()
			{
				object result = new TIDEControlList();
				return result;
			}
		}
		#endregion
	}

}
