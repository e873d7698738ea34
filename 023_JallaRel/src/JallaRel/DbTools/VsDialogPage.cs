/*
 * Links a Visual Studio options dialog page to a WinForms control. A subclass names the control
 * type through OptionsPageControlAttribute, the page constructor creates it by reflection, and
 * Window hands it to the host. On first activation the control fills itself from stored options.
 * On apply it writes edits back, after which the options are saved and a change notification is
 * raised.
 */
using System;
using System.Reflection;
using Microsoft.VisualStudio.Shell;

namespace JallaRel.DbTools {
    public class OptionsPageControlAttribute : Attribute {
        public Type ControlType;

        public OptionsPageControlAttribute(Type controlType) {
            ControlType = controlType;
        }
    }

    public class VsDialogPage : DialogPage {
        bool loaded = false;

        protected BaseOptionsControl Control = null;

        // VSIP framework events
        protected override void OnActivate(System.ComponentModel.CancelEventArgs e) {
            // Loads only on the first activation, so reopening the page keeps edits not yet
            // applied instead of reloading stored values.
            if (!loaded) {
                Control.LoadToControls();
                loaded = true;
            }
        }

        protected override void OnClosed(EventArgs e) {
        }

        protected override void OnDeactivate(System.ComponentModel.CancelEventArgs e) {
        }

        protected override void OnApply(PageApplyEventArgs e) {
            // The control writes into the option group first; only then are the options saved and
            // listeners notified.
            Control.ApplyChanges();
            ServiceManager.Options.Save();

            ServiceManager.Options.OnOptionsChanged(null);

            base.OnApply(e);
        }

        protected override System.Windows.Forms.IWin32Window Window {
            get {
                return Control;
            }
        }

        public VsDialogPage() {
            Type type = GetType();
            // Passing true lets the attribute be found on a base class too. Only the first match
            // is used, and Control stays null when there is no attribute, no control type or no
            // parameterless constructor.
            object[] customAttributes = type.GetCustomAttributes(typeof(OptionsPageControlAttribute), true);

            if (customAttributes.Length > 0) {
                Type controlType = (customAttributes[0] as OptionsPageControlAttribute).ControlType;
                if (controlType != null) {
                    ConstructorInfo constructorInfo = controlType.GetConstructor(Type.EmptyTypes);
                    if (constructorInfo != null)
                        Control = (BaseOptionsControl)constructorInfo.Invoke(null);
                }
            }
        }

    }
}
