/*
 * Registers the Oracle provider's commands with the command service, places most of them on
 * existing command bars, and binds each one to an execute handler and a status handler on the
 * given command target. The status handlers set Enabled and Visible from the current project,
 * connection or active SQL editor. Several execute handlers cast the current project or connection
 * support without checking it, so they depend on that gating. The resolve-text pair also shares
 * state through the command's Text: the status handler sets it, and the execute handler reads it
 * back to choose between declaration and body.
 */
using System;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;

internal sealed class OracleCommandBinder
{
	/// <summary>
	/// Each command is created with the provider string as its group. The handler registrations at
	/// the end look commands up by the same id and provider pair, so the two must match. Command
	/// bars are fetched by name before any command is added.
	/// </summary>
	public static void RegisterOracleCommands(ICommandTarget commandTarget, string provider)
	{
		ICommand command;
		ICommandService commandsCmeMgr= ServiceManager.Commands;
		ICommandBarService manager = ServiceManager.CommandBars;

		string dbCmdPrefix = DatabaseProviderModule.ContextPrefix;
		ICommandBar sqlEditorCmeBar = manager["PopupSqlEditor"];
		ICommandBar databaseMenuCmeBar = manager[dbCmdPrefix + ConfigRes.DatabaseMenuBar];
		ICommandBar tableCmeBar = manager[ConfigRes.CmdTableBar];
		ICommandBar tableConstrBar = manager[ConfigRes.TableConstraintsPopup];
		ICommandBar projectBar = ServiceManager.CommandBars[ConfigRes.CmdProjectBar];
		
		// No command bar control is created for this command; it is reached only through its
		// handler registration below.
		command = ServiceManager.Commands.AddCommand
			(
				CommandIds.ShowDevExplorer,
				provider,
				ConfigRes.CategoryDatabase,
				WizardText.DescrShowDevExplorer,
				WizardText.TooltipShowDevExplorer,
				5006,
				true, true
			);
		
		command = ServiceManager.Commands.AddCommand
			(
				CommandIds.ConvertNameCase,
				provider,
				ConfigRes.CategorySql,
				WizardText.DescrConvertNameCase,
				WizardText.TooltipConvertNameCase,
				431
			);
		sqlEditorCmeBar.AddControl(command, CommandBarControlType.Button, 2020);
		
		command = ServiceManager.Commands.AddCommand
			(
				CommandIds.ResolveText,
				provider,
				ConfigRes.CategorySql,
				WizardText.DescrResolveCommand,
				WizardText.TooltipResolveCommand,
				-1
			);
		sqlEditorCmeBar.AddControl(command, CommandBarControlType.Button, 2030);


		// Build and Debug share QueryBuild as their status handler and differ only in the flag
		// they pass to CompileFiles.
		command = ServiceManager.Commands.AddCommand
			(
				CommandIds.BuildProject,
				provider,
				ConfigRes.CategoryProject,
				WizardText.DescrBuildProject, 
				WizardText.TooltipBuildProject,
				-1,
				true, false
			);
		projectBar.AddControl(command, CommandBarControlType.Button, 710);

		command = ServiceManager.Commands.AddCommand
			(
				CommandIds.DebugProject, 
				provider,
				ConfigRes.CategoryProject,
				WizardText.DescrDebugProject, 
				WizardText.TooltipDebugProject,
				-1,
				true, false
			);
		projectBar.AddControl(command, CommandBarControlType.Button, 720);
		
		command = ServiceManager.Commands.AddCommand
			(
				CommandIds.StopDeploying, 
				provider,
				ConfigRes.CategoryProject,
				WizardText.DescrStopDeploying,
				WizardText.TooltipStopDeploying,
				-1,
				false, false
			);
		// This call uses the other AddControl overload, which takes no control type or position.
		projectBar.AddControl(command, true);
		
		command = ServiceManager.Commands.AddCommand
			(
				CommandIds.RunDeployScript,
				provider,
				ConfigRes.CategoryProject,
				WizardText.DescrRunDeployScript, 
				WizardText.TooltipRunDeployScript,
				-1,
				true, true
			);
		projectBar.AddControl(command, CommandBarControlType.Button, 2010);
		
		// The trigger and constraint commands each appear on two bars, the table bar and the table
		// constraints popup, from a single command object.
		command = commandsCmeMgr.AddCommand
			(
				CommandIds.CreateTrigger, 
				provider,
				ConfigRes.CategoryTableEditor, 
				WizardText.DescrCreateTrigger, 
				WizardText.TooltipCreateTrigger,
				15,
				true, false
			);
		tableCmeBar.AddControl(command, CommandBarControlType.Button, 1515);
		tableConstrBar.AddControl(command, CommandBarControlType.Button, 1005);

		command = commandsCmeMgr.AddCommand
			(
				CommandIds.CreateTableConstraint, 
				provider,
				ConfigRes.CategoryTableEditor, 
				WizardText.DescrCreateTableConstraint, 
				WizardText.TooltipCreateTableConstraint,
				7,
				true, false
			);
		tableCmeBar.AddControl(command, CommandBarControlType.Button, 1535);
		tableConstrBar.AddControl(command, CommandBarControlType.Button, 1025);
		
		// These two commands take their handler group from the created command rather than the
		// provider argument. Both use QueryOracleConnection, so they can run only against a valid
		// Oracle connection.
		command = commandsCmeMgr.AddCommand
			(CommandIds.ClearCache, provider, ConfigRes.CategoryDatabase, WizardText.DescrClearCache, WizardText.TooltipClearCache,
				302, true, false);
		commandTarget.RegisterCommandHandlers(command.Name, command.Group, new CommandHandler(OnClearCache), new CommandHandler(QueryOracleConnection));
		
		command = commandsCmeMgr.AddCommand
			(CommandIds.ReloadSynonyms, provider, ConfigRes.CategoryDatabase, WizardText.DescrReloadSynonyms, WizardText.TooltipReloadSynonyms,
				301, true, false);
		commandTarget.RegisterCommandHandlers(command.Name, command.Group, new CommandHandler(OnReloadSynonyms), new CommandHandler(QueryOracleConnection));
		
		
		// ShowDevExplorer is registered with a null status handler.
		commandTarget.RegisterCommandHandlers(CommandIds.ShowDevExplorer, provider, new CommandHandler(OnShowDevExplorer), null);
		commandTarget.RegisterCommandHandlers(CommandIds.BuildProject, provider, new CommandHandler(Build), new CommandHandler(QueryBuild));
		commandTarget.RegisterCommandHandlers(CommandIds.DebugProject, provider, new CommandHandler(Debug), new CommandHandler(QueryBuild));
		commandTarget.RegisterCommandHandlers(CommandIds.StopDeploying, provider, new CommandHandler(StopDeploying), new CommandHandler(QueryStopDeploying));
		commandTarget.RegisterCommandHandlers(CommandIds.RunDeployScript, provider, new CommandHandler(RunDeployScript), new CommandHandler(QueryRunDeployScript));
		commandTarget.RegisterCommandHandlers(CommandIds.ResolveText, provider, new CommandHandler(ExecResolveText), new CommandHandler(QueryResolveText));
		// ConvertNameCase uses the shared default status handler, so it gets no Oracle-specific
		// gating.
		commandTarget.RegisterCommandHandlers(CommandIds.ConvertNameCase, provider, new CommandHandler(ExecConvertNameCase), new CommandHandler(CommandHandlers.DefaultStatusHandler));

	}
	
