namespace JallaRel.DbTools
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Texts of the option value dialog (OptionValueEditor), from OptionEditorResources.resx.
    /// </summary>
    internal class OptionEditorResources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new ResourceManager(typeof(OptionEditorResources));
                return resourceMan;
            }
        }

        internal static string btOkText
        {
            get { return ResourceManager.GetString("btOkText", ServiceManager.CultureInfo); }
        }

        internal static string btCancelText
        {
            get { return ResourceManager.GetString("btCancelText", ServiceManager.CultureInfo); }
        }

        internal static string Text
        {
            get { return ResourceManager.GetString("Text", ServiceManager.CultureInfo); }
        }
    }
}
