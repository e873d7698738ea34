/*
 * Supplies design-time context-menu verbs for data access components and data sets. The verb list
 * is a growable array. Each entry pairs a caption with a method. Subclasses fill it in InitVerbs,
 * which the constructor calls once the editor and utility classes are looked up. The IDE-facing
 * GetVerbCount, GetVerb and ExecuteVerb read the same array. GetVerbCount can also remove the
 * database tools verb from it, so indexes only line up with what GetVerbCount last reported. The
 * data set editor adds fields-editor, data-editor and DataSet Manager actions.
 */
using System.Reflection;
[assembly:AssemblyVersionAttribute("6.50.0.5037")]
[assembly:AssemblyFileVersionAttribute("6.50.0.5037")]
[assembly:AssemblyTitleAttribute("JallaRel.Dac.Design")]
[assembly:AssemblyDescriptionAttribute("DAC Design Assembly")]
namespace JallaRel.Dac.Design
{
	using System.Runtime.InteropServices;
	using System.ComponentModel;
	using Borland.Delphi;
	using Borland.Vcl;
	using Borland.Vcl.Design.Units;
	using Borland.Vcl.Units;
	using Borland.Vcl.Design;
	using JallaRel.Dac.Design.Units;

	[TUnitNameAttribute("JallaRel.Dac.Design.CRDesign")]
	public partial class TCRComponentEditor : TComponentEditor // , IUnknown
	{
		
		
		protected internal TVerb[] FVerbs;
		
		protected internal TDBToolsVerbs FDBToolsVerbs;
		
		protected internal TDBToolsVerb FDBToolsSingleVerb;
		
		protected internal int FDBToolsVerbIndex;

		/// <summary>
		/// Grows the array by one slot on each call and returns the new verb's index. For example,
		/// with two verbs already present it copies them into a three-slot array and returns 2. The
		/// index is what ExecuteVerb later receives.
		/// </summary>
		protected internal int AddVerb
			([In] string Caption, TVerbMethod Method)
		{
			int result;
			result = ((FVerbs != null) ? FVerbs.Length : 0);
			TVerb[] verbs = new TVerb[result + 1];
			if (FVerbs != null)
				System.Array.Copy(FVerbs, verbs, result);
			this.FVerbs = verbs;
			FVerbs[result].Caption = Caption;
			FVerbs[result].Method = Method;
			return result;
		}

		/// <summary>
		/// Remembers the editor form class for ShowEditor and registers ShowEditor as the verb's
		/// method.
		/// </summary>
		protected internal int AddVerb([In] string Caption, TCREditorForm.MetaTCREditorForm CREditorClass, TCRDesignUtilsAlias.h CRDesignUtilsClass)
		{
			int result;
			FCREditorClass = CREditorClass;
			result = AddVerb(Caption, new TVerbMethod(ShowEditor));
			return result;
		}

		protected internal virtual void InitVerbs()
		{
		}

		/// <summary>Adds the database tools verb: it runs the first of the tools' actions given (edit SQL, query builder ...)
		/// on the component; GetVerbCount drops it when the tools are absent.</summary>
		protected internal void AddDBToolsVerbs(TDBToolsVerbs Verbs)
		{
			FDBToolsVerbs = Verbs;
			FDBToolsSingleVerb = 0;
			// Scans bits 0 to 8 for the lowest set bit. For example, flags with only bits 2 and 4
			// set stop the scan at 2. With no bit set it ends at 9.
			while ((ushort)FDBToolsSingleVerb < 9 && ((ushort)Verbs & (1 << (int)FDBToolsSingleVerb)) == 0)
				FDBToolsSingleVerb++;
			FDBToolsVerbIndex = AddVerb("Database Tools", new TVerbMethod(ExecuteDBToolsVerb));
		}

		protected internal void ExecuteDBToolsVerb()
		{
			// The tools menu is prepared for this component and designer before the chosen action
			// is looked up and run.
			DBToolsClient.DBTools.PrepareMenu(Designer, Component, FCRDesignUtilsClass as TDADesignUtilsAlias.k);
			DBToolsClient.DBTools[FDBToolsSingleVerb].Execute();
		}

		protected internal void ShowEditor()
		{
			CRDesign.ShowEditor(FCREditorClass, FCRDesignUtilsClass, Component, Designer, "");
		}
		
		protected internal void ShowEditor([In] string InitialProperty)
		{
			CRDesign.ShowEditor(FCREditorClass, FCRDesignUtilsClass, Component, Designer, InitialProperty);
		}

		public TCRComponentEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
		{
			// A value of -1 means no database tools verb exists. GetVerbCount relies on this to
			// skip its removal logic.
			FDBToolsVerbIndex = -1;
			TCREditorForm.MetaTCREditorForm fcreditorclass = null;
			CRDesign.FindComponentEditor(AComponent, ref fcreditorclass, ref FCRDesignUtilsClass);
			InitVerbs();
		}

