namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods exposed by the object
	/// that provides data view services to IOsUDB and the
	/// integrated providers.
	/// </summary>
	[System.Runtime.InteropServices.Guid("F0DA2B23-BF54-4FF1-ABA0-F3A6AA99FFBD")]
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