	/// <summary>
	/// Build and Debug are enabled only when the current project is an OracleProjectCompiler that
	/// is neither deploying nor compiling, has a connection and at least one source file. When the
	/// debugger service is loaded, there must also be no active debug session. IsServiceLoaded is
	/// checked first so ProjectManager is not touched when the project service is absent.
	/// </summary>
	private static void QueryBuild(ICommand sender, ref CommandStatus status)
	{
		OracleProjectCompiler prj = ServiceManager.IsServiceLoaded(typeof(IProjectService))
			? ServiceManager.ProjectManager.CurrentProject as OracleProjectCompiler : null;
		sender.Enabled = prj != null && !prj.IsDeploying && !prj.IsCompiling() &&
			prj.Connection != null && prj.GetSourceFiles().Count > 0
			&& (!ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) || !ServiceManager.Debugger.HasDebugSession);
	}

	/// <summary>
	/// The cast is unchecked; QueryBuild is what keeps this from running when the current project
	/// is not an OracleProjectCompiler.
	/// </summary>
	private static void Build(ICommand sender, ref CommandStatus status)
	{
		((OracleProjectCompiler)ServiceManager.ProjectManager.CurrentProject).CompileFiles(false);
	}

	private static void Debug(ICommand sender, ref CommandStatus status)
	{
		((OracleProjectCompiler)ServiceManager.ProjectManager.CurrentProject).CompileFiles(true);
	}

	/// <summary>
	/// The stop command is shown and enabled only while the project is compiling, and is hidden at
	/// all other times.
	/// </summary>
	private static void QueryStopDeploying(ICommand sender, ref CommandStatus status)
	{
		OracleProjectCompiler prj = ServiceManager.IsServiceLoaded(typeof(IProjectService))
			? ServiceManager.ProjectManager.CurrentProject as OracleProjectCompiler : null;
		sender.Visible = sender.Enabled = prj != null && prj.IsCompiling();
	}

	private static void StopDeploying(ICommand sender, ref CommandStatus status)
	{
		((OracleProjectCompiler)ServiceManager.ProjectManager.CurrentProject).CancelCompile();
	}

	/// <summary>
	/// Running the deploy script needs only an Oracle project with source files. Unlike build, it
	/// does not check deploying, compiling or the connection.
	/// </summary>
	private static void QueryRunDeployScript(ICommand sender, ref CommandStatus status)
	{
		OracleProjectCompiler prj = ServiceManager.IsServiceLoaded(typeof(IProjectService))
			? ServiceManager.ProjectManager.CurrentProject as OracleProjectCompiler : null;
		sender.Enabled = prj != null && prj.GetSourceFiles().Count > 0;
	}
	
	private static void RunDeployScript(ICommand sender, ref CommandStatus status)
	{
		((OracleProjectCompiler)ServiceManager.ProjectManager.CurrentProject).RunDeployScript();
	}

	
	/// <summary>
	/// Enabled only when there is a current connection, it is valid, and its provider GUID equals
	/// the GUID of OracleProviderModule. The &amp;&amp; order keeps IsValid and Provider from being
	/// read on null. OnClearCache and OnReloadSynonyms cast ConnectionSupport on the strength of
	/// this check.
	/// </summary>
	private static void QueryOracleConnection(ICommand sender, ref CommandStatus status)
	{
		IDataConnection conn = ServiceManager.Connections.CurrentConnection;
		sender.Enabled = conn != null && conn.IsValid && conn.Provider == typeof(OracleProviderModule).GUID;
	}
	
	private static void OnShowDevExplorer(ICommand sender, ref CommandStatus status)
	{
		IWindow window = (IWindow)ServiceManager.Windows.FindToolWindow("{EBD84CA5-9008-41f3-BF8C-4E8A8DCF48F7}");
		window.Activate();
	}

	/// <summary>
	/// The command is hidden when there is no active editor or its parser is not a SqlSyntaxParser.
	/// Otherwise the completion type comes from the node at the caret. When that node has no
	/// completion, the type comes from the first part of the document moniker with spaces removed.
	/// Package and Type keep the resolve wording; bodies switch to the show-declaration wording;
	/// any other type leaves the command visible but disabled.
	/// </summary>
	private static void QueryResolveText(ICommand sender, ref CommandStatus status)
	{
		ITextEditor textEditor = ServiceManager.TextEditors.ActiveEditor;
		SqlSyntaxParser parser = textEditor != null ? textEditor.Parser as SqlSyntaxParser : null;
		if(parser != null)
		{
			SqlSyntaxNode node = (SqlSyntaxNode)parser.FindNode(textEditor.CaretPosition, true);
			long type = 0;
			string[] names;
			if(node != null && node.Completion != null)
			{
				type = node.Completion.Type;
			}
			else 
			{
				names = DocumentHelper.SplitMoniker(((SqlSyntaxTree)parser.SyntaxTree).DocumentMoniker, OracleNameConverter.Instance.IdentQuote);
				if(names != null)
				{
					type = CompletionType.Parse(names[0].Replace(" ", ""));
				}
			}
			bool enabled = true;
			switch(type)
			{
				case CompletionType.Package:
				case CompletionType.Type:
					sender.Text	= WizardText.DescrResolveCommand;
					sender.ToolTip = WizardText.TooltipResolveCommand;
					break;
				// The Text set here is what ExecResolveText compares with DescrShowDeclaration to
				// decide isBody. This handler must therefore run before execution for the
				// direction to be right.
				case CompletionType.TypeBody:
				case CompletionType.PacBody:
					sender.Text	= WizardText.DescrShowDeclaration;
					sender.ToolTip = WizardText.TooltipShowDeclaration;
					break;
				default:
					sender.Text	= WizardText.DescrResolveCommand;
					sender.ToolTip = WizardText.TooltipResolveCommand;
					enabled = false;
					break;
			}
			sender.Enabled = enabled; 
			sender.Visible = true;
		}
		else
		{
			sender.Visible = false;
		}
	}
	
	/// <summary>
	/// Walks up from the caret node to find a completion and asks the parser for its counterpart.
	/// When that yields nothing, it falls back to a repository lookup by the name in the document
	/// moniker. Navigation happens only when a counterpart is found; otherwise the command does
	/// nothing.
	/// </summary>
	private static void ExecResolveText(ICommand sender, ref CommandStatus status)
	{
		ITextEditor textEditor = ServiceManager.TextEditors.ActiveEditor;
		if(textEditor != null)
		{
			SqlSyntaxParser parser = (SqlSyntaxParser)textEditor.Parser;
			SqlSyntaxNode node = (SqlSyntaxNode)parser.FindNode(textEditor.CaretPosition, false);
			if(node != null)
			{
				ICodeCompletion completion = null;
				bool isBody = sender.Text == WizardText.DescrShowDeclaration;
				// The types searched for are the ones the current context sits inside: bodies when
				// showing a declaration, package or type specs when resolving. Types are combined
				// with | and tested with &, so they act as bit flags.
				long bodyType	= isBody ? (CompletionType.PacBody | CompletionType.TypeBody) : (CompletionType.Package | CompletionType.Type);
				// The walk stops at the first ancestor whose completion matches bodyType.
				// completion then holds the completion of the node just below that ancestor if it
				// had one, and otherwise the ancestor's own. Example: the caret is in a procedure
				// with completion P inside a package node. The procedure does not match, so
				// completion = P. The package matches and completion is not null, so P is kept.
				// With no matching ancestor, completion ends as the root's completion, which may
				// be null.
				while(node != null)
				{
					if(node.Completion != null && (node.Completion.Type & bodyType) != 0)
					{
						if(completion != null)
						{
							break;
						}
						completion = node.Completion;
						break;
					}
					completion = node.Completion;
					node = (SqlSyntaxNode)node.Parent;
				}
				ICodeCompletion navigatable = completion != null ? parser.FindNavigatable((CompletionItem)completion, isBody, true) : null;
			
				if(navigatable == null)
				{
					string[] names = DocumentHelper.SplitMoniker
						(((SqlSyntaxTree)parser.SyntaxTree).DocumentMoniker, OracleNameConverter.Instance.IdentQuote);
					if(names != null)
					{
						// names[0] holds the object kind parsed here, and names[1] holds the
						// object name used in the lookup below.
						long type = CompletionType.Parse(names[0].Replace(" ", ""));
						if((type & bodyType) != 0)
						{
							//Calculations of new type: if was body => get Package/Type; if was declaration => get its body.
							long newType = isBody
								? (type == CompletionType.PacBody ? CompletionType.Package : CompletionType.Type)
								: (type == CompletionType.Package ? CompletionType.PacBody : CompletionType.TypeBody);
							// Example: if the moniker kind parses to PacBody and isBody is true,
							// newType is Package, and the repository is searched for names[1] as a
							// package.
							navigatable = ((CompletionRepository2)parser.CompletionRepository).FindCompletion(names[1], newType);
						}
					}
				}

				if(navigatable != null)
				{
					navigatable.Navigate(null);
				}
			}
		}
	}

	/// <summary>
	/// Calls the parser's Navigate at the caret with true; this is the action bound to
	/// ConvertNameCase.
	/// </summary>
	private static void ExecConvertNameCase(ICommand sender, ref CommandStatus status)
	{
		ITextEditor textEditor = ServiceManager.TextEditors.ActiveEditor;
		if(textEditor != null)
		{
			SqlSyntaxParser parser = (SqlSyntaxParser)textEditor.Parser;
			parser.Navigate(textEditor.CaretPosition, true);
		}
	}

	/// <summary>
	/// Assumes the current connection's support object is the Oracle one; QueryOracleConnection
	/// gates this.
	/// </summary>
	private static void OnClearCache(ICommand sender, ref CommandStatus status)
	{
		((OracleDataConnectionSupport)ServiceManager.Connections.CurrentConnection.ConnectionSupport).ClearCache();
	}
	
	private static void OnReloadSynonyms(ICommand sender, ref CommandStatus status)
	{
		((OracleDataConnectionSupport)ServiceManager.Connections.CurrentConnection.ConnectionSupport).ReloadSynonyms();
	}
}
