// The half of VsDatabasePackage that its other file leaves to the provider packages (DbToolsMySqlPackage overrides
// these), written from its callers.
namespace JallaRel.DbTools.Vs
{
    public abstract partial class VsDatabasePackage
    {
        protected abstract string ProviderName { get; }
        protected abstract string ProductName { get; }
        protected abstract string ProductFullName { get; }
        protected abstract string ProductHomePage { get; }
        protected abstract string ProductEmail { get; }
        protected abstract DatabaseProviderModule Module { get; }

        /// <summary>A package string (the project factory's filter and extension), cut at its first null.</summary>
        internal static string ReadNullTerminatedString(int resourceId)
        {
            string text = GetResourceString(resourceId);
            int end = text.IndexOf('\0');
            return end < 0 ? text : text.Substring(0, end);
        }
    }
}
