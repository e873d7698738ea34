/*
 * Sets up the standard DbTools commands, their handlers and the tool windows, and routes Visual
 * Studio command traffic to the command service. SetupUI adds commands, then registers handlers
 * under the same ids and group, then creates tool windows. Most handlers act on the active
 * document window. The Design, Text, Data and Plan commands share one handler pair that finds a
 * view by the command's text. PriorityCommandTarget forwards queries and executions for three
 * command groups to the command service and reports every other group as unknown.
 */
using JallaRel.DbTools.Utils;
using System;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio;

namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// Represents a group of standard commands.
	/// </summary>
	internal sealed class VsStandardCommands
	{
		/// <summary>
		/// Requires ServiceManager.Commands and ServiceManager.Windows to be available, since
		/// commands, handlers and windows are all created through them.
		/// </summary>
		public static void SetupUI()
		{
			// Command handlers
			ICommandTarget commandProxy = CommandTargetHelper.Default;
			ICommandService commandService = ServiceManager.Commands;
			// The text given to each view command must match a view name in the document's Views
			// collection, because the switch handlers look views up by command.Text.
			commandService.AddCommand(ConfigRes.Design, ConfigRes.GroupStandard,
				ConfigRes.CategoryView, SR.Design, String.Empty, -1, false, false);
			commandService.AddCommand(ConfigRes.Text, ConfigRes.GroupStandard,
				ConfigRes.CategoryView, GlossaryRes.Text, String.Empty, -1, false, false);
			commandService.AddCommand(ConfigRes.Data, ConfigRes.GroupStandard,
				ConfigRes.CategoryView, GlossaryRes.Data, String.Empty, -1, false, false);
			commandService.AddCommand(ConfigRes.Plan, ConfigRes.GroupStandard,
				ConfigRes.CategoryView, SR.Plan, String.Empty, -1, false, false);
			commandService.AddCommand(ConfigRes.CmdF1Help, ConfigRes.GroupStandard,
				ConfigRes.CategoryHelp, String.Empty, String.Empty, -1);
			commandService.AddCommand(ConfigRes.CmdCopyFullPath, ConfigRes.GroupStandard,
				ConfigRes.CategoryWindow, String.Empty, String.Empty, -1);
			commandService.AddCommand(ConfigRes.CmdBrowseToFile, ConfigRes.GroupStandard,
				ConfigRes.CategoryWindow, String.Empty, String.Empty, -1);
            
			//
			// Register actions
			//
			commandProxy.RegisterCommandHandlers(ConfigRes.CmdNewSqlEditor,
				ConfigRes.GroupStandard,
				new CommandHandler(OnNewSqlEditor), new CommandHandler(OnUpdateNewSqlEditor));
			commandProxy.RegisterCommandHandlers(ConfigRes.CmdNewQueryBuilder,
				ConfigRes.GroupStandard,
				new CommandHandler(OnNewQueryBuilder), new CommandHandler(OnUpdateNewQueryBuilder));
			// All four view commands share one handler pair; the command's text decides which view
			// is targeted.
			commandProxy.RegisterCommandHandlers(ConfigRes.Design, ConfigRes.GroupStandard,
				new CommandHandler(OnCmdSwitchView), new CommandHandler(OnUpdateCmdSwitchView));
			commandProxy.RegisterCommandHandlers(ConfigRes.Text, ConfigRes.GroupStandard,
				new CommandHandler(OnCmdSwitchView), new CommandHandler(OnUpdateCmdSwitchView));
			commandProxy.RegisterCommandHandlers(ConfigRes.Data, ConfigRes.GroupStandard,
				new CommandHandler(OnCmdSwitchView), new CommandHandler(OnUpdateCmdSwitchView));
			commandProxy.RegisterCommandHandlers(ConfigRes.Plan, ConfigRes.GroupStandard,
				new CommandHandler(OnCmdSwitchView), new CommandHandler(OnUpdateCmdSwitchView));
			commandProxy.RegisterCommandHandlers(ConfigRes.CmdF1Help,
				ConfigRes.GroupStandard,
				new CommandHandler(OnUpdateCmdF1Help), new CommandHandler(OnCmdF1Help));
			commandProxy.RegisterCommandHandlers(ConfigRes.CmdCopyFullPath,
				ConfigRes.GroupStandard,
				new CommandHandler(OnCmdCopyFullPath), new CommandHandler(OnUpdateCmdCopyFullPath));
			// Browse-to-file reuses the copy-path update handler, so it is shown under the same
			// conditions as copy path.
			commandProxy.RegisterCommandHandlers(ConfigRes.CmdBrowseToFile,
				ConfigRes.GroupStandard, null, new CommandHandler(OnUpdateCmdCopyFullPath));
			// The first two tool windows are created with no creator callback, empty caption and
			// no image.
			ServiceManager.Windows.CreateToolWindow(null, String.Empty, null, ConfigRes.OutlineWindowId);
			ServiceManager.Windows.CreateToolWindow(null, String.Empty, null, ConfigRes.ObjectViewWindowId);
			ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(FindObjectResultsControl.FindObjectControlCreator),
				SR.FindObjectResultsCaption, null, ConfigRes.FindObjectResultsWindowId);
			// The find-object window is kept in a static field of FindObjectControl so it can be
			// reached later.
			FindObjectControl.FindObjectWindow = ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(FindObjectControl.FindObjectsCreator),
				SR.FindObjectCaption, ServiceManager.ImageRepository.GetImage(303), ConfigRes.FindObjectWindowId);
		}

		private static void OnCmdSwitchView(ICommand command, ref CommandStatus status)
		{
			IDocumentWindow window = ServiceManager.Windows.ActiveWindow as IDocumentWindow;
			if (window != null)
			{
				// If the document has no view with this name, the active view stays unchanged but
				// status is still Ok.
				IDocumentView view = window.Document.Views[command.Text];
				if (view != null)
					window.ActiveView = view;
				status = CommandStatus.Ok;
			}
		}

		private static void OnUpdateCmdSwitchView(ICommand command, ref CommandStatus status)
		{
			// Everything is reset first, so the command stays hidden unless the active document
			// has a matching view. Checked marks the view currently shown.
			command.Checked = command.Enabled = command.Visible = false;
			IDocumentWindow window = ServiceManager.Windows.ActiveWindow as IDocumentWindow;
			if (window != null)
			{
				IDocument document = window.Document;
				IDocumentView view = document.Views[command.Text];
				if (view != null)
				{
					command.Enabled = command.Visible = true;
					command.Checked = (window.ActiveView == view);
				}
			}
			status = CommandStatus.Ok;
		}

		private static void OnCmdCopyFullPath(ICommand command, ref CommandStatus status)
		{
			IDocumentWindow window = ServiceManager.Windows.ActiveWindow as IDocumentWindow;
			if (window == null)
			{
				// Outside a document window the command reports failure and copies nothing.
				status = CommandStatus.Fail;
				return;
			}
			IDocument document = window.Document;
			// Passing true keeps the path on the clipboard after the application exits.
			System.Windows.Forms.Clipboard.SetDataObject(document.FileName, true);
		}

		private static void OnUpdateCmdCopyFullPath(ICommand command, ref CommandStatus status)
		{
			IDocumentWindow window = ServiceManager.Windows.ActiveWindow as IDocumentWindow;
			if (window == null)
			{
				status = CommandStatus.Fail;
				return;
			}
			// Shown only for saved, file-based documents, because a new or non-file document has
			// no full path to copy or browse to.
			command.Enabled = command.Visible = (window.Document != null
				&& !window.Document.IsNew && VsDocumentService.IsDocumentFileBased(window.Document));
			status = CommandStatus.Ok;
		}

		private static void OnUpdateCmdF1Help(ICommand command, ref CommandStatus status)
		{
			// Help is reported available only while a document window is active.
			if (ServiceManager.Windows.ActiveWindow is IDocumentWindow)
				status = CommandStatus.Ok;
			else
				status = CommandStatus.Fail;
		}

		private static void OnCmdF1Help(ICommand command, ref CommandStatus status)
		{
			if (ServiceManager.Windows.ActiveWindow is IDocumentWindow)
			{
				command.Visible = command.Enabled = true;
				status = CommandStatus.Ok;
			}
			else
				status = CommandStatus.Fail;
		}

		private static void OnNewSqlEditor(ICommand command, ref CommandStatus status)
		{
			CreateDocument(".sql", ConfigRes.Text);
			status = CommandStatus.Ok;
		}

		private static void OnUpdateNewSqlEditor(ICommand command, ref CommandStatus status)
		{
			command.Visible = true;
			// Creating an editor needs at least one registered database provider.
			command.Enabled = ServiceManager.Providers.Count != 0;
			status = CommandStatus.Ok;
		}

		private static void OnNewQueryBuilder(ICommand command, ref CommandStatus status)
		{
			CreateDocument(".qry", ConfigRes.Design);
		}

		private static void OnUpdateNewQueryBuilder(ICommand command, ref CommandStatus status)
		{
			command.Visible = true;
			command.Enabled = ServiceManager.Providers.Count != 0;
			status = CommandStatus.Ok;
		}


		/// <summary>
		/// Asks the user for a provider and opens a new document of the given extension in the
		/// given view; a null provider means nothing is created. Cancellation is only traced, while
		/// any other error is shown to the user.
		/// </summary>
		private static void CreateDocument(string extension, string viewName)
		{
			try
			{
				IDocument doc = null;
				IDatabaseProvider provider = ProviderSelectionDialog.GetProvider();
				if (provider != null)
				{
					doc = ServiceManager.Documents.CreateDocument("<name>" + extension, provider.Guid, viewName, true, null, null);
					VsDocumentWindow documentWindow = (VsDocumentWindow)ServiceManager.Windows.CreateDocumentWindow(doc);
				}
			}
			catch (OperationCanceledException ex)
			{
				Tracer.WriteException(ex);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}
	}

	internal class PriorityCommandTarget : IOleCommandTarget
	{
		/// <summary>
		/// Standard OLE result telling the shell this target does not handle the group, so it moves
		/// on to other targets.
		/// </summary>
		private const int OLECMDERR_E_UNKNOWNGROUP = unchecked((int)0x80040104);

		public int QueryStatus(ref Guid guidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
		{
			// Only the DbTools command set and the two standard Visual Studio sets are handled. A
			// missing command service is reported the same way.
			if (guidCmdGroup != GuidList.guidDbToolsCmdSet && guidCmdGroup != VSConstants.GUID_VSStandardCommandSet97 && guidCmdGroup != VSConstants.VSStd2K)
				return OLECMDERR_E_UNKNOWNGROUP;
			if (ServiceManager.Commands == null)
				return OLECMDERR_E_UNKNOWNGROUP;
			// The cast requires the command service to implement IVsCommandService.
			return ((IVsCommandService)ServiceManager.Commands).QueryStatus(ref guidCmdGroup, cCmds, prgCmds, pCmdText, null, null);
		}

		public int Exec(ref Guid guidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
		{
			if (guidCmdGroup != GuidList.guidDbToolsCmdSet && guidCmdGroup != VSConstants.GUID_VSStandardCommandSet97 && guidCmdGroup != VSConstants.VSStd2K)
				return OLECMDERR_E_UNKNOWNGROUP;
			if (ServiceManager.Commands == null)
				return OLECMDERR_E_UNKNOWNGROUP;
			return ((IVsCommandService)ServiceManager.Commands).Exec(ref guidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut, null, null);
		}
	}
}
