namespace JallaRel.DbTools
{
	/// <summary>
	/// No explicit values, so members number from zero in declaration order; Input is zero and is
	/// the default.
	/// </summary>
	public enum ParameterType
	{
		Input,
		InputOutput,
		Output,
		ReturnValue,
		// The Delphi side's names (023's DbToolsService reads the design-time components' parameters by them).
		ptInput = Input,
		ptInputOutput = InputOutput,
		ptOutput = Output,
		ptResult = ReturnValue,
	}
}
