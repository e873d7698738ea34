using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Design;
using Borland.Vcl.Design.Units;
using Borland.Vcl.Units;

namespace JallaRel.Dac.Design
{
	// Members the editors call on classes whose files hold no declaration of them.
	public partial class TDBTools
	{
		// The design utilities of the component the IDE menu was last prepared for (PrepareMenu).
		internal TDADesignUtilsAlias.k FCurrentDADesignUtils;

		/// <summary>The database tools' SQL editor frame that holds the focus, if any.</summary>
		public TCustomDACSqlEditorFrame GetActiveDACSqlEditorFrame()
		{
			int count = FDACSqlEditorFrames == null ? 0 : FDACSqlEditorFrames.Length;
			for (int i = 0; i < count; i++)
				if (FDACSqlEditorFrames[i].NativeControl.ContainsFocus)
					return FDACSqlEditorFrames[i];
			return null;
		}
	}

	public abstract partial class TCustomDBToolsService
	{
		protected internal TDADesignUtilsAlias.k FDADesignUtils;
		/// <summary>The class of the SQL editor frame the tools put in place of an editor's memo.</summary>
		public abstract TCustomDACSqlEditorFrame.l GetDACSqlEditorFrameClass();
	}

	public abstract partial class TCustomDACSqlEditorFrame
	{
		// Class reference of the tools' SQL editor frame: builds it for an editor's memo.
		public class l : TWinControl.__n5ba6374a88a2a02f3be7817a
		{
			public l() { }
			public l(Type t) : base(t) { }
			public virtual object __n44d8890f883820620ec58307(Component AOwner, Component Component, TCustomDBToolsService DBToolsService) =>
				Activator.CreateInstance(InstanceType(), AOwner, Component, DBToolsService);
		}
	}
}

namespace JallaRel.Dac.Design.Units
{
	/// <summary>The CRDesign unit: the registry of the component editors and their editor forms, and showing an editor.</summary>
	public static class CRDesign
	{
		struct TEditorEntry
		{
			public TClass ComponentClass;
			public TCREditorForm.MetaTCREditorForm EditorFormClass;
			public TCRDesignUtilsAlias.h DesignUtilsClass;
		}
		static readonly List<TEditorEntry> Editors = new List<TEditorEntry>();

		/// <summary>
		/// Registers the component editor of a component class with the IDE, and the editor form and design utilities
		/// its editor opens.
		/// </summary>
		public static void DARegisterComponentEditor(TClass ComponentClass, TClass ComponentEditor, TCREditorForm.MetaTCREditorForm EditorFormClass, TCRDesignUtilsAlias.h DesignUtilsClass)
		{
			DesignIntf.RegisterComponentEditor(ComponentClass, ComponentEditor);
			Editors.RemoveAll(e => e.ComponentClass.InstanceType() == ComponentClass.InstanceType());
			Editors.Add(new TEditorEntry { ComponentClass = ComponentClass, EditorFormClass = EditorFormClass, DesignUtilsClass = DesignUtilsClass });
		}

		/// <summary>
		/// Finds the editor form and design utilities registered for the component's class, or for the nearest class it
		/// derives from; false when none is.
		/// </summary>
		public static bool FindComponentEditor(Component Component, ref TCREditorForm.MetaTCREditorForm EditorFormClass, ref TCRDesignUtilsAlias.h DesignUtilsClass)
		{
			for (Type t = Component?.GetType(); t != null; t = t.BaseType)
				foreach (var e in Editors)
					if (e.ComponentClass.InstanceType() == t)
					{
						EditorFormClass = e.EditorFormClass;
						DesignUtilsClass = e.DesignUtilsClass;
						return true;
					}
			return false;
		}

