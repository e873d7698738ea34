namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// The HRESULTs the AD7 debugger objects return; the breakpoint and set-value errors are the
	/// debugger SDK's interface errors (FACILITY_ITF).
	/// </summary>
	public static class VsDebugConstants
	{
		public const int S_OK = 0;
		public const int S_FALSE = 1;
		public const int E_NOTIMPL = unchecked((int)0x80004001);
		public const int E_BP_DELETED = unchecked((int)0x80040060);
		public const int E_SETVALUE_VALUE_CANNOT_BE_SET = unchecked((int)0x80040400);
	}
}
