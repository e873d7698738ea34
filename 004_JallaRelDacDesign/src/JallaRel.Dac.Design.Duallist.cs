using Borland.Vcl;
using Borland.Delphi;
using JallaRel.Dac.Units;
using JallaRel.Dac.Design.Units;

namespace JallaRel.Dac.Design
{
  /// <summary>
  /// Form to manage 2 lists
  /// </summary>
  [TUnitNameAttribute("JallaRel.Dac.Design.DADualListEditor")]
  public partial class TDADualListEditorForm : TCREditorForm
  {
    private const ushort VK_UP = 38;
    private const ushort VK_DOWN = 40;

    /// <summary>
    /// [Available Fields > Selected Fields] button click events
    /// </summary>
    public void IncludeBtnClick(object Sender)
    {
      MoveSelected(SrcList, DstList, DstList.Items.Count, true);
    }

    /// <summary>
    /// [Selected Fields < Available Fields] button click events
    /// </summary>
    public void ExcludeBtnClick(object Sender)
    {
      MoveSelected(DstList, SrcList, SrcList.Items.Count, true);
    }

    /// <summary>
    /// ">>" button click event
    /// </summary>
    public void IncAllBtnClick(object Sender)
    {
      MoveAll(SrcList, DstList, DstList.Items.Count);
    }

    /// <summary>
    /// "<<" button click event
    /// </summary>
    public void ExcAllBtnClick(object Sender)
    {
      MoveAll(DstList, SrcList, SrcList.Items.Count);
    }

    /// <summary>
    /// Destination drag over event
    /// </summary>
    public void DstListDragOver(object Sender, object Source, int X,
                                int Y, TDragState State, ref bool Accept)
    {
      Accept = object.Equals(Source, SrcList) && (SrcList.SelCount > 0)
        || object.Equals(Source, DstList) && (DstList.SelCount == 1);
    }

    /// <summary>
    /// Destination drag drop event
    /// </summary>
    public void DstListDragDrop(object Sender, object Source, int X, int Y)
    {
      TPoint pt = new TPoint();
      pt.X = X;
      pt.Y = Y;
      int Index = DstList.ItemAtPos(pt, false);
      if (object.Equals(Source, SrcList))
        MoveSelected(SrcList, DstList, Index, false);
      else if (object.Equals(Source, DstList))
      {
        int FromIndex = GetFirstSelection(DstList);
        Move(DstList, FromIndex, Index);
      }
    }

    /// <summary>
    /// Source drag over event
    /// </summary>
    public void SrcListDragOver(object Sender, object Source, int X,
                                int Y, TDragState State, ref bool Accept)
    {
      Accept = object.Equals(Source, DstList) && (DstList.SelCount > 0);
    }

    /// <summary>
    /// Source drag drop event
    /// </summary>
    public void SrcListDragDrop(object Sender, object Source, int X, int Y)
    {
      if (object.Equals(Source, DstList))
      {
        TPoint pt = new TPoint();
        pt.X = X;
        pt.Y = Y;
        int Index = SrcList.ItemAtPos(pt, false);
        MoveSelected(DstList, SrcList, Index, false);
      }
    }

    public void FormResize(object Sender)
    {
      // Keep buttons panel in the center
      Panel2.Width = (ClientWidth - PanelButtons.Width * 2) / 2;
    }

    public void UpBtnClick(object Sender)
    {
      int I = GetFirstSelection(DstList);
      Move(DstList, I, I - 1);
    }

    public void DownBtnClick(object Sender)
    {
      int I = GetFirstSelection(DstList);
      Move(DstList, I, I + 1);
    }

    public void DstListKeyDown(object Sender, ref ushort Key, TShiftState Shift)
    {
      if (Shift == TShiftState.ssCtrl)
        switch (Key)
        {
          case VK_UP:
            UpBtnClick(null);
            Key = 0;
            break;
          case VK_DOWN:
            DownBtnClick(null);
            Key = 0;
            break;
        }
    }

    public void ListClick(object Sender)
    {
      SetButtons();
    }

    /// <summary>
    /// Init form
    /// </summary>
    protected internal override void DoInit()
    {
      base.DoInit();

      SrcLabel.Caption = GetSrcLabelCaption();
      GetSrcListItems(SrcList.Items);
      DstLabel.Caption = GetDestLabelCaption();
      GetDstListItems(DstList.Items);
      for (int I = 0; I <= DstList.Items.Count - 1; I++)
      {
        int J = SrcList.Items.IndexOf(DstList.Items[I]);
        if (J != -1)
          SrcList.Items.Delete(J);
      }

      SetButtons();

      ConfirmCancel = false;
      Modified = false;

      FormResize(null);
    }