		/// <summary>
		/// Opens the editor form of the class given on the component, modally; when it is closed with OK the designer is
		/// told the module changed. Returns the modal result.
		/// </summary>
		public static TModalResult ShowEditor(TCREditorForm.MetaTCREditorForm EditorFormClass, TCRDesignUtilsAlias.h DesignUtilsClass, Component Component, IDesigner Designer, string InitialProperty)
		{
			TCREditorForm form = EditorFormClass.__n44d8890f883820620ec58307(null, DesignUtilsClass) as TCREditorForm;
			try
			{
				form.Component = Component;
				form.InitialProperty = InitialProperty;
				TModalResult result = form.ShowModal();
				if (result == TModalResult.mrOk && Designer != null)
					Designer.Modified();
				return result;
			}
			finally
			{
				form.Free();
			}
		}

		// The DataSet Manager package's actions: TCRDataSetEditor calls them only while that package (not part of
		// this tree) is loaded in the IDE, and it is the package that does them.
		public static void CreateDefaultControl(string OwnerName, string DataSetName) { }
		public static void ShowDataSetManager(string OwnerName, string DataSetName) { }
	}

	/// <summary>The CREditor unit: text of the SQL memos (or of the database tools' frames put in their place).</summary>
	public static class CREditor
	{
		static TCustomDACSqlEditorFrame ToolsFrame(TWinControl Memo) =>
			DBToolsClient.DBTools != null && DBToolsClient.DBTools.HasDACSqlEditorFrame(Memo) ? DBToolsClient.DBTools.GetDACSqlEditorFrame(Memo) : null;

		public static string GetMemoText(TWinControl Memo) => ToolsFrame(Memo)?.Text ?? (Memo as TCustomEdit)?.Text ?? Memo.Text;

		public static void SetMemoText(TWinControl Memo, string Value)
		{
			var frame = ToolsFrame(Memo);
			if (frame != null) frame.Text = Value;
			else Memo.Text = Value;
		}

		public static int GetSelStart(TWinControl Memo) => (Memo as TCustomEdit)?.SelStart ?? 0;
		public static void SetSelStart(TWinControl Memo, int Value) { if (Memo is TCustomEdit e) e.SelStart = Value; }
		public static void SetSelLength(TWinControl Memo, int Value) { if (Memo is TCustomEdit e) e.SelLength = Value; }
		public static void LoadFromFile(TWinControl Memo, string FileName) => SetMemoText(Memo, System.IO.File.ReadAllText(FileName));
		public static void SaveToFile(TWinControl Memo, string FileName) => System.IO.File.WriteAllText(FileName, GetMemoText(Memo));

		/// <summary>
		/// Puts a control of another class in the place of a memo: same owner, parent, name, bounds, text and events.
		/// The owner's field that held the memo then holds the new control.
		/// </summary>
		public static void ReplaceControl(ref TMemo Control, TMemo.__n89bab51e7b029a15624f0e55 NewClass)
		{
			TMemo old = Control;
			Component owner = TComponentHelper.get_Owner(old);
			TMemo ctrl = NewClass.__n44d8890f883820620ec58307(owner) as TMemo;
			string name = old.Name;
			ctrl.Parent = old.Parent;
			ctrl.BoundsRect = old.BoundsRect;
			ctrl.Align = old.Align;
			ctrl.Anchors = old.Anchors;
			ctrl.TabOrder = old.TabOrder;
			ctrl.ReadOnly = old.ReadOnly;
			ctrl.WordWrap = old.WordWrap;
			ctrl.ScrollBars = old.ScrollBars;
			ctrl.Text = old.Text;
			ctrl.OnChange = old.OnChange;
			ctrl.OnExit = old.OnExit;
			ctrl.OnKeyDown = old.OnKeyDown;
			ctrl.OnKeyPress = old.OnKeyPress;
			if (owner != null)
				for (Type t = owner.GetType(); t != null; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.FieldType.IsAssignableFrom(ctrl.GetType()) && ReferenceEquals(f.GetValue(owner), old))
							f.SetValue(owner, ctrl);
			old.Free();
			ctrl.Name = name;
			Control = ctrl;
		}

