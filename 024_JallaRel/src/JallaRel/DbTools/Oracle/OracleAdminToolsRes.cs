namespace JallaRel.DbTools.Oracle
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), DebuggerNonUserCode]
    internal class OracleAdminToolsRes
    {
        private static ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture = JallaRel.DbTools.ServiceManager.CultureInfo;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager manager = new ResourceManager(typeof(OracleAdminToolsRes));
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string EventsMonitorControl_btClearHint
        {
            get
            {
                return ResourceManager.GetString("EventsMonitorControl_btClearHint", resourceCulture);
            }
        }

        internal static string EventsMonitorControl_btGetMessageHint
        {
            get
            {
                return ResourceManager.GetString("EventsMonitorControl_btGetMessageHint", resourceCulture);
            }
        }

        internal static string EventsMonitorControl_btSendMessageHint
        {
            get
            {
                return ResourceManager.GetString("EventsMonitorControl_btSendMessageHint", resourceCulture);
            }
        }

        internal static string EventsMonitorControl_btStartGetAlertsHint
        {
            get
            {
                return ResourceManager.GetString("EventsMonitorControl_btStartGetAlertsHint", resourceCulture);
            }
        }

        internal static string EventsMonitorControl_cbEventNamesHint
        {
            get
            {
                return ResourceManager.GetString("EventsMonitorControl_cbEventNamesHint", resourceCulture);
            }
        }

        internal static string EventsMonitorControl_cbEventTypeHint
        {
            get
            {
                return ResourceManager.GetString("EventsMonitorControl_cbEventTypeHint", resourceCulture);
            }
        }

        internal static string EventsMonitorControl_cbSendTextHint
        {
            get
            {
                return ResourceManager.GetString("EventsMonitorControl_cbSendTextHint", resourceCulture);
            }
        }

        internal static string EventsMonitorControl_lbEventTypeCaption
        {
            get
            {
                return ResourceManager.GetString("EventsMonitorControl_lbEventTypeCaption", resourceCulture);
            }
        }

        internal static string EventsMonitorControl_lbNameCaption
        {
            get
            {
                return ResourceManager.GetString("EventsMonitorControl_lbNameCaption", resourceCulture);
            }
        }

        internal static string EventsMonitorControl_lbSendTextCaption
        {
            get
            {
                return ResourceManager.GetString("EventsMonitorControl_lbSendTextCaption", resourceCulture);
            }
        }

        internal static string OracleSessionManager_btDisconnectSessionCaption
        {
            get
            {
                return ResourceManager.GetString("OracleSessionManager_btDisconnectSessionCaption", resourceCulture);
            }
        }

        internal static string OracleSessionManager_btDisconnectSessionHint
        {
            get
            {
                return ResourceManager.GetString("OracleSessionManager_btDisconnectSessionHint", resourceCulture);
            }
        }

        internal static string OracleSessionManager_btTraceDisableCaption
        {
            get
            {
                return ResourceManager.GetString("OracleSessionManager_btTraceDisableCaption", resourceCulture);
            }
        }

        internal static string OracleSessionManager_btTraceDisableHint
        {
            get
            {
                return ResourceManager.GetString("OracleSessionManager_btTraceDisableHint", resourceCulture);
            }
        }

        internal static string OracleSessionManager_btTraceEnableCaption
        {
            get
            {
                return ResourceManager.GetString("OracleSessionManager_btTraceEnableCaption", resourceCulture);
            }
        }

        internal static string OracleSessionManager_btTraceEnableHint
        {
            get
            {
                return ResourceManager.GetString("OracleSessionManager_btTraceEnableHint", resourceCulture);
            }
        }

        internal static string OracleSessionManager_miDisconnectSessionCaption
        {
            get
            {
                return ResourceManager.GetString("OracleSessionManager_miDisconnectSessionCaption", resourceCulture);
            }
        }

        internal static string OracleSessionManager_miDisconnectSessionHint
        {
            get
            {
                return ResourceManager.GetString("OracleSessionManager_miDisconnectSessionHint", resourceCulture);
            }
        }

        internal static string OracleSessionManager_miTraceDisableCaption
        {
            get
            {
                return ResourceManager.GetString("OracleSessionManager_miTraceDisableCaption", resourceCulture);
            }
        }

        internal static string OracleSessionManager_miTraceDisableHint
        {
            get
            {
                return ResourceManager.GetString("OracleSessionManager_miTraceDisableHint", resourceCulture);
            }
        }

        internal static string OracleSessionManager_miTraceEnableCaption
        {
            get
            {
                return ResourceManager.GetString("OracleSessionManager_miTraceEnableCaption", resourceCulture);
            }
        }

        internal static string OracleSessionManager_miTraceEnableHint
        {
            get
            {
                return ResourceManager.GetString("OracleSessionManager_miTraceEnableHint", resourceCulture);
            }
        }

        internal static string OracleSessionManager_tpCursorsTitle
        {
            get
            {
                return ResourceManager.GetString("OracleSessionManager_tpCursorsTitle", resourceCulture);
            }
        }

        internal static string OracleSessionManager_tpStatisticsTitle
        {
            get
            {
                return ResourceManager.GetString("OracleSessionManager_tpStatisticsTitle", resourceCulture);
            }
        }
    }
}
