// TScDualListEditorForm, the base of the algorithms form (ScCollectionEditor), declared nowhere in the part: two lists
// with move buttons, written from TScAlgorithmsForm's overrides on the DAC family's kin (004's TDADualListEditorForm).
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.SecureBridge.Design
{
	[TUnitName("JallaRel.SecureBridge.Design.ScDualListEditor")]
	public partial class TScDualListEditorForm : TScEditorForm
	{
		public TPanel PanelButtons;
		public TLabel SrcLabel, DstLabel;
		public TListBox SrcList, DstList;
		public TButton IncludeBtn, IncAllBtn, ExcludeBtn, ExAllBtn, UpBtn, DownBtn;

		public TScDualListEditorForm(System.ComponentModel.Component Owner) : base(Owner)
		{
		}

		[TIdentifier("CreateNew")]
		public TScDualListEditorForm(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] int Dummy, [In, DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 Overload) : base(AOwner, Dummy, Overload)
		{
		}

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			Width = 420; Height = 320;
			var src = new TPanel(this) { Parent = this, Align = TAlign.alLeft, Name = "SrcPanel", Width = 170 };
			SrcLabel = new TLabel(this) { Parent = src, Align = TAlign.alTop, Name = "SrcLabel", Caption = "Available" };
			SrcList = new TListBox(this) { Parent = src, Align = TAlign.alClient, Name = "SrcList", MultiSelect = true };
			PanelButtons = new TPanel(this) { Parent = this, Align = TAlign.alLeft, Name = "PanelButtons", Width = 50 };
			IncludeBtn = new TButton(this) { Parent = PanelButtons, Name = "IncludeBtn", Caption = ">", Top = 20, Width = 40 };
			IncAllBtn = new TButton(this) { Parent = PanelButtons, Name = "IncAllBtn", Caption = ">>", Top = 50, Width = 40 };
			ExcludeBtn = new TButton(this) { Parent = PanelButtons, Name = "ExcludeBtn", Caption = "<", Top = 80, Width = 40 };
			ExAllBtn = new TButton(this) { Parent = PanelButtons, Name = "ExAllBtn", Caption = "<<", Top = 110, Width = 40 };
			UpBtn = new TButton(this) { Parent = PanelButtons, Name = "UpBtn", Caption = "Up", Top = 150, Width = 40 };
			DownBtn = new TButton(this) { Parent = PanelButtons, Name = "DownBtn", Caption = "Down", Top = 180, Width = 40 };
			var dst = new TPanel(this) { Parent = this, Align = TAlign.alClient, Name = "DstPanel" };
			DstLabel = new TLabel(this) { Parent = dst, Align = TAlign.alTop, Name = "DstLabel", Caption = "Used, in order" };
			DstList = new TListBox(this) { Parent = dst, Align = TAlign.alClient, Name = "DstList", MultiSelect = true };
			IncludeBtn.OnClick = s => MoveSelected(SrcList, DstList, DstList.Items.Count);
			IncAllBtn.OnClick = s => MoveAll(SrcList, DstList);
			ExcludeBtn.OnClick = s => MoveSelected(DstList, SrcList, SrcList.Items.Count);
			ExAllBtn.OnClick = s => MoveAll(DstList, SrcList);
			UpBtn.OnClick = s => { int I = GetFirstSelection(DstList); Move(DstList, I, I - 1); };
			DownBtn.OnClick = s => { int I = GetFirstSelection(DstList); Move(DstList, I, I + 1); };
			SrcList.OnClick = s => SetButtons();
			DstList.OnClick = s => SetButtons();
		}

		/// <summary>Fills the lists: the destination with the edited items, the source with the others.</summary>
		protected internal override void DoInit()
		{
			base.DoInit();
			GetSrcListItems(SrcList.Items);
			GetDstListItems(DstList.Items);
			for (int I = 0; I < DstList.Items.Count; I++)
			{
				int J = SrcList.Items.IndexOf(DstList.Items[I]);
				if (J != -1)
					SrcList.Items.Delete(J);
			}
			SetButtons();
			Modified = false;
		}

		protected internal virtual void GetSrcListItems(TStrings Items)
		{
		}

		protected internal virtual void GetDstListItems(TStrings Items)
		{
		}

		protected internal void MoveSelected(TListBox Source, TListBox Dest, int Index)
		{
			for (int I = Source.Items.Count - 1; I >= 0; I--)
				if (Source.get_Selected(I))
				{
					Dest.Items.Insert(Index, Source.Items[I]);
					Source.Items.Delete(I);
					Modified = true;
				}
			SetButtons();
		}

		protected internal void MoveAll(TListBox Source, TListBox Dest)
		{
			for (int I = 0; I < Source.Items.Count; I++)
				Dest.Items.Add(Source.Items[I]);
			Modified = Modified || Source.Items.Count > 0;
			Source.Items.Clear();
			SetButtons();
		}

		protected internal void Move(TListBox List, int FromIndex, int ToIndex)
		{
			if (FromIndex >= 0 && ToIndex >= 0 && ToIndex < List.Items.Count && FromIndex != ToIndex)
			{
				List.Items.Move(FromIndex, ToIndex);
				for (int I = 0; I < List.Items.Count; I++)
					List.set_Selected(I, I == ToIndex);
				Modified = true;
				SetButtons();
			}
		}

		protected internal int GetFirstSelection(TListBox List)
		{
			for (int I = 0; I < List.Items.Count; I++)
				if (List.get_Selected(I))
					return I;
			return -1;
		}

		protected internal void SetButtons()
		{
			IncludeBtn.Enabled = SrcList.SelCount > 0;
			IncAllBtn.Enabled = SrcList.Items.Count > 0;
			ExcludeBtn.Enabled = DstList.SelCount > 0;
			ExAllBtn.Enabled = DstList.Items.Count > 0;
			UpBtn.Enabled = DstList.SelCount == 1 && GetFirstSelection(DstList) > 0;
			DownBtn.Enabled = DstList.SelCount == 1 && GetFirstSelection(DstList) < DstList.Items.Count - 1;
		}
	}
}