		/// <summary>The CRGrid grid is not part of the design package here: the data editor keeps its DBGrid.</summary>
		public static bool ReplaceGridToCRGrid(ref TCustomDBGrid DBGrid) => false;
	}

	/// <summary>The HelpUtils unit: opening a web page or a mail to an address given by the caller.</summary>
	public static class HelpUtils
	{
		public static void OpenUrl(string Url) => ShellAPI.ShellExecute(IntPtr.Zero, "open", Url, "", "", 1);
		public static void MailTo(string Address) => OpenUrl("mailto:" + Address);
		/// <summary>Opens a topic of a help collection (the collection itself when no topic is given).</summary>
		public static void ShowHelp(string HelpNamespace, string Topic) => OpenUrl(Topic != "" ? Topic : HelpNamespace);
	}

	/// <summary>
	/// The Download unit, in part: offering the database tools when they are missing, in the download form. The
	/// products' design rules set what the form shows and where it points (SetToolsCheckingParams).
	/// </summary>
	public static class Download
	{
		public static string DialogCaptionStr = "", DeveloperProjectNameStr = "", ToolsNameStr = "", UrlStr = "", UrlExeStr = "",
			HelpTopicStr = "", HelpProjectStr = "", ProductNameStr = "", AskIncompatibleStr = "", AskNoAddinStr = "";

		/// <summary>The download offer's texts and addresses: the caption, the name of what is offered (the tools), the
		/// product that asks, the questions for incompatible and for missing tools, the edition offered (the developer
		/// edition's name, or none), the download page (without scheme) and the installer file on it; the product and
		/// tools keys name the help collection and its topic.</summary>
		public static void SetToolsCheckingParams(string DownloadCaption, string ToolsName, string ProductName, string AskIncompatible,
			string AskNoAddin, string RegistryKey, string ProductKey, string ToolsKey, string Url, string FileName, string AtomName, string Edition)
		{
			DialogCaptionStr = DownloadCaption;
			ToolsNameStr = ToolsName;
			ProductNameStr = ProductName;
			AskIncompatibleStr = AskIncompatible;
			AskNoAddinStr = AskNoAddin;
			DeveloperProjectNameStr = Edition;
			UrlStr = Url;
			UrlExeStr = "http://" + Url + "/" + FileName;
			HelpProjectStr = ProductKey;
			HelpTopicStr = ToolsKey;
		}

		/// <summary>Shows the offer: the developer edition notice, or the question for incompatible or missing tools.</summary>
		static bool Ask(bool ProVersionNotice, bool Incompatible)
		{
			TDownloadForm form = TDownloadForm.l.fb.__n44d8890f883820620ec58307(null, ProVersionNotice) as TDownloadForm;
			form.FQuestion = Incompatible ? AskIncompatibleStr : AskNoAddinStr;
			try { return form.ShowModal() == TModalResult.mrYes; }
			finally { form.Free(); }
		}

		public static void CheckForTools(bool Incompatible) => Ask(false, Incompatible);
		/// <summary>Offers the tools' download (the menu's developer tools item) in the developer edition notice's layout
		/// when ProVersionNotice is set; true when it was taken.</summary>
		public static bool DownloadTools(bool ProVersionNotice) => Ask(ProVersionNotice, false);
		/// <summary>True when the tools are not to be checked for: the offer was declined.</summary>
		public static bool NoCheckForTools(bool Incompatible, TForm Owner) => !Ask(false, Incompatible);
	}

	/// <summary>The LangTable unit: the design package's resource strings ("Unit:Name"), as the System unit reads them.</summary>
	public static class LangTable
	{
		public static string LoadResString(string Key) => Borland.Delphi.Units.System.LoadResString(typeof(LangTable), Key);
	}

