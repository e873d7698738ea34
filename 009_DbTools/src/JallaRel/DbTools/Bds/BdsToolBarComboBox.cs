/*
 * Toolbar combo box that keeps working while its native IDE control is absent. Each member goes to
 * the IBdsToolBarComboBox when bdsToolBarControl is set, and to local fields otherwise.
 * Delete(false) copies the native items, selection and text into those fields before the base
 * removes the control, and Recreate replays them onto the new control. OnChange runs the bound
 * command, then raises Change.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using JallaRel.DbTools.Utils;
using Borland.Studio.ToolsAPI;

namespace JallaRel.DbTools.Bds
{
  [ClassInterface(ClassInterfaceType.None)]
	internal class BdsToolBarComboBox : BdsToolBarControl, ICommandBarComboBox
	{
    /// <summary>
    /// Fallback values used while no native control exists. The Text, Width and CaptionVisible
    /// getters refresh them from the native control on each read.
    /// </summary>
    protected string text = string.Empty;
    protected bool captionVisible = true;
    protected int selIndex;
    protected int width = 100;
    /// <summary>
    /// Holds items only while no native control exists. Recreate empties and nulls it, and
    /// Delete(false) creates a new list.
    /// </summary>
    protected ArrayList items = new ArrayList();

    public BdsToolBarComboBox(BdsToolBar bdsToolBar) : base(bdsToolBar)
    {
    }

    #region BdsToolBarControl methods

    protected override int NativeType
    {
      get { return 2; }
    }

    /// <summary>
    /// Replay order matters: items are added before SelectedIndex so the stored index refers to
    /// restored entries, and the text is applied last.
    /// </summary>
    internal override void Recreate()
    {
      base.Recreate();

      // need to restore combobox props
      if (bdsToolBarControl != null)
      {
        CaptionVisible = captionVisible;
        Width = width;

        // With the native control present, AddItem goes to that control, not back into the list
        // being enumerated.
        foreach(string item in items)
          AddItem(item);

        items.Clear();
        items = null;

        SelectedIndex = selIndex;
        // The edit text set while no native control stood (or kept by Delete) goes on it too.
        Text = text;
      }
    }

    /// <summary>
    /// Only a non-disposing delete of a live native control is snapshotted; a disposing delete
    /// drops the state.
    /// </summary>
    internal override void Delete(bool dispose)
    {
      // need to save combobox props
      if (!dispose && bdsToolBarControl != null)
      {
        items = new ArrayList();

        // The indexer reads from the native control here, because bdsToolBarControl is still set
        // until base.Delete runs.
        for (int i = 0; i < ItemCount; i++)
          items.Add(this[i]);
 
        selIndex = SelectedIndex;
        text = Text;
      }

      base.Delete(dispose);
    }

    #endregion

    #region ICommandBarComboBox Members

    public string this[int index]
    {
      get
      { 
        if (bdsToolBarControl != null)
          return ((IBdsToolBarComboBox)bdsToolBarControl).GetItem(index);

        return (string)items[index];
      }
      set
      {
        if (bdsToolBarControl != null)
          ((IBdsToolBarComboBox)bdsToolBarControl).SetItem(index, value);
        else
          items[index] = value;
      }
    }

    public bool CaptionVisible
    {
      get
      {
        if (bdsToolBarControl != null)
          captionVisible = ((IBdsToolBarComboBox)bdsToolBarControl).CaptionVisible;

        return captionVisible;
      }
      set
      {
        captionVisible = value;

        if (bdsToolBarControl != null)
          ((IBdsToolBarComboBox)bdsToolBarControl).CaptionVisible = captionVisible;
      }
    }

    public int ItemCount
    {
      get
      {
        if (bdsToolBarControl != null)
          return ((IBdsToolBarComboBox)bdsToolBarControl).ItemCount;
      
        return items.Count;
      }
    }

    /// <summary>
    /// Unlike Text and Width, the selected index is not cached on each read; only Delete(false)
    /// captures it.
    /// </summary>
    public int SelectedIndex
    {
      get
      {
        if (bdsToolBarControl != null)
          return ((IBdsToolBarComboBox)bdsToolBarControl).SelectedItem;
        
        return selIndex;
      }
      set
      {
        if (bdsToolBarControl != null)
          ((IBdsToolBarComboBox)bdsToolBarControl).SelectedItem = value;
        else
          selIndex = value;
      }
    }

    public string Text
    {
      get
      {
        if (bdsToolBarControl != null)
          text = ((IBdsToolBarComboBox)bdsToolBarControl).Text;

        return text;
      }
      set
      {
        text = value;

        if (bdsToolBarControl != null)
          ((IBdsToolBarComboBox)bdsToolBarControl).Text = text;
      }
    }

    public int Width
    {
      get
      {
        if (bdsToolBarControl != null)
          width = ((IBdsToolBarComboBox)bdsToolBarControl).Width;

        return width;
      }
      set
      {
        width = value;

        if (bdsToolBarControl != null)
          ((IBdsToolBarComboBox)bdsToolBarControl).Width = width;
      }
    }

    /// <summary>
    /// Returns the new item's index, either from the native control or from ArrayList.Add. For
    /// example, the first item added to an empty list gets 0.
    /// </summary>
    public int AddItem(string item)
    {
      if (bdsToolBarControl != null)
        return ((IBdsToolBarComboBox)bdsToolBarControl).AddItem(item);
  
      return items.Add(item);
    }

    public void ClearItems()
    {
      if (bdsToolBarControl != null)
        ((IBdsToolBarComboBox)bdsToolBarControl).ClearItems();
      else
        items.Clear();
    }

    public void RemoveItem(int index)
    {
      if (bdsToolBarControl != null)
        ((IBdsToolBarComboBox)bdsToolBarControl).RemoveItem(index);
      else
        items.RemoveAt(index);
    }

    #endregion

    #region OnChange

    /// <summary>
    /// The bound command, if any, runs before Change subscribers are notified.
    /// </summary>
    public override void OnChange()
    {
      if (command != null)
        ServiceManager.Commands.InvokeCommand(command);

      if (Change != null)
        Change(this, new EventArgs());
    }

    #endregion

    #region Events

    public event EventHandler Change;

    #endregion
  }
}
