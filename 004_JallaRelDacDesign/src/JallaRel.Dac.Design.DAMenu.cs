/*
 * Installs a product's entry in an IDE main menu. The object scans its own items for one whose
 * Name equals the CR menu name, reuses it or adds one, and captions it with the server caption, or
 * with the product caption when an item captioned like the server menu comes before it. AddItems
 * drives this through ProcessSubMenu and Prepare, then uses FHasProduct to choose between adding a
 * separator and returning true, or appending a hidden about item. SubMenu reads FCRMenu, so
 * Prepare must run first.
 */
namespace JallaRel.Dac.Design
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Borland.Delphi;
    using Borland.Delphi.Units;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using Borland.Studio.ToolsAPI;

    [TUnitName("JallaRel.Dac.Design.DAMenu")]
    public partial class TDAProductMenu : TDAMenu
    {
        protected internal IOTAMainMenuService FMenuItems;

        protected internal string FCRMenuName;

        protected internal string FServerMenuCaption;

        protected internal string FProductMenuCaption;

        protected internal string FAboutCaption;

        protected internal string FAboutName;

        protected internal TDAMenuClickEvent FAboutClickEvent;

        protected internal TDAMenuItem FCRMenu;

        protected internal bool FHasProduct;

        /// <summary>
        /// Finds or creates FCRMenu and sets its caption and FHasProduct. The scan stops at the
        /// first item whose Name matches, so only items before it can count as the server menu.
        /// </summary>
        protected internal void Prepare()
        {
            int i;
            int N;
            TDAMenuItem ServerMenu = null;
            N = Count - 1;
            i = 0;
            // This is a Delphi-style counted loop. With Count 3, N becomes 2 and then 3, and i
            // visits 0, 1, 2. An empty menu skips the loop.
            if (N >= i)
            {
                N++;
                do
                {
                    if (string.CompareOrdinal(((TDAMenuItem)get_Items(i)).Name, FCRMenuName) == 0)
                    {
                        FCRMenu = (TDAMenuItem)get_Items(i);
                        // The submenu of an existing entry is processed and, if it already holds
                        // items, gets a separator before anything else is added.
                        SubMenu.ProcessSubMenu();
                        if (SubMenu.Count > 0)
                            SubMenu.AddSeparator();
                        break;
                    }
                    else
                    {
                        // Server-menu detection runs only when a product caption was given. The
                        // match ignores case because both sides pass through UpperCase.
                        if (string.CompareOrdinal(FProductMenuCaption ?? "", "") != 0)
                        {
                            if (string.CompareOrdinal(Borland.Vcl.Units.SysUtils.UpperCase(JallaRel.Dac.Design.Units.DAMenu.RemoveAmpersands(((TDAMenuItem)get_Items(i)).Caption)), Borland.Vcl.Units.SysUtils.UpperCase(JallaRel.Dac.Design.Units.DAMenu.RemoveAmpersands(FServerMenuCaption))) == 0)
                                ServerMenu = (TDAMenuItem)get_Items(i);
                        }
                    }
                    i++;
                }
                while (i != N);
            }
            // FHasProduct is reset here, so a newly added entry always leaves it false.
            FHasProduct = false;
            string S;
            // If no server item matched, the entry takes the server caption; otherwise it takes
            // the product caption.
            if (ServerMenu == null)
                S = FServerMenuCaption;
            else
                S = FProductMenuCaption;
            if (FCRMenu == null)
                FCRMenu = Add(S, FCRMenuName, (TDAMenuClickEvent)null, Count - 1);
            else
            {
                FCRMenu.Caption = S;
                int tmp49C = 0;
                N = SubMenu.Count - 1;
                i = tmp49C;
                if (N >= i)
                {
                    N++;
                    do
                    {
                        // Unlike the server check, this comparison keeps case. The first match
                        // sets FHasProduct and ends the scan.
                        if (string.CompareOrdinal(JallaRel.Dac.Design.Units.DAMenu.RemoveAmpersands(((TDAMenuItem)SubMenu.get_Items(i)).Caption), JallaRel.Dac.Design.Units.DAMenu.RemoveAmpersands(FAboutCaption)) == 0)
                        {
                            FHasProduct = true;
                            break;
                        }
                        i++;
                    }
                    while (i != N);
                }
            }
        }

        protected internal TDAMenu GetSubMenu()
        {
            TDAMenu Result;
            // If Prepare has not yet set FCRMenu, this throws NullReferenceException.
            Result = FCRMenu.SubMenu;
            return Result;
        }

        protected internal TDAMenu SubMenu
        {
            get
            {
                return GetSubMenu();
            }
        }

        /// <summary>
        /// Captions are stored resolved. AProductMenuCaption defaults to empty, which turns off
        /// server-menu detection in Prepare.
        /// </summary>
        public TDAProductMenu([In] string ACRMenuName, [In] string AAboutCaption, [In] string AAboutName, [In] string AServerMenuCaption, [In, DefaultParameterValue("")] string AProductMenuCaption) : base(null, true)
        {
            FCRMenuName = ACRMenuName;
            // The products hand resource keys as captions; Prepare shows and compares the keys' texts.
            FAboutCaption = Borland.Delphi.Units.System.ResolveResString(AAboutCaption);
            FAboutName = AAboutName;
            FServerMenuCaption = Borland.Delphi.Units.System.ResolveResString(AServerMenuCaption);
            FProductMenuCaption = Borland.Delphi.Units.System.ResolveResString(AProductMenuCaption);
        }

        public TDAProductMenu() : base(null, true)
        {
        }

        public virtual bool AddItems([THandle] IntPtr Instance)
        {
            bool Result = default(bool);
            FHInstance = Instance;
            Result = false;
            ProcessSubMenu();
            Prepare();
            if (!FHasProduct)
            {
                // The same instance handle is copied onto SubMenu as well as onto this menu.
                FHInstance = Instance;
                SubMenu.FHInstance = Instance;
                SubMenu.AddSeparator();
                Result = true;
                FHasProduct = true;
            }
            else
                AddAbout().Visible = false;
            return Result;
        }

        public TDAMenuItem AddAbout()
        {
            TDAMenuItem Result;
            // Position -1 is passed, and the item uses the stored about caption, name and click
            // event.
            Result = SubMenu.Add(FAboutCaption, FAboutName, FAboutClickEvent, -1);
            return Result;
        }

        [Browsable(false)]
        public string CRMenuName
        {
            get
            {
                return FCRMenuName;
            }
        }

        [Browsable(false)]
        public string ServerMenuCaption
        {
            get
            {
                return FServerMenuCaption;
            }
        }

        [Browsable(false)]
        public string ProductMenuCaption
        {
            get
            {
                return FProductMenuCaption;
            }
        }

        static TDAProductMenu()
        {
            // Forces the DAMenu unit type's static initialization to run before this class's
            // members are used.
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DAMenu).TypeHandle);
        }

        /// <summary>
        /// Builds a nested menu under ParentItem. This constructor leaves the product fields unset.
        /// </summary>
        public TDAProductMenu(TDAMenuItem ParentItem, [In, DefaultParameterValue(false)] bool AProcessSubMenu) : base(ParentItem, AProcessSubMenu)
        {
        }
    }
}