	// Units whose initialization the design classes run; they declare nothing else that is called.
	public static class CRDesignUtils { }
	public static class DAEditor { }
	public static class CRTabEditor { }
	public static class CRDataEditor { }
	public static class DASQLEditor { }
	public static class DAQueryEditor { }
	public static class DAUpdateSQLEditor { }
	public static class DATableEditor { }
	public static class DAScriptEditor { }
	public static class DADataEditor { }
	public static class DAConnectionEditor { }
	public static class DAParamValueEditor { }
	public static class DADumpEditor { }
	public static class CRFrame { }
	public static class DAParamsFrame { }
	public static class DASPCallFrame { }
}

namespace JallaRel.Dac.Design
{
	public abstract partial class TDAConnectionList
	{
		/// <summary>The connection class whose components the list offers; each product's list gives its own.</summary>
		protected internal abstract TCustomDAConnection.TCustomDAConnectionClass GetConnectionType();
	}

	// The virtual table's design editors VTDesign registers: its Fields property takes the fields editor, and its
	// component editor opens the virtual table's data editor.
	public class TVTFieldsEditor : TDAFieldsEditor
	{
		public TVTFieldsEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
		public static class FieldsEditorMembers { public static readonly TDAFieldsEditor.z EditorClass = new Meta(); }
		class Meta : TDAFieldsEditor.z
		{
			public Meta() { FInstanceTypeHandle = typeof(TVTFieldsEditor).TypeHandle; FClassParent = fo; }
			public override object __n44d8890f883820620ec58307(IDesigner ADesigner, int APropCount) => new TVTFieldsEditor(ADesigner, APropCount);
		}
	}

	public class TVirtualTableEditor : TCRDataSetEditor
	{
		public TVirtualTableEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner) { }
		// The virtual table's own data editor (no design rules are registered for the virtual table: the base ones serve).
		protected internal override void InitVerbs()
		{
			FCRDesignUtilsClass ??= TCRDesignUtilsAlias.h.ey;
			AddVerb("Data Editor...", TVTDataEditorForm.cc.hp, FCRDesignUtilsClass);
			base.InitVerbs();
		}
		public static class VirtualTableEditorMembers { public static readonly TCRDataSetEditor.ac EditorClass = new Meta(); }
		class Meta : TCRDataSetEditor.ac
		{
			public Meta() { FInstanceTypeHandle = typeof(TVirtualTableEditor).TypeHandle; FClassParent = fr; }
			public override object __n44d8890f883820620ec58307(Component AComponent, IDesigner ADesigner) => new TVirtualTableEditor(AComponent, ADesigner);
		}
	}
}

namespace JallaRel.Dac.Design
{
	public partial class TCRComponentEditor
	{
		// The editor form its Edit verb opens and the design utilities of the component (FindComponentEditor).
		protected internal TCREditorForm.MetaTCREditorForm FCREditorClass;
		protected internal TCRDesignUtilsAlias.h FCRDesignUtilsClass;
	}

	public partial class TDADesignUtilsAlias
	{
		[TMethod(4)]
		public static bool DBToolsAvailable(TCRDesignUtilsAlias.h Self) => Self.DBToolsAvailable();
	}

	public partial class TDAUpdateSQLFrame
	{
		// The statement whose SQL the frame edits (insert, update, delete, lock, refresh).
		protected internal TStatementType FStatementType = TStatementType.stInsert;

		/// <summary>Switches the frame to another statement: the memo's text goes back first, then the new one is shown.</summary>
		protected internal virtual void SetStatementType(TStatementType Value)
		{
			if (FActivated) SaveMemo();
			FStatementType = Value;
			if (FActivated) LoadMemo();
		}

		protected internal override TStrings GetLocalComponentSQL() => Editor.DADesignUtilsClass.GetSQL(Editor.LocalComponent, FStatementType);
		protected internal override void SetLocalComponentSQL(TStrings Value) => Editor.DADesignUtilsClass.SetSQL(Editor.LocalComponent, Value, FStatementType);
	}

	public partial class TDASPCallFrame
	{
		// What the stored procedure call is generated for (a SQL or query component, by SQL or by procedure).
		public TDASPCallFrameMode Mode;
		// The connection the call is generated for: the edited component's own, as the design rules find it.
		protected internal TCustomDAConnection UsedConnection() => Editor.DADesignUtilsClass.UsedConnection(Editor.LocalComponent);
	}

