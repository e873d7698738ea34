// Written from its caller (VsProject's index of its items by moniker).

/// <summary>
/// Tells how monikers compare: file paths without case, database-object monikers,
/// "type:fullname(connection)", with it.
/// </summary>
public static class ActiveConnectableProvider
{
    public static bool IgnoresCase(string moniker)
    {
        return moniker != null && !moniker.EndsWith(")");
    }
}
