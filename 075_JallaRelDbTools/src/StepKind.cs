/*
 * Four debugger step kinds numbered from zero, so StepInto is the default value.
 */
namespace JallaRel.DbTools
{
	public enum StepKind
	{
		StepInto,
		StepOut,
		StepOver,
		Run,
	}
}
