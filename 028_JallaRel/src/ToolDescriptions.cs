using JallaRel.DbTools;

/// <summary>
/// Written from its callers: the texts of the LOB editor dialog, kept in SR.
/// </summary>
internal static class ToolDescriptions
{
	public static string LobEditorAccept() { return SR.LobEditorAccept; }
	public static string LobEditorCancel() { return SR.CancelButton; }
	public static string LobEditorHelp() { return SR.LobEditorHelp; }
	public static string LobEditorTitle() { return SR.LobEditorTitle; }
}
