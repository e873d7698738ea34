using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A named group of settings, read and written by option name and stored by Load/Save.
	/// </summary>
	public interface IOptionGroup : ICloneable
	{
		string Id { get; }
		string DisplayName { get; }

		object GetValue(string optionName);
		void SetValue(string optionName, object value);
		void Load();
		void Save();
	}

	/// <summary>
	/// A page of the options dialog.
	/// </summary>
	public interface IOptionPage
	{
		string Id { get; }
		int Position { get; }
		string HelpKeyword { get; }

		void LoadToControls();
		void ValidateControls();
		void ApplyChanges();
		void DiscardChanges();
	}

	/// <summary>
	/// Creates the option groups and pages a module registered.
	/// </summary>
	public interface IOptionProvider
	{
		IOptionGroup CreateOptionGroup(string id);
		IOptionPage CreateOptionPage(string id);
	}

	/// <summary>
	/// Holds the registered option groups and pages, and the values of the settings.
	/// </summary>
	[System.Runtime.InteropServices.Guid("BEC0B7FB-7193-4EB4-8506-60C40FD59F39")]
	public interface IOptionService : IService
	{
		void RegisterOptionGroup(Guid moduleId, string id);
		void RegisterOptionPage(Guid moduleId, string parentId, string id, string displayName, string helpKeyword, int position);
		IOptionGroup GetOptionGroup(string groupId);
		/// <summary>Returns a copy of the group to be changed and then given to FinishEditGroup.</summary>
		IOptionGroup StartEditGroup(string groupId);
		/// <summary>Keeps (commit true) or drops the changes made since StartEditGroup.</summary>
		void FinishEditGroup(string groupId, bool commit);
		object GetValue(string optionName);
		object GetValue(string groupId, string optionName);
		void SetValue(string optionName, object value);
		void SetValue(string groupId, string optionName, object value);
		void EditOptions();
		void Load();
		void Save();
		void OnOptionsChanged(EventArgs e);

		event EventHandler OptionsChanged;
	}
}
