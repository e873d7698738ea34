namespace JallaRel.DbTools
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class QueryBuilderRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        static QueryBuilderRes() {
            resourceCulture = ServiceManager.CultureInfo;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(typeof(QueryBuilderRes));
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string CriteriaEditor_btAddCaption {
            get {
                return ResourceManager.GetString("CriteriaEditor_btAddCaption", resourceCulture);
            }
        }
        
        internal static string CriteriaEditor_btAddComposeCaption {
            get {
                return ResourceManager.GetString("CriteriaEditor_btAddComposeCaption", resourceCulture);
            }
        }
        
        internal static string CriteriaEditor_btAllCaption {
            get {
                return ResourceManager.GetString("CriteriaEditor_btAllCaption", resourceCulture);
            }
        }
        
        internal static string CriteriaEditor_btAnyCaption {
            get {
                return ResourceManager.GetString("CriteriaEditor_btAnyCaption", resourceCulture);
            }
        }
        
        internal static string CriteriaEditor_btDeleteCaption {
            get {
                return ResourceManager.GetString("CriteriaEditor_btDeleteCaption", resourceCulture);
            }
        }
        
        internal static string CriteriaEditor_btMainOperationTypeCaption {
            get {
                return ResourceManager.GetString("CriteriaEditor_btMainOperationTypeCaption", resourceCulture);
            }
        }
        
        internal static string CriteriaEditor_btNoneCaption {
            get {
                return ResourceManager.GetString("CriteriaEditor_btNoneCaption", resourceCulture);
            }
        }
        
        internal static string CriteriaEditor_btNotAllCaption {
            get {
                return ResourceManager.GetString("CriteriaEditor_btNotAllCaption", resourceCulture);
            }
        }
        
        internal static string CriteriaEditor_toolBarText {
            get {
                return ResourceManager.GetString("CriteriaEditor_toolBarText", resourceCulture);
            }
        }
        
        internal static string GroupEditor_btAddToolTip {
            get {
                return ResourceManager.GetString("GroupEditor_btAddToolTip", resourceCulture);
            }
        }
        
        internal static string GroupEditor_btMoveDownToolTip {
            get {
                return ResourceManager.GetString("GroupEditor_btMoveDownToolTip", resourceCulture);
            }
        }
        
        internal static string GroupEditor_btMoveLeftToolTip {
            get {
                return ResourceManager.GetString("GroupEditor_btMoveLeftToolTip", resourceCulture);
            }
        }
        
        internal static string GroupEditor_btMoveRightToolTip {
            get {
                return ResourceManager.GetString("GroupEditor_btMoveRightToolTip", resourceCulture);
            }
        }
        
        internal static string GroupEditor_btMoveUpToolTip {
            get {
                return ResourceManager.GetString("GroupEditor_btMoveUpToolTip", resourceCulture);
            }
        }
        
        internal static string GroupEditor_lbColumnsText {
            get {
                return ResourceManager.GetString("GroupEditor_lbColumnsText", resourceCulture);
            }
        }
        
        internal static string GroupEditor_lbExpressionText {
            get {
                return ResourceManager.GetString("GroupEditor_lbExpressionText", resourceCulture);
            }
        }
        
        internal static string GroupEditor_lbGroupingText {
            get {
                return ResourceManager.GetString("GroupEditor_lbGroupingText", resourceCulture);
            }
        }
        
        internal static string JoinEditor_colLeftColumnName {
            get {
                return ResourceManager.GetString("JoinEditor_colLeftColumnName", resourceCulture);
            }
        }
        
        internal static string JoinEditor_colOperatorColumnName {
            get {
                return ResourceManager.GetString("JoinEditor_colOperatorColumnName", resourceCulture);
            }
        }
        
        internal static string JoinEditor_colRightColumnName {
            get {
                return ResourceManager.GetString("JoinEditor_colRightColumnName", resourceCulture);
            }
        }
        
        internal static string JoinEditor_colUnmatchedLeftColumnName {
            get {
                return ResourceManager.GetString("JoinEditor_colUnmatchedLeftColumnName", resourceCulture);
            }
        }
        
        internal static string JoinEditor_colUnmatchedRightColumnName {
            get {
                return ResourceManager.GetString("JoinEditor_colUnmatchedRightColumnName", resourceCulture);
            }
        }
        
        internal static string SelectionEditor_btMoveDownToolTip {
            get {
                return ResourceManager.GetString("SelectionEditor_btMoveDownToolTip", resourceCulture);
            }
        }
        
        internal static string SelectionEditor_btMoveUpToolTip {
            get {
                return ResourceManager.GetString("SelectionEditor_btMoveUpToolTip", resourceCulture);
            }
        }
        
        internal static string SelectionEditor_chkDistinctText {
            get {
                return ResourceManager.GetString("SelectionEditor_chkDistinctText", resourceCulture);
            }
        }

        internal static string SelectionEditor_chkDistinctToolTip {
            get {
                return ResourceManager.GetString("SelectionEditor_chkDistinctToolTip", resourceCulture);
            }
        }
        
        internal static string SelectionEditor_colAliasColumnName {
            get {
                return ResourceManager.GetString("SelectionEditor_colAliasColumnName", resourceCulture);
            }
        }
        
        internal static string SelectionEditor_colColumnColumnName {
            get {
                return ResourceManager.GetString("SelectionEditor_colColumnColumnName", resourceCulture);
            }
        }
        
        internal static string SelectionEditor_colFunctionColumnName {
            get {
                return ResourceManager.GetString("SelectionEditor_colFunctionColumnName", resourceCulture);
            }
        }
        
        internal static string SelectionEditor_colSortColumnName {
            get {
                return ResourceManager.GetString("SelectionEditor_colSortColumnName", resourceCulture);
            }
        }
        
        internal static string SelectionEditor_colTableColumnName {
            get {
                return ResourceManager.GetString("SelectionEditor_colTableColumnName", resourceCulture);
            }
        }
        
        internal static string TabbedQueryEditor_tpGroupByTitle {
            get {
                return ResourceManager.GetString("TabbedQueryEditor_tpGroupByTitle", resourceCulture);
            }
        }
        
        internal static string TabbedQueryEditor_tpHavingTitle {
            get {
                return ResourceManager.GetString("TabbedQueryEditor_tpHavingTitle", resourceCulture);
            }
        }
        
        internal static string TabbedQueryEditor_tpJoinsTitle {
            get {
                return ResourceManager.GetString("TabbedQueryEditor_tpJoinsTitle", resourceCulture);
            }
        }
        
        internal static string TabbedQueryEditor_tpOrderByTitle {
            get {
                return ResourceManager.GetString("TabbedQueryEditor_tpOrderByTitle", resourceCulture);
            }
        }
        
        internal static string TabbedQueryEditor_tpSelectionTitle {
            get {
                return ResourceManager.GetString("TabbedQueryEditor_tpSelectionTitle", resourceCulture);
            }
        }
        
        internal static string TabbedQueryEditor_tpWhereTitle {
            get {
                return ResourceManager.GetString("TabbedQueryEditor_tpWhereTitle", resourceCulture);
            }
        }
    }
}
