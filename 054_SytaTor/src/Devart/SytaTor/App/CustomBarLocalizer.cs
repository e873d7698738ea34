/*
 * Replaces the active DevExpress bar localizer only while customization is running. The first read
 * of BarCustomization creates the instance and its control and makes it the active BarLocalizer;
 * setting the property to null puts the earlier localizer back. Strings still come from the
 * earlier localizer, so only the customization control changes.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.Customization;
using DevExpress.XtraBars.Localization;

namespace Devart.SytaTor.App
{
	public class CustomBarLocalizer : BarLocalizer
	{
        private static CustomBarLocalizer instance = null;

		private BarCustomizationControl customizationControl = null;
        public static BarCustomizationControl BarCustomization
        {
            get
            {
                if (instance == null)
                	Init();

                return instance.customizationControl;
            }
            set
            {
                instance.customizationControl = value;

                if (value == null)
                	Deinit();
            }
        }

        private static void Init()
        {
            instance = new CustomBarLocalizer();
            instance.customizationControl = new BarCustomizationControl();
            // Captured before the switch; otherwise defaultLocalization would be this instance and
            // GetLocalizedString would call itself.
            instance.defaultLocalization = BarLocalizer.Active;
            BarLocalizer.Active = instance;
        }

        private static void Deinit()
        {
            BarLocalizer.Active = instance.defaultLocalization;

            instance = null;
        }

		public override string GetLocalizedString(BarString id)
		{
            return defaultLocalization.GetLocalizedString(id);
		}

        protected override CustomizationControl CreateCustomizationControl()
		{
			return BarCustomization;
		}

        private BarLocalizer defaultLocalization = null;
	}
}
