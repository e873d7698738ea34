/*
 * A host module that provides a text-editor service and creates its find/replace and find-results
 * tool windows. The constructor fills ModuleInfo, and Attach registers the editor commands against
 * this module. Command update, invoke and handler registration are all passed to
 * CommandTargetHelper. The service is created on the first GetService request and then shared.
 * Detach unloads it and clears the field, so a later request builds a new instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The constructor copies this fixed GUID into info.Id.
	/// </summary>
	[Guid("A400785A-ABFC-4e69-AC95-047527AEF76A")]
	public class TextEditorModule : IModule, ICommandTarget, IModuleServiceProvider
	{
		#region Instance(s) Management

		public TextEditorModule()
		{
			info.AssemblyFile = "JallaRel.DbTools.TextEditor";
			info.ClassName = this.GetType().FullName;
			info.CommandGroup = ConfigRes.GroupTextEditor;
			info.Description = "Text Editor Service";
			info.Id = this.GetType().GUID;
			info.Name = ConfigRes.ModuleTextEditor;
			info.LoadBehaviour = ModuleLoadBehaviour.AfterCommandTargetRegistering;
		}
		#endregion

		#region IModule Members

		public ModuleInfo Info
		{
			get { return info; }
		}

		public void Attach()
		{
			EditorCommandBinder.RegisterEditorCommands(this);
		}

		public void Detach()
		{
			// The service is unloaded only if it was ever created. Clearing the field lets the
			// next GetService create a new one.
			if (_textEditorService != null)
			{
				_textEditorService.Unload();
				_textEditorService = null;
			}
		}

		public void SetupUI()
		{
		}

		public IToolWindowControl CreateToolWindowControl(string id)
		{
			// Both windows come from static creators on TextEditorService, so no service instance
			// is needed. Any other id returns null.
			if (id == JallaRel.DbTools.Utils.ConfigRes.FindReplaceWindowId)
			{
				return (IToolWindowControl)TextEditorService.FindReplaceControlCreator();
			}
			else if (id == JallaRel.DbTools.Utils.ConfigRes.FindResultsWindowId)
			{
				return (IToolWindowControl)TextEditorService.FindResultsControlCreator();
			}

			return null;
		}

		#endregion

		#region IModuleServiceProvider Members

		public void PublishServices()
		{
		}

		public object GetService(Guid serviceId)
		{
			// The class GUID and the interface GUID both resolve to the same single instance.
			if (serviceId == typeof(TextEditorService).GUID || serviceId == typeof(ITextEditorService).GUID)
			{
				if (_textEditorService == null)
				{
					_textEditorService = new TextEditorService();
				}

				return _textEditorService;
			}

			return null;
		}

		public object GetService(Type serviceType)
		{
			if (serviceType == null)
			{
				return null;
			}

			// The lookup goes by the type's GUID, so any other type returns null.
			return GetService(serviceType.GUID);
		}

		#endregion

		#region ICommandTarget Members

		public CommandStatus UpdateCommand(ICommand command)
		{
			return CommandTargetHelper.Update(command);
		}

		public CommandStatus InvokeCommand(ICommand command)
		{
			return CommandTargetHelper.Invoke(command);
		}

		public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
		{
			CommandTargetHelper.RegisterHandlers(commandName, commandGroup, invoke, update);
		}

		#endregion
	
		#region Members

		ModuleInfo info = new ModuleInfo();

		TextEditorService _textEditorService;

		#endregion
	}
}
