/// <summary>
/// Holds one boolean flag, read and written through methods.
/// </summary>
internal class ToggleHolder
{
	private bool enabled;

	public bool GetEnabled()
	{
		return this.enabled;
	}

	public void SetEnabled(bool value)
	{
		this.enabled = value;
	}
}
