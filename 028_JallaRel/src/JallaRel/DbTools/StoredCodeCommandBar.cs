/*
 * Sets up the stored-code toolbar, a hidden menu and two compile commands, and wires the commands
 * to static handlers on the given command target. Both execute handlers compile the active
 * document as an IDbObjectDocument and differ only in the first Compile argument. A shared update
 * handler decides when the commands are enabled.
 */
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
    /// <summary>
    /// Предоставляет метод для создания
    /// пользовательского интерфейса для работы с программными модулями
    /// </summary>
    public class StoredCodeCommandBar
    {
        /// <summary>
        /// Инициализирует пользовательский интерфейс.
        /// </summary>
        /// <param name="commandTarget">
        /// Сервис командного интерфейса
        /// </param>
        public static void SetupUI(ICommandTarget commandTarget)
        {
            // Менеджер команд
            ICommandService commands = ServiceManager.Commands;
            // Менеджер панелей команд
            ICommandBarService cmdBars = ServiceManager.CommandBars;

            // Command context

            ICommandBarContext context =
              commands.Contexts[ConfigRes.CodeContext];
            context.Id = ConfigRes.CodeContextId;

            ICommandBarContext contextObject =
              commands.Contexts[ConfigRes.CodeObjectContext];
            // Both code contexts get the same CodeContextId, and the toolbar and menu below are
            // attached to each of them.
            contextObject.Id = ConfigRes.CodeContextId;

           // Тулбар
            ICommandBar toolBar = cmdBars.Add(CommandBarType.ToolBar,
              ConfigRes.StoredCode, ButtonCaptions.BuilderToolbar());
         
           // Меню
            string barName = ConfigRes.MainMenuBar;
            int id = 560;
            ICommandBar menuBar = cmdBars.Add(CommandBarType.MenuBar,
              barName, ConfigRes.StoredCode + "Menu", ButtonCaptions.CodeMenuCaption(), id);

            context.CommandBars.Add(toolBar);
            // The toolbar is added to both CommandBars and ToolsBarsLayout of each context; the
            // menu goes only into CommandBars.
            context.ToolsBarsLayout.Add(toolBar);
            contextObject.CommandBars.Add(toolBar);
            contextObject.ToolsBarsLayout.Add(toolBar);
             
            // Добавление меню на контекст

            menuBar.Visible = false;
            // The menu is hidden before it is attached to the contexts.
            context.CommandBars.Add(menuBar);
            contextObject.CommandBars.Add(menuBar);

            //  Добавление команд

            // Компиляция

            commands.AddCommand(ConfigRes.CmdCompileObject,
              ConfigRes.GroupStandard, ConfigRes.CategoryDocument,
              ButtonCaptions.CompileObjectCommandText(), ButtonCaptions.CompileObjectCommandTooltip(),
              432);
            // Привязка обработчиков
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdCompileObject,
              ConfigRes.GroupStandard, CompileObject, UpdateCompileObject);

            // Компиляция с сохранением отладочной информации

            commands.AddCommand(ConfigRes.CmdCompileObjectDebug,
              ConfigRes.GroupStandard, ConfigRes.CategoryDocument,
              ButtonCaptions.CompileObjectDebugCommandText(), ButtonCaptions.CompileObjectDebugCommandTooltip(),
              433);
            // Привязка обработчиков
            commandTarget.RegisterCommandHandlers(ConfigRes.CmdCompileObjectDebug,
              ConfigRes.GroupStandard, CompileObjectDebug, UpdateCompileObject);
        }

        /// <summary>
        /// The hard cast throws InvalidCastException if the active document is not an
        /// IDbObjectDocument; UpdateCompileObject leaves the command disabled in that case.
        /// </summary>
        private static void CompileObject(ICommand cmd, ref CommandStatus status)
        {
            IDbObjectDocument doc = (IDbObjectDocument)ServiceManager.Documents.ActiveDocument;
            doc.Compile(false, true);
        }

        private static void CompileObjectDebug(ICommand cmd, ref CommandStatus status)
        {
            IDbObjectDocument doc = (IDbObjectDocument)ServiceManager.Documents.ActiveDocument;
            doc.Compile(true, true);
        }

        private static void UpdateCompileObject(ICommand cmd, ref CommandStatus status)
        {
            // A soft cast is used here, so a null or non-matching document just leaves enabled
            // false.
            IDbObjectDocument doc = ServiceManager.Documents.ActiveDocument as IDbObjectDocument;

            bool enabled = false;

            // Example: a debuggable document that is saved and unchanged has IsNew false and
            // Modified false, so it stays disabled. After an edit, Modified is true and the
            // command is enabled, unless a debug session is running.
            if (doc is IDebugDocument && ((IDebugDocument)doc).Debuggable)
            {
                // The || short-circuits, so ServiceManager.Debugger is only read when the debugger
                // service is loaded.
                enabled = (!ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) ||
                           !ServiceManager.Debugger.HasDebugSession)
                          &&
                          (!doc.IsNew || doc.Modified);
            }

            // Enabled is written on every update, so a command switches off as soon as the
            // conditions fail.
            cmd.Enabled = enabled;
        }
    }
}
