// The common layer's texts by key, under the names OraclePackageBase (Res.a) and OracleRowUpdatedEventArgs
// (GetString) call; it stands nowhere in the tree, nor do the texts, so a text comes back as its key.
namespace JallaRel.Common
{
	internal static class Res
	{
		internal static string a(string key)
		{
			return key;
		}

		internal static string GetString(string key)
		{
			return a(key);
		}
	}
}
