using System.Drawing;
using System.Collections;

namespace JallaRel.DbTools
{
	[System.Runtime.InteropServices.Guid("093D28EC-4C8A-4926-90E4-9A573B9DF063")]
	public interface ICommandBarService : IService, System.Collections.ICollection
	{
		IShortcutManager ShortcutManager { get; }

		ICommandBar this[int index] { get; }

		ICommandBar this[string name] { get; }

		ICommandBar Add(CommandBarType type, string name, string displayName);

		ICommandBar Add(CommandBarType type, string parentName, string name, string displayName, int position);

		/// <summary>
		/// Creates a bar for the given command under parentName, at the given position.
		/// </summary>
		ICommandBar Add(ICommand command, CommandBarType type, string parentName, int position);

		/// <summary>
		/// Lets the service refresh the controls bound to a command after its state changes.
		/// </summary>
		void OnCommandStateChanged(ICommand command);

		void Remove(ICommandBar commandBar);

		void ShowDynamicPopup(Point position, IList items);

		/// <summary>
		/// Creates a bar of the given kind under parentName (null: at the top) at position; a bar that
		/// opens from a command names it (commandName, commandGroup).
		/// </summary>
		ICommandBar AddCommandBar(CommandBarType type, string name, string displayName, string parentName, int position,
			bool defaultVisible, string commandName, string commandGroup, System.Guid id);

		/// <summary>
		/// Adds a control of the command to the bar at position; caption replaces the command's text (null: none).
		/// </summary>
		ICommandBarControl AddBarControl(CommandBarControlType type, string commandName, string commandGroup,
			string commandBarName, int position, string caption);

		ICommandBarControl AddBarComboBox(CommandBarControlType type, string commandName, string commandGroup,
			string commandBarName, int position, int width, bool showCaption);

		/// <summary>
		/// A UI context is a named state (a project is open, a table is edited); bars tied to it are
		/// shown while it is active.
		/// </summary>
		void RegisterUIContext(string name, string id);

		void SetUIContextActive(string name, bool active);

		/// <summary>While suspended, context changes are gathered and applied when the suspense ends.</summary>
		void SetUIContextChangesSuspense(bool suspend);

		/// <summary>Shows the bar only while the UI context is active.</summary>
		void SetCommandBarAutoVisibility(string commandBarName, string uiContextName);

		/// <summary>Shows the context menu of the selected objects at position.</summary>
		void ShowPopup(Point position, IList selectedObjects, ICommandTarget priorCommandTarget);
    }
}
