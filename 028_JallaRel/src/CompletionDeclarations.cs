/*
 * Adapts a code completion provider to the Visual Studio package Declarations list that fills
 * completion popups. Each override checks the index against GetCount, then casts the provider's
 * entry to IListMember to read its name, display text, description or image index.
 */
using VelneNo.Syntax;

//**************************************************************************
internal class CompletionDeclarations : Microsoft.VisualStudio.Package.Declarations
{
    private ICodeCompletionProvider _iccProvider;
    //**********************************************************************
    public CompletionDeclarations(ICodeCompletionProvider iccProvider)
    {
        _iccProvider = iccProvider;
    }
    //**********************************************************************
    public override int GetCount()
    {
        // A null provider acts as an empty list, so every index check below rejects all indexes.
        if (_iccProvider == null)
            return 0;

        return _iccProvider.Count;
    }
    //**********************************************************************
    public override string GetDescription(int index)
    {
        // An out-of-range index yields an empty string instead of an exception. GetGlyph uses -1
        // for the same case.
        if (index < 0 || index >= GetCount())
            return string.Empty;

        return (_iccProvider[index] as IListMember).Description;
    }
    //**********************************************************************
    public override string GetDisplayText(int index)
    {
        if (index < 0 || index >= GetCount())
            return string.Empty;

        return (_iccProvider[index] as IListMember).DisplayText;
    }
    //**********************************************************************
    public override int GetGlyph(int index)
    {
        if (index < 0 || index >= GetCount())
            return -1;

        return (_iccProvider[index] as IListMember).ImageIndex;
    }
    //**********************************************************************
    public override string GetName(int index)
    {
        if (index < 0 || index >= GetCount())
            return string.Empty;

        return (_iccProvider[index] as IListMember).Name;
    }
    //**********************************************************************
}
