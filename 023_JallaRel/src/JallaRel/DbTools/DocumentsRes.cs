namespace JallaRel.DbTools
{
	// The texts of the parameter dialogs and of the parameters pane. The tree holds no table for them (no DocumentsRes
	// and no ParameterEditorStrings resources), so each is written plainly from its key name.
	internal static class DocumentsRes
	{
		internal static string ParametersForm_btOKText { get { return "OK"; } }
		internal static string ParametersForm_btCancelText { get { return "Cancel"; } }
		internal static string ParametersForm_btHelpText { get { return "Help"; } }
		internal static string ParametersForm_Text { get { return "Parameters"; } }
		internal static string ParameterValueEditorForm_btOKText { get { return "OK"; } }
		internal static string ParameterValueEditorForm_btCancelText { get { return "Cancel"; } }
		internal static string ParameterValueEditorForm_Text { get { return "Parameter Value"; } }
		internal static string ExecutedFormat { get { return "{0} executed ({1} s)."; } }
		internal static string ProcedureExecutedFormat { get { return "Procedure {0} executed ({1} s)."; } }
		internal static string LessThanMillisecond { get { return "less than 0.001"; } }
		internal static string ExecutionErrorFormat { get { return "Error executing {0}."; } }
		internal static string InvalidCastMessage { get { return "A parameter value does not match its data type."; } }
	}

	internal static class ParameterEditorStrings
	{
		internal static string NameColumn { get { return "Name"; } }
		internal static string RemoveButton { get { return "Remove"; } }
		internal static string AddButton { get { return "Add"; } }
		internal static string ParametersLabel { get { return "Parameters:"; } }
		internal static string ValueButton { get { return "..."; } }
		internal static string NullCheckBox { get { return "Null"; } }
		internal static string DataTypeLabel { get { return "Data type:"; } }
		internal static string DirectionLabel { get { return "Direction:"; } }
		internal static string ValueLabel { get { return "Value:"; } }
		internal static string SizeLabel { get { return "Size:"; } }
		internal static string NewMenuItem { get { return "New"; } }
		internal static string RenameMenuItem { get { return "Rename"; } }
		internal static string DeleteMenuItem { get { return "Delete"; } }
		internal static string SeparatorMenuItem { get { return "-"; } }
		internal static string MoveUpMenuItem { get { return "Move Up"; } }
		internal static string MoveDownMenuItem { get { return "Move Down"; } }
		internal static string InvalidNumericConstant { get { return "'{0}' is not a valid number."; } }
		internal static string ParameterNameExists { get { return "A parameter named '{0}' already exists."; } }
	}
}
