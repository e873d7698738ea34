/*
 * Registers the table editor's commands in the Document category. It lays them out on a Table menu
 * and on three context popups, one each for columns, indexes and constraints. The menu shows
 * automatically in the "Table" UI context, and its parent and position depend on the shell's
 * IdeType in the same way as the Data menu. Only commands and bar controls are created here; no
 * handlers are bound in this class.
 */
using System;

using Devart.SytaTor;

internal sealed class TableEditorCommands
{
    /// <summary>
    /// Each popup carries only the commands for its own kind of object, while CRTableMenu carries
    /// every command except MoveUpColumn and MoveDownColumn, which appear only on the columns
    /// popup.
    /// </summary>
    public static void RegisterTableEditorCommands()
    {
        // When IdeType is "BDS", the menu gets no parent and position 70; otherwise it sits under
        // "CRMainMenu" at 560.
        bool isBds = ServiceManager.Shell.IdeType == "BDS";
        string mainMenu = isBds ? null : "CRMainMenu";
        int menuPosition = isBds ? 70 : 560;
        ICommandService commands = ServiceManager.Commands;
        ICommandBarService commandBars = ServiceManager.CommandBars;

        // Commands without a tooltip pass string.Empty. NewColumn, NewIndex, NewForeignKey and
        // NewPrimaryKey take their text from StringsRes, while the others take theirs from SR.
        commands.AddCommand("EditColumn", "Document", "TableEditor", SR.EditColumnCmdText, string.Empty, -1, CommandFlags.Default);
        commands.AddCommand("NewColumn", "Document", "TableEditor", StringsRes.NewColumnCmdText, SR.NewColumnCmdToolTip, 414, CommandFlags.Default);
        commands.AddCommand("InsertColumn", "Document", "TableEditor", SR.InsertColumnCmdText, string.Empty, -1, CommandFlags.Default);
        commands.AddCommand("MoveUpColumn", "Document", "TableEditor", SR.MoveUpColumnCmdText, string.Empty, -1, CommandFlags.Default);
        commands.AddCommand("MoveDownColumn", "Document", "TableEditor", SR.MoveDownColumnCmdText, string.Empty, -1, CommandFlags.Default);
        commands.AddCommand("DeleteColumn", "Document", "TableEditor", SR.DeleteColumnCmdText, SR.DeleteColumnCmdToolTip, 416, CommandFlags.Default);
        commands.AddCommand("EditIndex", "Document", "TableEditor", SR.EditIndexCmdText, string.Empty, -1, CommandFlags.Default);
        commands.AddCommand("NewIndex", "Document", "TableEditor", StringsRes.NewIndexCmdText, SR.NewIndexCmdToolTip, 415, CommandFlags.Default);
        commands.AddCommand("DeleteIndex", "Document", "TableEditor", SR.DeleteIndexCmdText, SR.DeleteIndexCmdToolTip, 417, CommandFlags.Default);
        commands.AddCommand("EditConstraint", "Document", "TableEditor", SR.EditConstraintCmdText, string.Empty, -1, CommandFlags.Default);
        commands.AddCommand("NewForeignKey", "Document", "TableEditor", StringsRes.NewForeignKeyCmdText, SR.NewForeignKeyCmdToolTip, 6, CommandFlags.Default);
        commands.AddCommand("NewPrimaryKey", "Document", "TableEditor", StringsRes.NewPrimaryKeyCmdText, SR.NewPrimaryKeyCmdToolTip, 5, CommandFlags.Default);
        commands.AddCommand("DeleteConstraint", "Document", "TableEditor", SR.DeleteConstraintCmdText, SR.DeleteConstraintCmdToolTip, 417, CommandFlags.Default);

        commandBars.RegisterUIContext("Table", JallaRel.DbTools.Utils.ConfigRes.UIContextIdTable);
        // Auto-visibility is set by name before CRTableMenu is added on the next line.
        commandBars.SetCommandBarAutoVisibility("CRTableMenu", "Table");
        commandBars.AddCommandBar(CommandBarType.Menu, "CRTableMenu", GlossaryRes.TableMenu, mainMenu, menuPosition, false, null, null, Guid.Empty);
        // The three popups get no caption, parent or position; they are only filled with controls
        // below.
        commandBars.AddCommandBar(CommandBarType.Popup, "TableColumnsPopup", null, null, 0, false, null, null, Guid.Empty);
        commandBars.AddCommandBar(CommandBarType.Popup, "TableIndexesPopup", null, null, 0, false, null, null, Guid.Empty);
        commandBars.AddCommandBar(CommandBarType.Popup, "TableConstraintsPopup", null, null, 0, false, null, null, Guid.Empty);

        commandBars.AddBarControl(CommandBarControlType.Button, "EditColumn", "Document", "CRTableMenu", 510, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "NewColumn", "Document", "CRTableMenu", 520, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "InsertColumn", "Document", "CRTableMenu", 530, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "DeleteColumn", "Document", "CRTableMenu", 540, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "EditIndex", "Document", "CRTableMenu", 1010, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "NewIndex", "Document", "CRTableMenu", 1020, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "DeleteIndex", "Document", "CRTableMenu", 1030, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "EditConstraint", "Document", "CRTableMenu", 1510, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "NewForeignKey", "Document", "CRTableMenu", 1520, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "NewPrimaryKey", "Document", "CRTableMenu", 1530, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "DeleteConstraint", "Document", "CRTableMenu", 1540, null);

        // The columns popup starts its position values again at 510, as each popup does,
        // independent of the menu's values.
        commandBars.AddBarControl(CommandBarControlType.Button, "EditColumn", "Document", "TableColumnsPopup", 510, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "NewColumn", "Document", "TableColumnsPopup", 520, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "InsertColumn", "Document", "TableColumnsPopup", 530, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "MoveUpColumn", "Document", "TableColumnsPopup", 1010, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "MoveDownColumn", "Document", "TableColumnsPopup", 1020, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "DeleteColumn", "Document", "TableColumnsPopup", 1510, null);

        commandBars.AddBarControl(CommandBarControlType.Button, "EditIndex", "Document", "TableIndexesPopup", 510, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "NewIndex", "Document", "TableIndexesPopup", 520, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "DeleteIndex", "Document", "TableIndexesPopup", 530, null);

        // The constraints popup offers foreign and primary key creation as its only new items,
        // with deletion placed last at 1010.
        commandBars.AddBarControl(CommandBarControlType.Button, "EditConstraint", "Document", "TableConstraintsPopup", 510, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "NewForeignKey", "Document", "TableConstraintsPopup", 520, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "NewPrimaryKey", "Document", "TableConstraintsPopup", 530, null);
        commandBars.AddBarControl(CommandBarControlType.Button, "DeleteConstraint", "Document", "TableConstraintsPopup", 1010, null);
    }
}
