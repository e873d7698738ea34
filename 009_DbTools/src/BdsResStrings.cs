/*
 * Looks up localized caption strings by fixed key names from the resources embedded with
 * BdsResStrings. One ResourceManager is created lazily on first use and shared by every property,
 * and each property reads its string with the culture held in resourceCulture. That culture starts
 * as ServiceManager.CultureInfo when the type is initialized and can be replaced through Culture,
 * which affects only lookups made afterwards.
 */
using System.Resources;
using JallaRel.DbTools;

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal class BdsResStrings
{
    /// <summary>
    /// Created on the first access to ResourceManager and reused for every later lookup.
    /// </summary>
    private static global::System.Resources.ResourceManager resourceMan;

    /// <summary>
    /// Read from ServiceManager once during type initialization, so later changes there are not
    /// seen unless Culture is set.
    /// </summary>
    private static global::System.Globalization.CultureInfo resourceCulture = ServiceManager.CultureInfo;

    /// <summary>
    /// Gets the <see cref="ResourceManager"/> instance.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager
    {
        get
        {
            if (object.ReferenceEquals(resourceMan, null))
            {
                // The type's full name serves as the base name of the resource set, which is
                // looked up in the assembly that defines BdsResStrings.
                ResourceManager temp = new ResourceManager(typeof(BdsResStrings));
                resourceMan = temp;
            }
            return resourceMan;
        }
    }

    /// <summary>
    /// Gets/sets the CultureInfo to be used when retrieving resources.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture
    {
        get
        {
            return resourceCulture;
        }
        // A culture set here changes the language of every later string lookup in this class.
        set
        {
            resourceCulture = value;
        }
    }

    internal static string AdditionalInfo_btCancelText
    {
        get
        {
            // GetString returns null when the key is found neither for this culture nor for its
            // fallbacks.
            return ResourceManager.GetString("AdditionalInfo_btCancelText", resourceCulture);
        }
    }

    internal static string AdditionalInfo_btOkText
    {
        get
        {
            return ResourceManager.GetString("AdditionalInfo_btOkText", resourceCulture);
        }
    }

    internal static string AdditionalInfo_lbCommentsText
    {
        get
        {
            return ResourceManager.GetString("AdditionalInfo_lbCommentsText", resourceCulture);
        }
    }

    internal static string AdditionalInfo_lbStepsText
    {
        get
        {
            return ResourceManager.GetString("AdditionalInfo_lbStepsText", resourceCulture);
        }
    }

    internal static string AdditionalInfo_Text
    {
        get
        {
            return ResourceManager.GetString("AdditionalInfo_Text", resourceCulture);
        }
    }

    internal static string ErrorReportForm_btDontSendText
    {
        get
        {
            return ResourceManager.GetString("ErrorReportForm_btDontSendText", resourceCulture);
        }
    }

    internal static string ErrorReportForm_btSendText
    {
        get
        {
            return ResourceManager.GetString("ErrorReportForm_btSendText", resourceCulture);
        }
    }

    internal static string ErrorReportForm_chkAdditionText
    {
        get
        {
            return ResourceManager.GetString("ErrorReportForm_chkAdditionText", resourceCulture);
        }
    }

    internal static string ErrorReportForm_lbSeeReportText
    {
        get
        {
            return ResourceManager.GetString("ErrorReportForm_lbSeeReportText", resourceCulture);
        }
    }

    internal static string ErrorReportForm_lbTellText
    {
        get
        {
            return ResourceManager.GetString("ErrorReportForm_lbTellText", resourceCulture);
        }
    }

    internal static string ReportContentsForm_btCloseText
    {
        get
        {
            return ResourceManager.GetString("ReportContentsForm_btCloseText", resourceCulture);
        }
    }

    internal static string ReportContentsForm_lFileReportText
    {
        get
        {
            return ResourceManager.GetString("ReportContentsForm_lFileReportText", resourceCulture);
        }
    }

    internal static string ReportContentsForm_lReportInfoText
    {
        get
        {
            return ResourceManager.GetString("ReportContentsForm_lReportInfoText", resourceCulture);
        }
    }

    internal static string ReportContentsForm_Text
    {
        get
        {
            return ResourceManager.GetString("ReportContentsForm_Text", resourceCulture);
        }
    }

    /// <summary>
    /// No instance state exists; every member is static.
    /// </summary>
    public BdsResStrings()
    {
    }
}