    /// <summary>
    /// Move items from one list to another 
    /// </summary>
    protected internal void MoveSelected(TListBox Source, TListBox Dest, int Index, bool SelectNext)
    {
      for (int I = 0; I <= Dest.Items.Count - 1; I++)
        Dest.set_Selected(I, false);
      int LastSelection = -1;

      for (int I = Source.Items.Count - 1; I >= 0; I--)
        if (Source.get_Selected(I))
        {
          if (Dest.Sorted)
            Dest.Items.AddObject(Source.Items[I], Source.Items.get_Objects(I));
          else
          {
            Dest.Items.InsertObject(Index, Source.Items[I], Source.Items.get_Objects(I));
            Dest.set_Selected(Index, true);
          }
          Source.Items.Delete(I);
          LastSelection = I;
        }

      if (LastSelection >= 0)
      {
        if (SelectNext)
        {
          if (Source.Items.Count > LastSelection)
            Source.set_Selected(LastSelection, true);
          else if (Source.Items.Count > 0)
            Source.set_Selected(Source.Items.Count - 1, true);
        }
        Modified = true;
        SetButtons();
      }
    }

    /// <summary>
    /// Move all items from one list to another
    /// </summary>
    protected internal void MoveAll(TListBox Source, TListBox Dest, int Index)
    {
      for (int I = 0; I <= Dest.Items.Count - 1; I++)
        Dest.set_Selected(I, false);

      for (int I = Source.Items.Count - 1; I >= 0; I--)
        if (Dest.Sorted)
          Dest.Items.AddObject(Source.Items[I], Source.Items.get_Objects(I));
        else
        {
          Dest.Items.InsertObject(Index, Source.Items[I], Source.Items.get_Objects(I));
          Dest.set_Selected(Index, true);
        }
      Source.Items.Clear();
      Modified = true;
      SetButtons();
    }

    /// <summary>
    /// Move item inside list
    /// </summary>
    protected internal void Move(TListBox List, int FromIndex, int ToIndex)
    {
      if ((FromIndex >= 0) && (ToIndex >= 0) && (ToIndex < List.Items.Count) && (FromIndex != ToIndex))
      {
        List.Items.Move(FromIndex, ToIndex);
        List.set_Selected(ToIndex, true);
        Modified = true;
        SetButtons();
      }
    }

    /// <summary>
    /// Get index of first selected item
    /// </summary>
    protected internal int GetFirstSelection(TCustomListBox List)
    {
      for (int I = 0; I <= List.Items.Count - 1; I++)
        if (List.get_Selected(I))
          return I;
      return -1;
    }

    /// <summary>
    /// Set buttons properlies according to current selection
    /// </summary>
    protected internal void SetButtons()
    {
      bool SrcEmpty = SrcList.Items.Count == 0;
      bool DstEmpty = DstList.Items.Count == 0;

      IncludeBtn.Enabled = SrcList.SelCount > 0;
      IncAllBtn.Enabled = !SrcEmpty;
      ExcludeBtn.Enabled = DstList.SelCount > 0;
      ExAllBtn.Enabled = !DstEmpty;
      UpBtn.Enabled = DstList.SelCount == 1 && GetFirstSelection(DstList) > 0;
      DownBtn.Enabled = DstList.SelCount == 1 && GetFirstSelection(DstList) < (DstList.Items.Count - 1);
    }

    /// <summary>
    /// Returns label caption for source box
    /// </summary>
    protected internal virtual string GetSrcLabelCaption()
    {
      return "Source list items";
    }

    /// <summary>
    /// Returns items for source list
    /// </summary>
    protected internal virtual void GetSrcListItems(TStrings Items)
    {
      Items.Clear();
    }

    /// <summary>
    /// Returns label caption for destination box
    /// </summary>
    protected internal virtual string GetDestLabelCaption()
    {
      return "Destination list items";
    }

    /// <summary>
    /// Returns items for destination list
    /// </summary>
    protected internal virtual void GetDstListItems(TStrings Items)
    {
      Items.Clear();
    }

    static TDADualListEditorForm()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DADualListEditor).TypeHandle);
    }

    public TDADualListEditorForm(System.ComponentModel.Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass)
      : base(Owner, CRDesignUtilsClass)
    {
    }

    [TIdentifierAttribute("CreateNew")]
    public TDADualListEditorForm(System.ComponentModel.Component AOwner,
      [System.Runtime.InteropServices.DefaultParameterValue(0)] int Dummy,
      [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.DefaultParameterValue((TCustomForm.__n0be0df517a220723ab663310)0)] TCustomForm.__n0be0df517a220723ab663310 Reserved)
      : base(AOwner, Dummy, Reserved)
    {
    }
  }
}
