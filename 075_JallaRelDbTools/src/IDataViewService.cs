namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods exposed by the object
	/// that provides data view services to IOsUDB and the
	/// integrated providers.
	/// </summary>
	public interface IDataViewService
	{
		/// <summary>
		/// Read-only; CreateDataView is the only member here that yields another view.
		/// </summary>
		IDataView DefaultDataView { get; }

		IWindow Window { get; }

		IDataView CreateDataView();

		object EditLobData(object data);
	}
}
