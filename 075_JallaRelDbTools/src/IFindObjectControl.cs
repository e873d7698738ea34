namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods that must be implemented by any
	/// control used as the FindObject command helper.
	/// </summary>
	public interface IFindObjectControl : IConnectable
	{
	    /// <summary>Gets or sets a string indicating what database should be shown initially in the control.</summary>
	    string InitialDatabase { get; set; }
	}
}