	public partial class TDAParamValueEditor
	{
		public TMemo Memo;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			Memo = new TMemo(this) { Parent = this, Align = TAlign.alClient, Name = "Memo" };
			Memo.OnChange = MemoChange;
		}
	}
}

namespace JallaRel.Dac.Design
{
	/// <summary>
	/// Told by the IDE of designer events: a data-access component just dropped on a module is linked to the module's
	/// connection (the only one, or the one picked from the connection list) through its connection property.
	/// </summary>
	public abstract class TDADesignNotification : MarshalByRefObject, IDesignNotification
	{
		// The component inserted last, kept until the designer reports its modification.
		protected internal MarshalByRefObject FItem;

		public virtual void ItemInserted(IDesigner ADesigner, MarshalByRefObject AItem) => FItem = AItem;
		public abstract TDAConnectionList CreateConnectionList();
		public abstract string GetConnectionPropertyName();

		public virtual void ItemsModified(IDesigner ADesigner)
		{
			if (FItem == null) return;
			var item = FItem as Component;
			string propName = GetConnectionPropertyName();
			FItem = null;
			var prop = item?.GetType().GetProperty(propName);
			if (prop == null || prop.GetValue(item) != null) return;
			TDAConnectionList list = CreateConnectionList();
			try
			{
				TCustomDAConnection connection = list.GetConnection(item, ADesigner);
				if (connection != null && prop.PropertyType.IsInstanceOfType(connection))
				{
					prop.SetValue(item, connection);
					ADesigner.Modified();
				}
			}
			finally { list.Dispose(); }
		}

		public virtual void ItemDeleted(IDesigner ADesigner, MarshalByRefObject AItem) { if (ReferenceEquals(AItem, FItem)) FItem = null; }
		public virtual void SelectionChanged(IDesigner ADesigner, IDesignerSelections ASelection) { }
		public virtual void DesignerOpened(IDesigner ADesigner, bool AResurrecting) { }
		public virtual void DesignerClosed(IDesigner ADesigner, bool AGoingDormant) { }
	}

	/// <summary>The stored procedure editor: the query editor over a stored procedure data set.</summary>
	[TUnitName("JallaRel.Dac.Design.DAStoredProcEditor")]
	public class TDAStoredProcEditorForm : TDAQueryEditorForm
	{
		public TDAStoredProcEditorForm(Component Owner, TCRDesignUtilsAlias.h DADesignUtilsClass) : base(Owner, DADesignUtilsClass) { }
		[TIdentifier("CreateNew")]
		public TDAStoredProcEditorForm(Component AOwner, int Dummy, TCustomForm.__n0be0df517a220723ab663310 Mode) : base(AOwner, Dummy, Mode) { }

		public TCustomDADataSet StoredProc { get => (TCustomDADataSet)Component; set => Component = value; }

		public class __n4dc92755ee3af840efc1a1da : TDAQueryEditorForm.__nd7b94f933ea8d546b9ea7d2f
		{
			public static new __n4dc92755ee3af840efc1a1da __nb235c1e93c71e7796b98d39c = new __n4dc92755ee3af840efc1a1da();
			public __n4dc92755ee3af840efc1a1da() { FInstanceTypeHandle = typeof(TDAStoredProcEditorForm).TypeHandle; }
			public override object __n44d8890f883820620ec58307(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass) =>
				CRDesignUtilsClass is TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f u ? __n44d8890f883820620ec58307(Owner, u) : new TDAStoredProcEditorForm(Owner, CRDesignUtilsClass);
		}
	}
}

namespace JallaRel.Dac.Design
{
	/// <summary>The script editor: the script's SQL in a memo, written back to the script when the editor is closed with OK.</summary>
	[TUnitName("JallaRel.Dac.Design.DAScriptEditor")]
	public partial class TDAScriptEditorForm : TDAEditorForm
	{
		protected internal Component FScript;
		public TMemo meSQL;

