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
    }
}
