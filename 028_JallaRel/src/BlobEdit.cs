/*
 * Plugs a BLOB button editor into the editor registry. Both the editor and its repository item
 * report LobEditInfo.BlobInfo as their class info, and the repository item turns any value into a
 * placeholder instead of showing binary content.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using JallaRel.DbTools;

internal class BlobEditor : LobButtonEdit
{

    protected override EditorClassInfo EditorClassInfo 
	{
        get 
		{
            return LobEditInfo.BlobInfo;
        }
    }
}

internal class BlobRepositoryItem : LobEditRepositoryItem
{
    public BlobRepositoryItem()
    {
        TextEditStyle = TextEditStyles.HideTextEditor;
    }

    public override string EditorTypeName
    {
        get
        {
            return "BlobEdit";
        }
    }

    protected override EditorClassInfo EditorClassInfo
    {
        get
        {
            return LobEditInfo.BlobInfo;
        }
    }

    public override string GetDisplayText(object editValue)
    {
        // This branch runs before the value is examined, so with both flags set even a null value
        // shows a single space instead of NullText.
        if (GetIsEmptyAllowed() && GetIsNullAllowed())
        {
            return " ";
        }
        if (!IsNullValue(editValue))
        {
            return string.Empty;
        }
        return NullText;
    }
}
