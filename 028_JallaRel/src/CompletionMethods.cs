/*
 * Adapts a code completion provider to the Visual Studio package Methods list that drives
 * parameter info tips. Entries are cast to ListMember. A method's name joins its data type and
 * name, and its parameters come from the member's Params list as ParameterMember items.
 * Description and type queries return empty strings for every index.
 */
using VelneNo.Syntax;

//**************************************************************************
internal class CompletionMethods : Microsoft.VisualStudio.Package.Methods
{
    private ICodeCompletionProvider _iccProvider;
	//**********************************************************************
    public CompletionMethods(ICodeCompletionProvider iccProvider)
    {
        _iccProvider = iccProvider;
    }

	//**********************************************************************
    internal string GetFirstMemberName()
    { 
		// Reads entry 0 directly with no null or count check, so callers must know the provider
		// holds at least one member.
		return ((ListMember)_iccProvider[0]).Name;
    }
	//**********************************************************************
    public override int GetCount()
    {
        if (_iccProvider == null)
            return 0;
        return _iccProvider.Count;
    }
    //**********************************************************************
    public override string GetDescription(int index)
    {
        if (index < 0 || index >= GetCount())
            return string.Empty;
        return string.Empty;
    }
    //**********************************************************************
    public override string GetName(int index)
    {
        if (index < 0 || index >= GetCount())
            return string.Empty;

        // For example, a member with DataType "int" and Name "Count" is shown as "int Count".
        return ((ListMember)_iccProvider[index]).DataType + " " +
            ((ListMember)_iccProvider[index]).Name;
    }
    //**********************************************************************
    public override int GetParameterCount(int index)
    {
        if (index < 0 || index >= GetCount())
            return 0;

        return ((ListMember)_iccProvider[index]).Params.Count;
    }
    //**********************************************************************
    public override void GetParameterInfo(int index, int parameter, 
        out string name, out string display, out string description)
    {
        // Both the method index and the parameter index are range checked. Because of
        // short-circuit evaluation, the parameter bound is read only after the method index has
        // passed its check. Any failure sets all three outputs to empty strings.
        if (index < 0 || index >= GetCount() ||
            parameter < 0 || parameter >= ((ListMember)
            _iccProvider[index]).
            Params.Count)
        {
            name = string.Empty;
            display = string.Empty;
            description = string.Empty;
            return;
        }

        ParameterMember property = (ParameterMember)((ListMember)
            _iccProvider[index]).Params[parameter];
        // The parameter's Text goes to the display output, kept apart from its name and
        // description.
        name = property.Name;
        description = property.Description;
        display = property.Text;
    }
    //**********************************************************************
    public override string GetType(int index)
    {
        if (index < 0 || index >= GetCount())
            return string.Empty;
        return string.Empty;
    }
    //**********************************************************************
}
