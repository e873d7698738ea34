namespace Devart.SytaTor
{
    /// <summary>
    /// Looks up the part's texts, kept in ShellSR.resx beside this file.
    /// </summary>
    internal class ShellSR
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager(typeof(ShellSR));
                return resourceMan;
            }
        }

        internal static string NoSummaryInfo
        {
            get { return ResourceManager.GetString("NoSummaryInfo"); }
        }

        internal static string NoSummaryInfoForSeveralObjects
        {
            get { return ResourceManager.GetString("NoSummaryInfoForSeveralObjects"); }
        }

        internal static string SummaryInfoLoading
        {
            get { return ResourceManager.GetString("SummaryInfoLoading"); }
        }

        internal static string SummaryItemsCount
        {
            get { return ResourceManager.GetString("SummaryItemsCount"); }
        }
    }
}
