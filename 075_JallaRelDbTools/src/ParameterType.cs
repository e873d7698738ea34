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
	}
}
