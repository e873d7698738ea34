/*
 * Runs a design-time editor form that lets the user edit a copy of a dataset's records in a local
 * virtual table and then write them back. DoInit copies FDataSet into the local table, DoSave
 * copies the edits back and closes the table, and DoFinish frees it, so the three run in that
 * order. Edits, clears and file loads set Modified. The Open/Save dialogs share one filter index,
 * which is remembered in the registry between uses.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
namespace JallaRel.Dac.Design
{
	using Units;

	public partial class TVTDataEditorForm : TCRDataEditorForm
	{
		#region Events handlers
		public void btLoadFromFileClick(System.Object Sender)
		{
			// Starts the dialog on the filter index last stored by SaveDefaultExt, or 1 if none is
			// stored.
			OpenDialog.FilterIndex = LoadDefaultExt();
			if (OpenDialog.Execute())
			{
				LocalDataSet.LoadFromFile(OpenDialog.FileName);
				Modified = true;
			}
		}

		public void btSaveToFileClick(System.Object Sender)
		{
			SaveDialog.FilterIndex = LoadDefaultExt();
			if (SaveDialog.Execute())
			{
				string FileName = SaveDialog.FileName;
				SaveDefaultExt(SaveDialog.FilterIndex);
				// An extension is added only when the typed name has none. For example, "data"
				// with filter 2 becomes "data.xml", but "data.txt" stays unchanged.
				if (SysUtils.ExtractFileExt(FileName) == "")
					switch (SaveDialog.FilterIndex)	
					{
						case 1: 
							FileName = FileName + ".vtd";
							break;
						case 2: 
							FileName = FileName + ".xml";
							break;
					}
				// Filter 1 saves in the table's own format and filter 2 saves as XML.
				switch (SaveDialog.FilterIndex)	
				{
					case 1:
						LocalDataSet.SaveToFile(FileName);
						break;
					case 2:
						LocalDataSet.SaveToXML(FileName);
						break;
				}
			}
		}

		public void btClearClick(System.Object Sender)
		{
			LocalDataSet.Clear();
			Modified = true;
		}

		public void DataSourceDataChange(System.Object Sender, TField Field)
		{
			// Skips the status update while no local table exists.
			if (LocalDataSet != null)
			{
				StatusBar.Panels[0].Text = "RecordCount: " + SysUtils.IntToStr(LocalDataSet.RecordCount);
				StatusBar.Panels[1].Text = "RecordNo: " + SysUtils.IntToStr(LocalDataSet.RecNo);
			}
		}

		internal void AfterPost(TDataSet DataSet)
		{
			Modified = true;
		}

		internal void AfterDelete(TDataSet DataSet)
		{
			Modified = true;
		}
		#endregion

		#region Methods
		internal int LoadDefaultExt()
		{
			int Result = 1;
			TRegistry reg = new TRegistry();
			try
			{
				// Opening with true creates the key if it is missing, so a first run still
				// succeeds.
				reg.OpenKey(KeyPath() + "\\" + FolderName, true);
				if (reg.ValueExists("DefaultExt"))
					Result = reg.ReadInteger("DefaultExt");
			}
			finally
			{
				reg.Free();
			}
			return Result;
		}

		internal void SaveDefaultExt(int Value)
		{
			TRegistry reg = new TRegistry();
			try
			{
				reg.OpenKey(KeyPath() + "\\" + FolderName, true);
				reg.WriteInteger("DefaultExt", Value);
			}
			finally
			{
				reg.Free();
			}
		}

		protected internal override void DoInit()
		{
			base.DoInit();
			DataSource.DataSet = null;
			LocalDataSet = new TVirtualTable(this);
			// The source filter is switched off so Assign copies every record, not just the
			// visible ones. The finally block restores it even if Assign throws.
			bool SaveFiltered = FDataSet.Filtered;
			try
			{
				FDataSet.Filtered = false;
				LocalDataSet.Assign(FDataSet);
			}
			finally
			{
				FDataSet.Filtered = SaveFiltered;
			}
			// The local copy then shows the same filter text and on/off state as the source.
			LocalDataSet.Filter = FDataSet.Filter;
			LocalDataSet.Filtered = SaveFiltered;
			Caption = TComponentHelper.get_Name(TComponentHelper.get_Owner(FDataSet)) + "." + FDataSet.Name;
			// The grid is bound only after the local table is filled.
			DataSource.DataSet = LocalDataSet;
			LocalDataSet.Open();
			// The handlers are attached after Open and Modified is cleared afterwards, so only
			// later posts and deletes mark the form as changed.
			LocalDataSet.AfterPost = new TDataSetNotifyEvent(AfterPost);
			LocalDataSet.AfterDelete = new TDataSetNotifyEvent(AfterDelete);
			Modified = false;
		}

		protected internal override void DoSave()
		{
			bool SaveFiltered = LocalDataSet.Filtered;
			try
			{
				// Filtering is lifted so hidden records are also written back to FDataSet.
				LocalDataSet.Filtered = false;
				FDataSet.Assign(LocalDataSet);
				LocalDataSet.Close();
			}
			finally
			{
				LocalDataSet.Filtered = SaveFiltered;
			}
		}

		protected internal override void DoFinish()
		{
			// Frees the table created in DoInit before the base cleanup runs.
			LocalDataSet.Free();
			base.DoFinish();
		}
		#endregion

		#region TVTDataEditorForm class constructors
		public TVTDataEditorForm(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass)
			: base(Owner, CRDesignUtilsClass)
		{
		}

		[TIdentifierAttribute("CreateNew")]
		public TVTDataEditorForm(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In, DefaultParameterValue((TCustomForm.__n0be0df517a220723ab663310)0)] TCustomForm.__n0be0df517a220723ab663310 CreateNew)
			: base(AOwner, Dummy, CreateNew)
		{
		}

		[System.CLSCompliant(false), ComVisible(false)]
		public new partial class cc : TCRDataEditorForm.y
		{
			// Constructors
			public cc()
			      : base()
			{
				FInstanceTypeHandle = typeof(TVTDataEditorForm).TypeHandle;
				FClassParent = TCRDataEditorForm.y.fn;
			}

			static cc()
			{
				hp = new TVTDataEditorForm.cc();
				RuntimeHelpers.RunClassConstructor(typeof(TVTDataEditorForm).TypeHandle);
			}

			// Methods
			public override object __n44d8890f883820620ec58307(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass)
			{
				return new TVTDataEditorForm(Owner, CRDesignUtilsClass);
			}

			public override object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In, DefaultParameterValue((TCustomForm.__n0be0df517a220723ab663310)0)] TCustomForm.__n0be0df517a220723ab663310 CreateNew)
			{
				return new TVTDataEditorForm(AOwner, Dummy, CreateNew);
			}
		}
		#endregion
	}
}
