namespace JallaRel.DbTools.Vs
{
    /// <summary>The keyboard messages VsDocumentEditor filters for its shortcut commands.</summary>
    internal enum Win32Const
    {
        WM_KEYDOWN = 0x0100,
        WM_KEYUP = 0x0101,
        WM_SYSKEYDOWN = 0x0104,
        WM_SYSKEYUP = 0x0105
    }
}
