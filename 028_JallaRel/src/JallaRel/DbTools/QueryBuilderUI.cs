/*
 * Builds the query builder's commands and menus. It takes the existing query toolbar, query menu
 * bar and query context by name, and creates three popup menus for relations, tables and table
 * titles inside that context. It then registers each query command and places it on a chosen
 * subset of those bars. Commands and bars are only connected here; no handlers are bound in this
 * method.
 */
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
    /// <summary>
    /// Класс обеспечивает создание пользовательского интерфейса
    /// построителя запросов.
    /// </summary>
    public sealed class QueryBuilderUI
    {
        /// <summary>
        /// Обеспечивает создание пользовательского интерфейса.
        /// </summary>
        public static void SetupUI()
        {
            // One variable is reused for every command; each AddCommand result is placed on its
            // bars before the next call overwrites it.
            ICommand command;
            ICommandService cmdSys = ServiceManager.Commands;
            ICommandBarService cmdBarSys = ServiceManager.CommandBars;

            // These three are looked up rather than created, so they are expected to be registered
            // under these names before SetupUI runs.
            ICommandBar qToolBar = cmdBarSys[
              ConfigRes.QueryToolBar];
            ICommandBar qMenuBar = cmdBarSys[
              ConfigRes.QueryMenuBar];
            ICommandBarContext qContext = cmdSys.Contexts[
              ConfigRes.QueryContext];

// Создание контекстного меню для связи
            ICommandBar relMenu = cmdBarSys.Add(
              CommandBarType.Popup, ConfigRes.RelationPopup, "");
			// The popup is created with an empty caption and tagged with its Id; adding it to the
			// query context's bars makes it part of that context.
			relMenu.Id = ConfigRes.QueryRelationMenuId;
            qContext.CommandBars.Add(relMenu);

// Создание контекстного меню для таблицы запроса
            ICommandBar tblMenu = cmdBarSys.Add(
              CommandBarType.Popup, ConfigRes.TableControlPopup, "");
			tblMenu.Id = ConfigRes.QueryTableMenuId;
            qContext.CommandBars.Add(tblMenu);

// Создание контекстного меню для заголовка таблицы запроса
            ICommandBar ttlMenu = cmdBarSys.Add(
              CommandBarType.Popup, ConfigRes.TitlePopup, "");
			ttlMenu.Id = ConfigRes.QueryTableTitleMenuId;
            qContext.CommandBars.Add(ttlMenu);

    // Добавление команд

            // сортировка/группировка

            command = cmdSys.AddCommand(ConfigRes.CmdSortAsc, ConfigRes.GroupStandard,
              ConfigRes.CategoryQuery, StringsRes.SortAscCmdText, StringsRes.SortAscCmdToolTip,
              400);
            // Sort ascending appears in three places: toolbar, menu bar and table popup. The flag
            // given to AddControl differs per place and per command: true here on the two bars but
            // false in the popup.
            qToolBar.AddControl(command, true);
            qMenuBar.AddControl(command, true);
            tblMenu.AddControl(command, false);

            command = cmdSys.AddCommand(ConfigRes.CmdSortDesc, ConfigRes.GroupStandard,
              ConfigRes.CategoryQuery, StringsRes.SortDescCmdText,
              StringsRes.SortDescCmdToolTip, 401);
            qToolBar.AddControl(command, false);
            qMenuBar.AddControl(command, false);
            tblMenu.AddControl(command, false);

            command = cmdSys.AddCommand(ConfigRes.CmdGroupBy, ConfigRes.GroupStandard,
              ConfigRes.CategoryQuery, ButtonCaptions.GroupByCommandText(),
              ButtonCaptions.GroupByCommandToolTip(),
              403);

            // Group By is placed only on the toolbar and menu bar, not in any popup.
            qToolBar.AddControl(command, true);
            qMenuBar.AddControl(command, true);

           // Команда добавления выражения к запросу
            command = cmdSys.AddCommand(ConfigRes.CmdAddToOutput, ConfigRes.GroupStandard,
              ConfigRes.CategoryQuery, ButtonCaptions.AddExpressionCommandText(),
              ButtonCaptions.AddExpressionCommandToolTip(),
              -1 );
            // Adding an expression is offered on the menu bar and table popup but not on the
            // toolbar.
            qMenuBar.AddControl(command, false);
            tblMenu.AddControl(command, true);

            // Добавление комманд для внешнего объединения

            command = cmdSys.AddCommand(ConfigRes.CmdLeftJoin, ConfigRes.GroupStandard,
              ConfigRes.CategoryQuery, ButtonCaptions.LeftJoinCommandText(),
              ButtonCaptions.LeftJoinCommandToolTip(),
              408);
            // Both join commands go to the toolbar, menu bar and relation popup.
            qToolBar.AddControl(command, true);
            qMenuBar.AddControl(command, true);
            relMenu.AddControl(command, false);

            command = cmdSys.AddCommand(ConfigRes.CmdRightJoin, ConfigRes.GroupStandard,
             ConfigRes.CategoryQuery, ButtonCaptions.RightJoinCommandText(),
             ButtonCaptions.RightJoinCommandToolTip(),
             409);
            qToolBar.AddControl(command, false);
            qMenuBar.AddControl(command, false);
            relMenu.AddControl(command, false);

            command = cmdSys.AddCommand(ConfigRes.CmdRemoveRelation, ConfigRes.GroupStandard,
              ConfigRes.CategoryQuery, ButtonCaptions.RemoveRelationCommandText(),
              ButtonCaptions.RemoveRelationCommandToolTip(),
              -1);
            // Removing a relation is available only in the relation popup.
            relMenu.AddControl(command, true);

            // Добавление комманд для таблицы запроса

            command = cmdSys.AddCommand(ConfigRes.CmdSelectAllColumns, ConfigRes.GroupStandard,
              ConfigRes.CategoryQuery, ButtonCaptions.SelectAllCommandText(), ButtonCaptions.SelectAllCommandToolTip(),
              -1);
            // The title popup holds select all, unselect all and remove table, added in that
            // order.
            ttlMenu.AddControl(command, false);

            command = cmdSys.AddCommand(ConfigRes.CmdUnSelectAllColumns, ConfigRes.GroupStandard,
              ConfigRes.CategoryQuery, ButtonCaptions.UnSelectAllCommandText(), ButtonCaptions.UnSelectAllCommandToolTip(),
              -1);
            ttlMenu.AddControl(command, false);

            command = cmdSys.AddCommand(ConfigRes.CmdRemoveTable, ConfigRes.GroupStandard,
              ConfigRes.CategoryQuery, ButtonCaptions.RemoveTableCommandText(),
              ButtonCaptions.RemoveTableCommandToolTip(),
              -1);
            ttlMenu.AddControl(command, true);

// Команда показа SQL-запроса и строки редактирования
            command = cmdSys.AddCommand(ConfigRes.CmdShowTabbedEditor, ConfigRes.GroupStandard,
              ConfigRes.CategoryQuery,
              ButtonCaptions.ShowTabbedEditorCommandText(),
              ButtonCaptions.ShowTabbedEditorCommandToolTip(),
              402);
            // This is the only command here given an initial state: it is marked checked before
            // its controls are added to the toolbar and menu bar.
            command.Checked = true;
            qToolBar.AddControl(command, true);
            qMenuBar.AddControl(command, true);
      }
    }
}
