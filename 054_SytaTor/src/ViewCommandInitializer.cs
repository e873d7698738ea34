using Devart.SytaTor;

/// <summary>
/// Ends the data view's command set-up: the row and cell commands, which DataViewCommands
/// registers on no bar, are placed on the Data menu after its view and search items.
/// </summary>
internal static class ViewCommandInitializer
{
    public static void Initialize()
    {
        ICommandBarService commandBars = ServiceManager.CommandBars;
        commandBars.AddBarControl(CommandBarControlType.Button, "NewRow", "DataView", "DataMenu", 3010, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "DeleteRow", "DataView", "DataMenu", 3020, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "EmptyCell", "DataView", "DataMenu", 3030, null);
    }
}
