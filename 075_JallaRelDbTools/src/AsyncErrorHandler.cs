namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the delegate for AsyncErrorHandler.
	/// </summary>
	public delegate void AsyncErrorHandler(object sender, AsyncExceptionEventArgs e);

	/// <summary>
	/// Defines the delegate for AsyncExceptionEventHandler.
	/// </summary>
	public delegate void AsyncExceptionEventHandler(object sender, AsyncExceptionEventArgs e);

	/// <summary>
	/// Defines the delegate for AsyncOperationEventHandler.
	/// </summary>
	public delegate void AsyncOperationEventHandler(object sender, AsyncOperationEventArgs e);

}
