using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Registrator;
using DevExpress.Utils;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

internal class ClobRepositoryItem : LobEditRepositoryItem
{
    public override DevExpress.XtraEditors.BaseEdit CreateEditor()
    {
        // The editor copies this item's IsEmptyAllowed flag into its own properties, so the flag
        // is kept on the instance it creates.
        ButtonEdit edit = base.CreateEditor() as ButtonEdit;
        (edit.Properties as ClobRepositoryItem).SetIsEmptyAllowed(IsEmptyAllowed);
        return edit;
    }

    public override string EditorTypeName 
	{
        get 
		{
            return "ClobEdit";
        }
    }

    public override TextEditStyles TextEditStyle 
	{
        get 
		{
            // The text box is hidden for values longer than 4000 characters, or whenever empty
            // values are allowed.
            if ((OwnerEdit != null && LobEditInfo.IsLongString(OwnerEdit.EditValue)) || IsEmptyAllowed) 
			{
                return TextEditStyles.HideTextEditor;
            }
            return base.TextEditStyle;
        }
    }

    public bool IsNullEdit(object editValue)
    {
        return IsNullValue(editValue);
    }

    /// <summary>
    /// Determines whether the specified object is with empty string.
    /// </summary>
    /// <param name="editValue">An object that specifies the edit value.</param>
    /// <returns>
    /// <b>true</b> if the specified object edit value is empty string, otherwise, <b>false</b>.
    /// </returns>
	public virtual bool HasEmptyString(object editValue) 
	{
		// Null values are ruled out first, so ToString is never called on null.
		return !IsNullValue(editValue) && editValue.ToString().Length == 0;
	}

    /// <summary>
    /// Determines the text displayed within the BLOB or CLOB edit for the editing value specified.
    /// </summary>
    /// <param name="editValue">
    /// An Object that specifies the LOB edit value that is used to calculate the resulting text.
    /// </param>
    /// <returns>
    /// A String that specifies a text to be shown within the LOB edit
    /// </returns>
    public override string GetDisplayText(object editValue) 
    {
        // Null is checked first, so a null value always shows NullText whatever the empty and null
        // flags say.
        if (IsNullValue(editValue))
        {
            return NullText;
        }
        if (GetIsEmptyAllowed() && GetIsNullAllowed()) 
		{
            return string.Empty;
        }
        string text = editValue is string ? editValue as string : base.GetDisplayText(editValue);
        // Text longer than 4000 characters is shown as empty only when null is allowed; otherwise
        // the full text is returned.
        if (LobEditInfo.IsLongString(text) && GetIsNullAllowed()) 
		{ 
			return string.Empty; 
		}
            return text;
        
    }

    protected override EditorClassInfo EditorClassInfo 
	{
        get 
		{
            return LobEditInfo.ClobInfo;
        }
    }
}

internal class ClobEditor : LobButtonEdit
{
    protected override EditorClassInfo EditorClassInfo
    {
        get
        {
            return LobEditInfo.ClobInfo;
        }
    }

    protected override void UpdateMaskBoxDisplayText()
    {
        // For a null value the mask box is cleared, which keeps NullText from appearing as
        // editable text.
        if (((ClobRepositoryItem)GetLobProperties()).IsNullEdit(EditValue))
        {
            MaskBox.SetEditValue(null, string.Empty, true);
            return;
        }
        base.UpdateMaskBoxDisplayText();
    }
}
