namespace JallaRel.DbTools {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), 
     global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ErrorReportRes {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// The static constructor runs once per process, so the culture is taken from
        /// ServiceManager.CultureInfo at first use of this class; later changes there are not
        /// picked up unless Culture is set.
        /// </summary>
        static ErrorReportRes() {
            // Every lookup below passes this culture, so a null value here means the resource
            // manager uses the current UI culture of the calling thread.
            resourceCulture = ServiceManager.CultureInfo;
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public ErrorReportRes() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Lazy creation without a lock: two threads may each build a manager, but both
                // load the same resources and the last assignment wins, which is harmless.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The manager is keyed on this type, so the embedded resource file must keep
                    // the same namespace and class name as this class or every lookup returns
                    // null.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(typeof(ErrorReportRes));
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Returns the cached CultureInfo for this class
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // Setting this affects every property below from the next lookup on, for all callers,
            // since the field is static.
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &amp;Cancel.
        /// </summary>
        internal static string AdditionalInfo_btCancelText {
            get {
                // Each property returns null when its key is absent from the resource file, so key
                // strings must match the entries exactly.
                return ResourceManager.GetString("AdditionalInfo_btCancelText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &amp;Ok.
        /// </summary>
        internal static string AdditionalInfo_btOkText {
            get {
                return ResourceManager.GetString("AdditionalInfo_btOkText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &amp;Comments:.
        /// </summary>
        internal static string AdditionalInfo_lbCommentsText {
            get {
                return ResourceManager.GetString("AdditionalInfo_lbCommentsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Steps to reproduce this issue:.
        /// </summary>
        internal static string AdditionalInfo_lbStepsText {
            get {
                return ResourceManager.GetString("AdditionalInfo_lbStepsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Additional Information.
        /// </summary>
        internal static string AdditionalInfo_Text {
            get {
                return ResourceManager.GetString("AdditionalInfo_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &amp;Don&apos;t Send.
        /// </summary>
        internal static string ErrorReportForm_btDontSendText {
            get {
                return ResourceManager.GetString("ErrorReportForm_btDontSendText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &amp;Send.
        /// </summary>
        internal static string ErrorReportForm_btSendText {
            get {
                return ResourceManager.GetString("ErrorReportForm_btSendText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Check to add additional information.
        /// </summary>
        internal static string ErrorReportForm_chkAdditionText {
            get {
                return ResourceManager.GetString("ErrorReportForm_chkAdditionText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &lt;&lt; Hide Report.
        /// </summary>
        internal static string ErrorReportForm_lbSeeReportText {
            // The text points left, which suggests it is the label shown while the report is
            // expanded; a form that toggles it likely swaps it with another string.
            get {
                return ResourceManager.GetString("ErrorReportForm_lbSeeReportText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Please tell us about the problem you encountered. JallaRel will use this information to fix this problem.
        /// </summary>
        internal static string ErrorReportForm_lbTellText {
            get {
                return ResourceManager.GetString("ErrorReportForm_lbTellText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &amp;Close.
        /// </summary>
        internal static string ReportContentsForm_btCloseText {
            get {
                return ResourceManager.GetString("ReportContentsForm_btCloseText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Report File:.
        /// </summary>
        internal static string ReportContentsForm_lFileReportText {
            get {
                return ResourceManager.GetString("ReportContentsForm_lFileReportText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The report file was saved to the location:.
        /// </summary>
        internal static string ReportContentsForm_lReportInfoText {
            get {
                return ResourceManager.GetString("ReportContentsForm_lReportInfoText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Report Contents.
        /// </summary>
        internal static string ReportContentsForm_Text {
            get {
                return ResourceManager.GetString("ReportContentsForm_Text", resourceCulture);
            }
        }
    }
}
