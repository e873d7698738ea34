/// <summary>
///   A strongly-typed resource class, for looking up localized strings, etc.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal class ReportStrings {
    
    /// <summary>
    /// Created on the first read of ResourceManager and reused for every lookup after that.
    /// </summary>
    private static global::System.Resources.ResourceManager resourceMan;
    
    /// <summary>
    /// Passed as the culture to every GetString call; when it is null, ResourceManager uses the
    /// current thread's CurrentUICulture instead.
    /// </summary>
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    static ReportStrings() {
        // Lookups start out in ServiceManager.CultureInfo, read once when the type is first used,
        // so later changes to that value are not seen unless Culture is set again.
        resourceCulture = global::JallaRel.DbTools.ServiceManager.CultureInfo;
    }
    
    public ReportStrings() {
    }
    
    /// <summary>
    ///   Returns the cached ResourceManager instance used by this class.
    /// </summary>
    internal static global::System.Resources.ResourceManager ResourceManager {
        get {
            // There is no lock here, so concurrent first reads may each build a manager, and the
            // last one assigned is the one kept.
            if (object.ReferenceEquals(resourceMan, null)) {
                // Built from the ReportStrings type, so the base name is the type's full name, and
                // resources are read from the assembly that holds this class.
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(typeof(ReportStrings));
                resourceMan = temp;
            }
            return resourceMan;
        }
    }
    
    /// <summary>
    ///   Overrides the current thread's CurrentUICulture property for all
    ///   resource lookups using this strongly typed resource class.
    /// </summary>
    internal static global::System.Globalization.CultureInfo Culture {
        get {
            return resourceCulture;
        }
        set {
            // The field is static, so a new Culture applies to every later lookup on all threads,
            // not just the caller's.
            resourceCulture = value;
        }
    }
    
    internal static string AdditionalInfoCancelText {
        get {
            // Each string property looks its key up at call time with the current Culture; if the
            // key is not present for that culture or its fallbacks, GetString returns null instead
            // of throwing.
            return ResourceManager.GetString("AdditionalInfo_btCancelText", resourceCulture);
        }
    }
    
    internal static string AdditionalInfoOkText {
        get {
            return ResourceManager.GetString("AdditionalInfo_btOkText", resourceCulture);
        }
    }
    
    internal static string AdditionalInfoCommentsText {
        get {
            return ResourceManager.GetString("AdditionalInfo_lbCommentsText", resourceCulture);
        }
    }
    
    internal static string AdditionalInfoStepsText {
        get {
            return ResourceManager.GetString("AdditionalInfo_lbStepsText", resourceCulture);
        }
    }
    
    internal static string AdditionalInfoText {
        get {
            return ResourceManager.GetString("AdditionalInfo_Text", resourceCulture);
        }
    }
    
    internal static string ErrorReportDontSendText {
        get {
            // The ErrorReportForm keys all start with that prefix and an underscore, the same
            // pattern the AdditionalInfo and ReportContentsForm keys use.
            return ResourceManager.GetString("ErrorReportForm_btDontSendText", resourceCulture);
        }
    }
    
    internal static string ErrorReportSendText {
        get {
            return ResourceManager.GetString("ErrorReportForm_btSendText", resourceCulture);
        }
    }
    
    internal static string ErrorReportAdditionText {
        get {
            return ResourceManager.GetString("ErrorReportForm_chkAdditionText", resourceCulture);
        }
    }
    
    internal static string ErrorReportSeeReportText {
        get {
            return ResourceManager.GetString("ErrorReportForm_lbSeeReportText", resourceCulture);
        }
    }
    
    internal static string ErrorReportTellText {
        get {
            return ResourceManager.GetString("ErrorReportForm_lbTellText", resourceCulture);
        }
    }
    
    internal static string ReportContentsCloseText {
        get {
            return ResourceManager.GetString("ReportContentsForm_btCloseText", resourceCulture);
        }
    }
    
    internal static string ReportContentsFileReportText {
        get {
            return ResourceManager.GetString("ReportContentsForm_lFileReportText", resourceCulture);
        }
    }
    
    internal static string ReportContentsReportInfoText {
        get {
            return ResourceManager.GetString("ReportContentsForm_lReportInfoText", resourceCulture);
        }
    }
    
    internal static string ReportContentsText {
        get {
            // The key is read again on every access, so a Culture change shows up on the next read
            // of this property.
            return ResourceManager.GetString("ReportContentsForm_Text", resourceCulture);
        }
    }
}
