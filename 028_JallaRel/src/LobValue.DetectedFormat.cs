using JallaRel.DbTools;

/// <summary>
/// The detected format as LobValue's own GetFormattedValue reads it (the interface's member is explicit).
/// </summary>
public partial class LobValue
{
	public LobFormat DetectedFormat
	{
		get { return detectedFormat; }
	}
}