		public TDAScriptEditorForm(Component Owner, TCRDesignUtilsAlias.h DADesignUtilsClass) : base(Owner, DADesignUtilsClass) { }
		[TIdentifier("CreateNew")]
		public TDAScriptEditorForm(Component AOwner, int Dummy, TCustomForm.__n0be0df517a220723ab663310 Mode) : base(AOwner, Dummy, Mode) { }

		protected internal override Component GetComponent() => FScript;
		protected internal override void SetComponent(Component Value) => FScript = Value;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			meSQL = new TMemo(this) { Parent = this, Align = TAlign.alClient, Name = "meSQL" };
			meSQL.OnChange = s => Modified = true;
		}

		protected internal override void DoInit()
		{
			base.DoInit();
			Units.CREditor.SetMemoText(meSQL, DADesignUtilsClass.GetSQL(FScript).Text);
			Modified = false;
		}

		protected internal override void DoSave()
		{
			base.DoSave();
			DADesignUtilsClass.SetSQL(FScript, Units.CREditor.GetMemoText(meSQL));
		}

		public class MetaTDAScriptEditorForm : TDAEditorForm.MetaTDAEditorForm
		{
			public static new MetaTDAScriptEditorForm Instance = new MetaTDAScriptEditorForm();
			public MetaTDAScriptEditorForm() { FInstanceTypeHandle = typeof(TDAScriptEditorForm).TypeHandle; FClassParent = TDAEditorForm.MetaTDAEditorForm.Instance; }
			public override object __n44d8890f883820620ec58307(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass) => new TDAScriptEditorForm(Owner, CRDesignUtilsClass);
		}
		public class __n4cdf62ddf2b81fbac0705030 : MetaTDAScriptEditorForm { public static new __n4cdf62ddf2b81fbac0705030 __nb235c1e93c71e7796b98d39c = new __n4cdf62ddf2b81fbac0705030(); }
	}
}

namespace JallaRel.Dac.Design.Units
{
	/// <summary>The DADesign unit's registration of a component editor (through CRDesign's registry).</summary>
	public static class DADesign
	{
		public static void DARegisterComponentEditor(TClass ComponentClass, TClass ComponentEditor, TCREditorForm.MetaTCREditorForm EditorFormClass, TCRDesignUtilsAlias.h DesignUtilsClass) =>
			CRDesign.DARegisterComponentEditor(ComponentClass, ComponentEditor, EditorFormClass, DesignUtilsClass);

		/// <summary>Replaces a component by one of another class (a connection by an embedded one ...): the new one takes
		/// its owner, name and settings, and every component of the owner that pointed to the old one points to the new.</summary>
		public static void ConvertToClass(Borland.Vcl.Design.IDesigner Designer, Component Component, TClass NewClass)
		{
			Component Owner = TComponentHelper.get_Owner(Component);
			string Name = TComponentHelper.get_Name(Component);
			Component NewComponent = TComponentHelper.Create(NewClass, Owner);
			((dynamic)NewComponent).Assign(Component);
			if (Owner != null)
				for (int i = 0; i < TComponentHelper.get_ComponentCount(Owner); i++)
				{
					object Other = TComponentHelper.get_Components(Owner, i);
					foreach (var Prop in Other.GetType().GetProperties())
						if (Prop.CanWrite && Prop.GetIndexParameters().Length == 0 && Prop.PropertyType.IsInstanceOfType(NewComponent) &&
							Prop.PropertyType != typeof(object) && ReferenceEquals(Prop.GetValue(Other), Component))
							Prop.SetValue(Other, NewComponent);
				}
			TObjectHelper.Free(Component);
			TComponentHelper.SetName(NewComponent, Name);
			if (Designer != null)
			{
				Designer.SelectComponent(NewComponent);
				Designer.Modified();
			}
		}
	}
}