		public override int GetVerbCount()
		{
			int result;
			// This check runs only while the tools verb still exists, because a successful removal
			// resets the index to -1.
			if (FDBToolsVerbIndex >= 0 && !FCRDesignUtilsClass.DBToolsAvailable())
			{
				FCRDesignUtilsClass.SetDBToolsDownloadParams(true, (TNeedToCheckDbTools.ncIncompatible == FCRDesignUtilsClass.NeedToCheckDbTools()));
				if (Download.NoCheckForTools((TNeedToCheckDbTools.ncIncompatible == FCRDesignUtilsClass.NeedToCheckDbTools()), null))
				{
					int i = FDBToolsVerbIndex;
					// Shifts every verb after the tools verb down one slot and then drops the last
					// slot. For example, [A, Tools, B] with index 1 becomes [A, B], so B's index
					// changes from 2 to 1.
					for (int stop = ((FVerbs != null) ? FVerbs.Length : 0) - 2; i <= stop; i++)
					{
						FVerbs[i] = FVerbs[i + 1];
					}
					int count = ((FVerbs != null) ? FVerbs.Length : 0) - 1;
					TVerb[] verbs = new TVerb[(count > 0) ? count : 0];
					if (count > 0)
						System.Array.Copy(FVerbs, verbs, count);
					this.FVerbs = verbs;
					FDBToolsVerbIndex = -1;
				}
			}
			result = ((FVerbs != null) ? FVerbs.Length : 0);
			return result;
		}

		public override string GetVerb(int Index)
		{
			string result;
			result = FVerbs[Index].Caption;
			return result;
		}

		public override void ExecuteVerb(int Index)
		{
			FVerbs[Index].Method();
		}
		
		public override void Edit()
		{
			// Order for a double-click: the custom editor form if one was found, else the first
			// verb, else the inherited behaviour.
			if (FCREditorClass != null)
				ShowEditor();
			else if (GetVerbCount() > 0)
				ExecuteVerb(0);
			else
				base.Edit();
		}
	}
	
	[TUnitNameAttribute("JallaRel.Dac.Design.CRDesign")]
	public partial class TCRDataSetEditor : TCRComponentEditor // , IUnknown
	{
		
		
		/// <summary>
		/// Does nothing unless the DataSet Manager package is loaded in the process and the
		/// component has an owner. The owner's name and the data set's name identify the target.
		/// Procedure names are matched case-insensitively. Any other name is ignored.
		/// </summary>
		internal void ExecuteDsmAction([In] string ProcName)
		{
			if (Windows.GetModuleHandle("DataSetManager105.bpl") != System.IntPtr.Zero && (TComponentHelper.get_Owner(Component) != null))
			{
				string ownername = TComponentHelper.get_Name(TComponentHelper.get_Owner(Component));
				string datasetname = ((TDataSet)Component).Name;
				if (SysUtils.SameText(ProcName, "CreateDefaultControl"))
				{
					CRDesign.CreateDefaultControl(ownername, datasetname);
				}
				else if (SysUtils.SameText(ProcName, "ShowDataSetManager"))
				{
					CRDesign.ShowDataSetManager(ownername, datasetname);
				}
			}
		}
		
		internal void DsmCreateDefaultControl()
		{
			// The data set is shown in the DataSet Manager first, then the default control is
			// created for it.
			DsmShowInDataSetManager();
			ExecuteDsmAction("CreateDefaultControl");
		}
		
		internal void DsmShowInDataSetManager()
		{
			ExecuteDsmAction("ShowDataSetManager");
		}
		
		/// <summary>
		/// The method for the "-" separator verb, so running that verb does nothing.
		/// </summary>
		internal void Separator()
		{
		}

		protected internal void ShowFieldsEditor()
		{
			bool needcreate;
			// An attached designer that is not a TDSDesigner is freed so that a fresh fields editor gets created.
			if (((TDataSet)Component).Designer == null)
				needcreate = true;
			else if (!(((TDataSet)Component).Designer is TDSDesigner))
			{
				((TDataSet)Component).Designer.Free();
				needcreate = true;
			}
			else
				needcreate = false;
			// A new fields editor is created only when no suitable designer is attached. Otherwise
			// the existing designer's editor form is brought back into view.
			if (needcreate)
				DSDesign.ShowFieldsEditor(Designer, Component as TDataSet, TDSDesigner.__n27af530a5eeedc8e99588b88.__nb235c1e93c71e7796b98d39c);
			else
			{
				TDSDesigner vcldesigner = ((TDataSet)Component).Designer as TDSDesigner;
				((TCustomForm)vcldesigner.FieldsEditor).Show();
			}
		}

		protected internal virtual void ShowDataEditor()
		{
			CRDesign.ShowEditor(TCRDataEditorForm.DataEditorKind.fn, FCRDesignUtilsClass, Component, Designer, "");
		}

		protected internal override void InitVerbs()
		{
			base.InitVerbs();
			// The package is checked once, while the editor is being built. These three verbs
			// appear only if it was already loaded then.
			if (Windows.GetModuleHandle("DataSetManager105.bpl") != System.IntPtr.Zero)
			{
				AddVerb("-", new TVerbMethod(Separator));
				AddVerb("Create default control", new TVerbMethod(DsmCreateDefaultControl));
				AddVerb("Show in DataSet Manager", new TVerbMethod(DsmShowInDataSetManager));
			}
		}

		public TCRDataSetEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
		{
		}
	}
}
