/// <summary>
/// Three enums with explicit values from zero; ActionKind and PaneAction are the action arguments
/// of CommandActionHandler and PaneActionHandler.
/// </summary>
internal enum ViewState
{
    Normal = 0,
    Minimized = 1,
    Maximized = 2,
    Hidden = 3,
}

internal enum ActionKind
{
    Show = 0,
    Hide = 1,
    Update = 2,
    Refresh = 3,
    Reset = 4,
}

internal enum PaneAction
{
    Show = 0,
    Hide = 1,
    Activate = 2,
    Close = 3,
}
