/*
 * Holds small interop value types and the combo box control that a command bar creates for
 * ComboBox and DropDown entries. The combo box keeps its items in the CollectionBase list and
 * tracks the selection as an index. It falls back to a free-text buffer when the text matches no
 * item. ExecuteCommand invokes the bound command and then raises Change. Most other control
 * properties return fixed values and ignore assignment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using JallaRel.DbTools;

// ########################################################################
internal struct OleVariantHeader
{
    /// <summary>
    /// The fields form a 16-byte block: a type short, three reserved shorts and two ints for the
    /// value.
    /// </summary>
    public static OleVariantHeader Empty;

    public short VarType;
    public short Reserved1;
    public short Reserved2;
    public short Reserved3;
    public int Value1;
    public int Value2;

    [DllImport("oleaut32.dll")]
    public static extern void VariantInit(int m);

    [DllImport("oleaut32.dll")]
    public static extern int VariantClear(int m);

    static OleVariantHeader()
    {
        Empty.VarType = 0;
        Empty.Reserved1 = 0;
        Empty.Reserved2 = 0;
        Empty.Reserved3 = 0;
        Empty.Value1 = 0;
        Empty.Value2 = 0;
    }
}
// ########################################################################
internal struct IntPair
{
    public static IntPair Empty;

    public int First;
    public int Second;

    static IntPair()
    {
        Empty.First = 0;
        Empty.Second = 0;
    }
}
//**************************************************************************
internal class ComboBoxControl : CollectionBase, 
    ICommandBarComboBox
{
    /// <summary>
    /// This is the selected item index, or -1 when Text comes from the buffer. It starts at 0, so
    /// on a fresh control the first added item becomes the Text.
    /// </summary>
    private int m_posItem;
    private string m_buffer = string.Empty;
    private ICommand m_command = null;

    public ComboBoxControl(ICommandBar commmandbar, ICommand command)
        : base()
    {
        // The command is stored, then cast to CommandItem to attach this control to the given bar,
        // and then enabled.
        this.m_command = command;
        ((CommandItem)command).AttachControl(commmandbar, this);
        command.Enabled = true;
    }
    //**********************************************************************
    public void ExecuteCommand()
    {
        // The command runs before Change is raised, so handlers see the state after it.
        if (m_command != null)
            ServiceManager.Commands.InvokeCommand(m_command);

        if (Change != null)
            Change(this, new EventArgs());
    }
    //**********************************************************************
    protected override void OnRemoveComplete(int index, object value)
    {
        base.OnRemoveComplete(index, value);

        // Removing an item before the selection shifts the index down so it still points at the
        // same item. For example, with A, B, C and index 2 selected, removing A makes the index 1.
        // Removing the selected item itself leaves the index on whatever item moves into its
        // place.
        if (Count == 0)
            m_posItem = -1;
        else if (index < m_posItem)
            m_posItem--;
    }
    //**********************************************************************
    protected override void OnClearComplete()
    {
        base.OnClearComplete();

        // After a clear the count is always zero, so the selection resets to -1.
        if (Count == 0)
            m_posItem = -1;
    }
    //**********************************************************************
    public string this[int index]
    {
        get
        {
            return (string)List[index];
        }
        set
        {
            List[index] = value;
        }
    }
    //**********************************************************************
    public int Width
    {
        get { return 180; }
        set { } // no soporta este propiedad
    }
    //**********************************************************************
    public bool CaptionVisible
    {
        get { return false; }
        set { } // no soporta este propiedad
    }
    //**********************************************************************
    public void RemoveItem(int index) 
    { 
        // This removes by value, taking the first equal string. With duplicates, an earlier copy
        // can go instead of the one at index.
        this.List.Remove(List[index]); 
    }
    //**********************************************************************
    public void ClearItems() 
    { 
        this.List.Clear();
        // Setting Text to an empty string also empties a non-empty buffer and sets the selection
        // to -1.
        this.Text = "";
    }
    //**********************************************************************
    public int ItemCount { get { return this.List.Count; } }
    //**********************************************************************
    public event System.EventHandler Change;
    //**********************************************************************
    public int AddItem(string item) { return this.List.Add(item); }
    //**********************************************************************
    public string Text
    {
        get
        {
            if (List.Count < 1 || m_posItem < 0 || m_posItem >= this.List.Count)
                return m_buffer;
            return (string)List[m_posItem];
        }
        set
        {
            // Text that matches an item selects that item's first index and leaves the buffer as
            // it is. Other text is stored in the buffer and clears the selection. For items X and
            // Y, "Y" selects 1, while "Z" is buffered and gives -1.
            if (List.Contains(value) && List.IndexOf(value) != m_posItem)
            {
                m_posItem = List.IndexOf(value);
            }
            else if (!List.Contains(value) && this.m_buffer != value) 
            {
				this.m_buffer = value;
                this.m_posItem = -1;
            }
        }
    }
    //**********************************************************************
    public int SelectedIndex 
    {
        get { return m_posItem; }
        set
        {
            // Only indexes below the item count are taken, and the buffer is then refreshed from
            // the selection. A value of -1 passes the check, and Text then returns the old buffer,
            // which is copied back unchanged.
            if (value < this.List.Count && m_posItem != value)
            {
                m_posItem = value;
                m_buffer = this.Text;
            }
        }
    }
    //**********************************************************************
    public bool BeginGroup
    {
        get { return false; }
        set { } // no soporta esta propiedad
    }
    //**********************************************************************
    public string Caption
    {
        get { return string.Empty; }
        set { }// no soporta esta propiedad
    }
    //**********************************************************************
    public ICommand Command { get { return m_command; } }
    //**********************************************************************
    public bool Enabled
    {
        get { return true; }
        set { }// no soporta esta propiedad
    }
    //**********************************************************************
    public int Position
    {
        get { return -1; }
        set { }// no soporta esta propiedad
    }
    //**********************************************************************
    public IShortcutTableEntry Shortcut
	{
		get { return null; }
		set { }// no soporta esta propiedad
	}
    //**********************************************************************
    public string ToolTip
    {
        get { return string.Empty; }
        set { } // no soporta esta propiedad
    }
    //**********************************************************************
    public CommandBarControlType Type { get { return CommandBarControlType.ComboBox; } }
    //**********************************************************************
    public bool Visible
    {
        get { return true; }
        set { } // no soporta esta propiedad
    }
    //**********************************************************************
}
