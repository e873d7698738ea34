/*
 * Base drop-down editor for the property grid. On edit it shows an owner-drawn list box filled by
 * GetValues and preselects the entry whose text matches the current value. It returns the picked
 * entry after SetValue has had a chance to adjust it. The list box is built once and reused unless
 * a subclass sets DynamicValueList. Selecting an item closes the drop-down at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace JallaRel.Common.Design
{
  public class ListEditor : UITypeEditor
  {
    private IWindowsFormsEditorService edSvc = null;
    private ListBox listBox;
    private bool dynamicValueList;
    /// <summary>
    /// Set after the first fill. While DynamicValueList is false, later edits reuse the same list
    /// box and items.
    /// </summary>
    private bool initialized;

    public ListEditor()
    {
    }

    #region Properties

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      if (context != null && context.Instance != null)
        return UITypeEditorEditStyle.DropDown;

      return base.GetEditStyle(context);
    }

    protected bool DynamicValueList
    {
      get { return dynamicValueList; }
      set { dynamicValueList = value; }
    }

    #endregion

    #region Events
  
    protected virtual void GetValues(object instance, ListBox.ObjectCollection values) 
    {
    }

    protected virtual void SetValue(object listItem, ref object value)
    {
    }

    #endregion

    #region Editing routines

    public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value) 
    {
      if (context != null && context.Instance != null && provider != null) 
      {
        edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

        if (edSvc != null) 
        {
          // A subclass that sets DynamicValueList inside GetValues takes effect from the second
          // edit on. The first edit always builds the list because initialized is still false.
          if (!initialized || DynamicValueList)
          {
            CreateListBox();
            initialized = true;

            GetValues(context.Instance, listBox.Items);
          }

          // Matching uses ToString, so a string value and an enum value can both find their entry.
          // With no match, nothing stays selected.
          listBox.SelectedIndex = -1;

          if (listBox.Items.Count > 0) 
          {
            for(int i = 0; i < listBox.Items.Count; i++)
            {
              if (value != null && listBox.Items[i].ToString() == value.ToString())
              {
                listBox.SelectedIndex = i;
                break;
              }
            }
          }

          edSvc.DropDownControl(listBox);

          // A preselected entry counts here too. If the user just closes the drop-down, that entry
          // is returned through SetValue.
          if (listBox.SelectedIndex >= 0)
          {
            value = listBox.Items[listBox.SelectedIndex];
            SetValue(value, ref value);
          }
        }
      }
     return value;
    }

    private void CreateListBox()
    {
      listBox = new ListBox();
      listBox.BorderStyle = BorderStyle.None;
      listBox.DrawMode = DrawMode.OwnerDrawVariable;
      listBox.MeasureItem += new MeasureItemEventHandler(ListBox_MeasureItem);
      listBox.DrawItem += new DrawItemEventHandler(ListBox_DrawItem);
      listBox.SelectedIndexChanged += new EventHandler(ListBox_SelectedIndexChanged);
    }

    private void ListBox_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (edSvc != null)
        edSvc.CloseDropDown();
    }

    private void ListBox_MeasureItem(object sender, MeasureItemEventArgs e)
    {
      ContainerControl form = (ContainerControl) listBox.GetContainerControl();
      listBox.Font = form.Font;
      e.ItemHeight = form.Font.Height + 2;

      // The height fits every row plus a third of a row. For example, 5 items at 15 px give 75 + 5
      // = 80. The list box is shrunk only when this is less than the container's height.
      int neededHeight = e.ItemHeight * listBox.Items.Count + e.ItemHeight / 3;

      if (neededHeight < form.Height)
        listBox.Height = neededHeight;
    }

    private void ListBox_DrawItem(object sender, DrawItemEventArgs e)
    {
      e.DrawBackground();

      Brush brush;

      if ((e.State & DrawItemState.Selected) != 0)
        brush = SystemBrushes.HighlightText;
      else
        brush = SystemBrushes.WindowText;

      StringFormat sf = new StringFormat();
      sf.LineAlignment = StringAlignment.Center;

      if (e.Index >= 0)
        e.Graphics.DrawString(listBox.Items[e.Index].ToString(), e.Font, brush, e.Bounds, sf);
    }

    #endregion
  }
}
