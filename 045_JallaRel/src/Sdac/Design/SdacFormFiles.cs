// The SQL Server editor forms' form files (their designed controls and the events wired to them), which are not in the
// tree: the fields the code reads, and CreateFormControls, which builds the controls as reading the form file would
// (each calls its base's first, an inherited form file); with the frames' class references the forms name.
using System;
using Borland.Vcl;
using JallaRel.Dac.Design;

namespace JallaRel.SDac.Design
{
	public partial class TMSParamsFrame
	{
		public class j : TDAParamsFrame.__n6612461db8282018ef4e69bf
		{
			public static j bn = new j(typeof(TMSParamsFrame));
			public j(Type t) : base(t) { }
		}
	}

	public partial class TMSSPCallFrame
	{
		public class k : TDASPCallFrame.__n9abb57621a7a9a1c89975021
		{
			public static k bo = new k(typeof(TMSSPCallFrame));
			public k(Type t) : base(t) { }
		}
	}

	/// <summary>The buttons that open the edited SQL in SQL Server's own tools (shown when those are installed).</summary>
	static class ServerToolButtons
	{
		internal static TButton Add(TCustomForm Form, string Name, string Caption, TNotifyEvent Click)
		{
			var b = new TButton(Form) { Parent = Form, Name = Name, Caption = Caption, Align = TAlign.alBottom };
			b.OnClick = Click;
			return b;
		}
	}

	public partial class TMSQueryEditorForm
	{
		public TButton btQueryAnalyzer, btManagementStudio;
		public partial class ClassInfo { public static new ClassInfo Instance; }

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			btQueryAnalyzer = ServerToolButtons.Add(this, "btQueryAnalyzer", "Query Analyzer", btQueryAnalyzerClick);
			btManagementStudio = ServerToolButtons.Add(this, "btManagementStudio", "Management Studio", btManagementStudioClick);
		}
	}

	public partial class TMSSQLEditorForm
	{
		public TButton btQueryAnalyzer, btManagementStudio;
		public partial class ClassInfo { public static new ClassInfo Instance; }

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			btQueryAnalyzer = ServerToolButtons.Add(this, "btQueryAnalyzer", "Query Analyzer", btQueryAnalyzerClick);
			btManagementStudio = ServerToolButtons.Add(this, "btManagementStudio", "Management Studio", btManagementStudioClick);
		}
	}

	public partial class TMSStoredProcEditorForm
	{
		public TButton btnQuertAnalyzer, btManagementStudio;
		public partial class ClassInfo { public static new ClassInfo Instance; }

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			btnQuertAnalyzer = ServerToolButtons.Add(this, "btnQuertAnalyzer", "Query Analyzer", btnQuertAnalyzerClick);
			btManagementStudio = ServerToolButtons.Add(this, "btManagementStudio", "Management Studio", btManagementStudioClick);
		}
	}

	public partial class TMSConnectionEditorForm
	{
		public TComboBox edDatabase;
		public TRadioGroup rgAuth;
		public TLabel lbUsername, lbPassword;
		/// <summary>The recent-file entry selected last (-1: none), and the database text a browse puts back.</summary>
		protected int FCurrItemIndex = -1;
		protected string FDataBaseText;

		[Borland.Delphi.TIdentifier("CreateNew")]
		public TMSConnectionEditorForm(System.ComponentModel.Component AOwner, int Dummy, TCustomForm.__n0be0df517a220723ab663310 Mode)
			: base(AOwner, Dummy, Mode) { }

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			OnShow = FormShow;
			OnCloseQuery = FormCloseQuery;
			lbUsername = Label1;
			lbPassword = Label2;
			Label3.Caption = "Database";
			edDatabase = new TComboBox(this) { Parent = GroupBox1, Name = "edDatabase", Left = 100, Top = 104 };
			rgAuth = new TRadioGroup(this) { Parent = tbConnection, Name = "rgAuth", Caption = "Authentication", Left = 8, Top = 216, Width = 300, Height = 64 };
			rgAuth.Items.Add("Windows");
			rgAuth.Items.Add("Server");
			// The version label this form file declares as a static text takes the place of the inherited one.
			TLabel inherited = base.lbVersion;
			lbVersion = new TDAStaticText(this) { Parent = shInfo, Left = inherited.Left, Top = inherited.Top };
			inherited.Free();
			lbVersion.Name = "lbVersion";
			base.lbVersion = lbVersion;
			btQueryAnalyzer = ServerToolButtons.Add(this, "btQueryAnalyzer", "Query Analyzer", btQueryAnalyzerClick);
			btManagementStudio = ServerToolButtons.Add(this, "btManagementStudio", "Management Studio", btManagementStudioClick);
			edDatabase.OnChange = edDatabaseChange;
			edDatabase.OnDropDown = edDatabaseDropDown;
			edDatabase.OnExit = edDatabaseExit;
			rgAuth.OnClick = rgAuthClick;
		}
	}

	public partial class TMSNamesEditorForm
	{
		public TMSNamesEditorForm(System.ComponentModel.Component Owner, TDADesignUtilsAlias.k DADesignUtilsClass) : base(Owner, DADesignUtilsClass) { }
	}
}

namespace JallaRel.Sdac.Design
{
	public partial class TMSDumpEditorForm
	{
		public TCheckBox cbAddDrop, cbIdentityInsert;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			cbAddDrop = new TCheckBox(this) { Parent = this, Name = "cbAddDrop", Caption = "Add DROP", Left = 160, Top = 32 };
			cbIdentityInsert = new TCheckBox(this) { Parent = this, Name = "cbIdentityInsert", Caption = "Identity insert", Left = 300, Top = 32 };
		}
	}
}
