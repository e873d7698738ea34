namespace JallaRel.DbTools.Vs
{
    /// <summary>
    /// The editor's shortcut commands in the package's command set (GuidList.guidDbToolsCmdSet), with the
    /// ids the query editor pane maps the same keys to: Ctrl+R, Ctrl+Shift+P, Ctrl+Alt+H, Ctrl+Shift+Up/Down/Delete.
    /// </summary>
    internal enum CommandId
    {
        Delete_Record_Batch = 0x21,
        Execute = 0x30,
        Parse = 0x32,
        Move_Record_Up_Batch = 0x33,
        Move_Record_Down_Batch = 0x34,
        SetNull = 0x35
    }

    /// <summary>The keyboard messages VsDocumentEditor filters for its shortcut commands.</summary>
    internal enum Win32Const
    {
        WM_KEYDOWN = 0x0100,
        WM_KEYUP = 0x0101,
        WM_SYSKEYDOWN = 0x0104,
        WM_SYSKEYUP = 0x0105
    }
}
