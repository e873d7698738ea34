/*
 * Exposes localized UI strings for the database editor forms as static properties that all read
 * through one lazily created ResourceManager. Each getter passes the shared resourceCulture to
 * GetString, so after SetCulture every later lookup uses the new language, while strings already
 * handed out stay as they were. The culture starts as ServiceManager.CultureInfo when the type is
 * first initialized. Property names differ from the keys they read, so a property can be renamed
 * freely, but a key string must match the resource entry exactly.
 */
#region Using Directives

using System.Resources;
using System.Globalization;
using JallaRel.DbTools;

#endregion

/// <summary>
///    A strongly-typed resource class, for looking up localized strings, etc.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
internal class Resources2 {
	
	/// <summary>
	/// Null until the first call to GetResourceManager, then reused by every later lookup.
	/// </summary>
	private static global::System.Resources.ResourceManager resourceMan;
	
	/// <summary>
	/// Passed to every GetString call. If it is null, ResourceManager falls back to the current
	/// thread's UI culture.
	/// </summary>
	private static global::System.Globalization.CultureInfo resourceCulture;
	
	/// <summary>
	/// Runs once, before the first member access. The starting culture is whatever
	/// ServiceManager.CultureInfo holds at that moment, and later changes there are only seen
	/// through SetCulture.
	/// </summary>
	static Resources2() {
		resourceCulture = ServiceManager.CultureInfo;
	}
	
	/// <summary>
	///    Returns the cached ResourceManager instance used by this class.
	/// </summary>
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	internal static global::System.Resources.ResourceManager GetResourceManager() {
		// Built from typeof(Resources2), so lookups use this type's full name as the base name,
		// searching its assembly and any satellite assemblies for the culture.
		if (object.ReferenceEquals(resourceMan, null)) {
			global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(typeof(Resources2));
			resourceMan = temp;
		}
		return resourceMan;
	}
	
	/// <summary>
	///    Gets the culture to be used by the ResourceManager for 
	///    satellite assembly lookup.
	/// </summary>
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	internal static global::System.Globalization.CultureInfo GetCulture() {
		// Returns the field as stored, which may be null if null was supplied at initialization or
		// through SetCulture.
		return resourceCulture;
	}

	/// <summary>
	///    Sets the culture to be used by the ResourceManager for 
	///    satellite assembly lookup.
	/// </summary>
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	internal static void SetCulture(global::System.Globalization.CultureInfo value) {
		// No strings are cached by this class, so the new culture takes effect on the very next
		// property read.
		resourceCulture = value;
	}

	/// <summary>
	/// Each getter does a fresh lookup on every read. A key missing from the resources yields null
	/// rather than an error when the type loads. The check-constraint editor keys share the
	/// DbCheckConstraintEditorForm_ prefix, with lb marking labels.
	/// </summary>
	internal static string CheckConstraintEditorNameLabel {
		get {
			return GetResourceManager().GetString("DbCheckConstraintEditorForm_lbNameText", resourceCulture);
		}
	}
	
	internal static string CheckConstraintEditorSearchConditionLabel {
		get {
			return GetResourceManager().GetString("DbCheckConstraintEditorForm_lbSearchConditionText", resourceCulture);
		}
	}
	
	/// <summary>
	/// A key ending in a bare _Text holds the window title of the form named in its prefix; this
	/// convention repeats for the other editors.
	/// </summary>
	internal static string CheckConstraintEditorTitle {
		get {
			return GetResourceManager().GetString("DbCheckConstraintEditorForm_Text", resourceCulture);
		}
	}
	
	/// <summary>
	/// Column editor keys share the DbColumnEditorForm_ prefix: chk marks checkboxes and lb marks
	/// labels, each followed by Text.
	/// </summary>
	internal static string ColumnEditorNullableCheckBox {
		get {
			return GetResourceManager().GetString("DbColumnEditorForm_chkNullableText", resourceCulture);
		}
	}
	
	internal static string ColumnEditorPrimaryCheckBox {
		get {
			return GetResourceManager().GetString("DbColumnEditorForm_chkPrimaryText", resourceCulture);
		}
	}
	
	internal static string ColumnEditorUniqueCheckBox {
		get {
			return GetResourceManager().GetString("DbColumnEditorForm_chkUniqueText", resourceCulture);
		}
	}
	
	internal static string ColumnEditorColumnNameLabel {
		get {
			return GetResourceManager().GetString("DbColumnEditorForm_lbColumnNameText", resourceCulture);
		}
	}
	
	/// <summary>
	/// The length, precision and scale labels further down follow the same lb...Text pattern as
	/// this one.
	/// </summary>
	internal static string ColumnEditorColumnTypeLabel {
		get {
			return GetResourceManager().GetString("DbColumnEditorForm_lbColumnTypeText", resourceCulture);
		}
	}
	
	internal static string ColumnEditorCommentLabel {
		get {
			return GetResourceManager().GetString("DbColumnEditorForm_lbCommentText", resourceCulture);
		}
	}
	
	internal static string ColumnEditorDefaultValueLabel {
		get {
			return GetResourceManager().GetString("DbColumnEditorForm_lbDefaultValueText", resourceCulture);
		}
	}
	
	internal static string ColumnEditorLengthLabel {
		get {
			return GetResourceManager().GetString("DbColumnEditorForm_lbLengthText", resourceCulture);
		}
	}
	
	internal static string ColumnEditorPrecisionLabel {
		get {
			return GetResourceManager().GetString("DbColumnEditorForm_lbPrecisionText", resourceCulture);
		}
	}
	
	internal static string ColumnEditorScaleLabel {
		get {
			return GetResourceManager().GetString("DbColumnEditorForm_lbScaleText", resourceCulture);
		}
	}
	
	internal static string ColumnEditorTitle {
		get {
			return GetResourceManager().GetString("DbColumnEditorForm_Text", resourceCulture);
		}
	}
	
	/// <summary>
	/// Foreign-key editor keys ending in Label rather than Text belong to the icColumns selector,
	/// which has an available side and a selection side.
	/// </summary>
	internal static string ForeignKeyEditorAvailableColumnsLabel {
		get {
			return GetResourceManager().GetString("DbForeignKeyEditorForm_icColumnsAvailableLabel", resourceCulture);
		}
	}
	
	internal static string ForeignKeyEditorSelectionColumnsLabel {
		get {
			return GetResourceManager().GetString("DbForeignKeyEditorForm_icColumnsSelectionLabel", resourceCulture);
		}
	}
	
	internal static string ForeignKeyEditorConstraintColumnsLabel {
		get {
			return GetResourceManager().GetString("DbForeignKeyEditorForm_lbConstraintColumnsText", resourceCulture);
		}
	}
	
	internal static string ForeignKeyEditorConstraintLabel {
		get {
			return GetResourceManager().GetString("DbForeignKeyEditorForm_lbConstraintText", resourceCulture);
		}
	}
	
	/// <summary>
	/// The delete rule and update rule labels are separate keys, so localizing one does not change
	/// the other.
	/// </summary>
	internal static string ForeignKeyEditorDeleteRuleLabel {
		get {
			return GetResourceManager().GetString("DbForeignKeyEditorForm_lbDeleteRuleText", resourceCulture);
		}
	}
	
	internal static string ForeignKeyEditorNameLabel {
		get {
			return GetResourceManager().GetString("DbForeignKeyEditorForm_lbNameText", resourceCulture);
		}
	}
	
	internal static string ForeignKeyEditorReferencedTableLabel {
		get {
			return GetResourceManager().GetString("DbForeignKeyEditorForm_lbReferencedTableText", resourceCulture);
		}
	}
	
	internal static string ForeignKeyEditorUpdateRuleLabel {
		get {
			return GetResourceManager().GetString("DbForeignKeyEditorForm_lbUpdateRuleText", resourceCulture);
		}
	}
	
	/// <summary>
	/// Tab page captions use the tp...Title pattern, here for the advanced and general pages of the
	/// foreign-key editor.
	/// </summary>
	internal static string ForeignKeyEditorAdvancedTabTitle {
		get {
			return GetResourceManager().GetString("DbForeignKeyEditorForm_tpAdvancedTitle", resourceCulture);
		}
	}
	
	internal static string ForeignKeyEditorGeneralTabTitle {
		get {
			return GetResourceManager().GetString("DbForeignKeyEditorForm_tpGeneralTitle", resourceCulture);
		}
	}
	
	/// <summary>
	/// Index editor keys reuse the chk, ic, lb and tp patterns under the DbIndexEditorForm_ prefix.
	/// </summary>
	internal static string IndexEditorUniqueCheckBox {
		get {
			return GetResourceManager().GetString("DbIndexEditorForm_chkUniqueText", resourceCulture);
		}
	}
	
	internal static string IndexEditorAvailableColumnsLabel {
		get {
			return GetResourceManager().GetString("DbIndexEditorForm_icColumnsAvailableLabel", resourceCulture);
		}
	}
	
	internal static string IndexEditorSelectionColumnsLabel {
		get {
			return GetResourceManager().GetString("DbIndexEditorForm_icColumnsSelectionLabel", resourceCulture);
		}
	}
	
	internal static string IndexEditorIndexNameLabel {
		get {
			return GetResourceManager().GetString("DbIndexEditorForm_lbIndexNameText", resourceCulture);
		}
	}
	
	internal static string IndexEditorTitle {
		get {
			return GetResourceManager().GetString("DbIndexEditorForm_Text", resourceCulture);
		}
	}
	
	internal static string IndexEditorGeneralTabTitle {
		get {
			return GetResourceManager().GetString("DbIndexEditorForm_tpGeneralTitle", resourceCulture);
		}
	}
	
	/// <summary>
	/// The only key read for the collection viewer is the caption of its name column.
	/// </summary>
	internal static string ObjectCollectionViewerNameColumnCaption {
		get {
			return GetResourceManager().GetString("DbObjectCollectionViewer_colNameCaption", resourceCulture);
		}
	}
	
	/// <summary>
	/// These three read DbObjectEditor_ keys and the four after them read DbObjectEditorForm_ keys.
	/// The two prefixes are separate key sets.
	/// </summary>
	internal static string ObjectEditorNameLabel {
		get {
			return GetResourceManager().GetString("DbObjectEditor_lbNameText", resourceCulture);
		}
	}
	
	internal static string ObjectEditorOwnerLabel {
		get {
			return GetResourceManager().GetString("DbObjectEditor_lbOwnerText", resourceCulture);
		}
	}
	
	internal static string ObjectEditorGeneralTabTitle {
		get {
			return GetResourceManager().GetString("DbObjectEditor_tpGeneralTitle", resourceCulture);
		}
	}
	
	/// <summary>
	/// Button captions use bt...Text keys for cancel, help and OK.
	/// </summary>
	internal static string ObjectEditorFormCancelButton {
		get {
			return GetResourceManager().GetString("DbObjectEditorForm_btCancelText", resourceCulture);
		}
	}
	
	internal static string ObjectEditorFormHelpButton {
		get {
			return GetResourceManager().GetString("DbObjectEditorForm_btHelpText", resourceCulture);
		}
	}
	
	/// <summary>
	/// The property says Ok while the key spells OK. Lookups are case-sensitive by default, so the
	/// key must keep its case.
	/// </summary>
	internal static string ObjectEditorFormOkButton {
		get {
			return GetResourceManager().GetString("DbObjectEditorForm_btOKText", resourceCulture);
		}
	}
	
	internal static string ObjectEditorFormTitle {
		get {
			return GetResourceManager().GetString("DbObjectEditorForm_Text", resourceCulture);
		}
	}
	
	/// <summary>
	/// Object privilege page keys use chk for the show-all checkbox, col...Caption for grid
	/// columns, lb for labels and mi...Caption for menu items.
	/// </summary>
	internal static string ObjectPrivilegePageShowAllCheckBox {
		get {
			return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_chkShowAllText", resourceCulture);
		}
	}
	
	internal static string ObjectPrivilegePageGrantColumnCaption {
		get {
			return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_colGrantCaption", resourceCulture);
		}
	}
	
	internal static string ObjectPrivilegePageObjectColumnCaption {
		get {
			return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_colObjectCaption", resourceCulture);
		}
	}
	
	internal static string ObjectPrivilegePageOwnerColumnCaption {
		get {
			return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_colOwnerCaption", resourceCulture);
		}
	}
	
	internal static string ObjectPrivilegePagePrivilegeColumnCaption {
		get {
			return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_colPrivilegeCaption", resourceCulture);
		}
	}
	
	internal static string ObjectPrivilegePageAvailablePrivilegesLabel {
		get {
			return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_lbAvailablePrivilegesText", resourceCulture);
		}
	}
	
	internal static string ObjectPrivilegePageUsersLabel {
		get {
			return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_lbUsersText", resourceCulture);
		}
	}
	
	/// <summary>
	/// The grant-all, revoke-all and revoke-privilege menu captions are three separate keys under
	/// the same page prefix.
	/// </summary>
	internal static string ObjectPrivilegePageGrantAllMenuItem {
		get {
			return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_miGrantAllCaption", resourceCulture);
		}
	}
	
	internal static string ObjectPrivilegePageRevokeAllMenuItem {
		get {
			return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_miRevokeAllCaption", resourceCulture);
		}
	}
	
	internal static string ObjectPrivilegePageRevokePrivilegeMenuItem {
		get {
			return GetResourceManager().GetString("DbObjectPrivilegeEditorPage_miRevokePrivilegeCaption", resourceCulture);
		}
	}
	
	/// <summary>
	/// DbPrivilegeEditorPage_ is a different prefix from DbObjectPrivilegeEditorPage_ above, so
	/// these four strings are localized on their own.
	/// </summary>
	internal static string PrivilegePageSelectAllCheckBox {
		get {
			return GetResourceManager().GetString("DbPrivilegeEditorPage_chkSelectAllText", resourceCulture);
		}
	}
	
	internal static string PrivilegePageAdminColumnCaption {
		get {
			return GetResourceManager().GetString("DbPrivilegeEditorPage_colAdminCaption", resourceCulture);
		}
	}
	
	internal static string PrivilegePageNameColumnCaption {
		get {
			return GetResourceManager().GetString("DbPrivilegeEditorPage_colNameCaption", resourceCulture);
		}
	}
	
	internal static string PrivilegePageSelectedColumnCaption {
		get {
			return GetResourceManager().GetString("DbPrivilegeEditorPage_colSelectedCaption", resourceCulture);
		}
	}
	
	/// <summary>
	/// Property names here end in Column while the keys end in ColumnName; the suffix must be kept
	/// when keys are edited.
	/// </summary>
	internal static string TableConstraintsPageConstraintNameColumn {
		get {
			return GetResourceManager().GetString("DbTableConstraintsEditorPage_colConstraintNameColumnName", resourceCulture);
		}
	}
	
	internal static string TableConstraintsPageConstraintTypeColumn {
		get {
			return GetResourceManager().GetString("DbTableConstraintsEditorPage_colConstraintTypeColumnName", resourceCulture);
		}
	}
	
	/// <summary>
	/// Table editor keys use the DbTableEditor_ prefix with no Form part, covering grid column
	/// names, labels and tab titles.
	/// </summary>
	internal static string TableEditorCommentColumn {
		get {
			return GetResourceManager().GetString("DbTableEditor_colCommentColumnName", resourceCulture);
		}
	}
	
	internal static string TableEditorDefaultColumn {
		get {
			return GetResourceManager().GetString("DbTableEditor_colDefaultColumnName", resourceCulture);
		}
	}
	
	internal static string TableEditorNameColumn {
		get {
			return GetResourceManager().GetString("DbTableEditor_colNameColumnName", resourceCulture);
		}
	}
	
	internal static string TableEditorNullableColumn {
		get {
			return GetResourceManager().GetString("DbTableEditor_colNullableColumnName", resourceCulture);
		}
	}
	
	internal static string TableEditorPrimaryColumn {
		get {
			return GetResourceManager().GetString("DbTableEditor_colPrimaryColumnName", resourceCulture);
		}
	}
	
	internal static string TableEditorTypeColumn {
		get {
			return GetResourceManager().GetString("DbTableEditor_colTypeColumnName", resourceCulture);
		}
	}
	
	internal static string TableEditorColumnsLabel {
		get {
			return GetResourceManager().GetString("DbTableEditor_lbColumnsText", resourceCulture);
		}
	}
	
	internal static string TableEditorCommentLabel {
		get {
			return GetResourceManager().GetString("DbTableEditor_lbCommentText", resourceCulture);
		}
	}
	
	/// <summary>
	/// The constraints and indexes tab titles are read from the table editor's own keys, not from
	/// the constraints or indexes page keys.
	/// </summary>
	internal static string TableEditorConstraintsTabTitle {
		get {
			return GetResourceManager().GetString("DbTableEditor_tpConstraintsTitle", resourceCulture);
		}
	}
	
	internal static string TableEditorIndexesTabTitle {
		get {
			return GetResourceManager().GetString("DbTableEditor_tpIndexesTitle", resourceCulture);
		}
	}
	
	/// <summary>
	/// Indexes page grid captions for columns, name and uniqueness, all ending in ColumnName.
	/// </summary>
	internal static string TableIndexesPageIndexColumnsColumn {
		get {
			return GetResourceManager().GetString("DbTableIndexesEditorPage_colIndexColumnsColumnName", resourceCulture);
		}
	}
	
	internal static string TableIndexesPageIndexNameColumn {
		get {
			return GetResourceManager().GetString("DbTableIndexesEditorPage_colIndexNameColumnName", resourceCulture);
		}
	}
	
	internal static string TableIndexesPageIsUniqueColumn {
		get {
			return GetResourceManager().GetString("DbTableIndexesEditorPage_colIsUniqueColumnName", resourceCulture);
		}
	}
	
	/// <summary>
	/// Trigger editor strings are split between the DbTriggerEditor_ prefix for the editor and
	/// DbTriggerEventEditorPage_ for its event page.
	/// </summary>
	internal static string TriggerEditorBodyLabel {
		get {
			return GetResourceManager().GetString("DbTriggerEditor_lbBodyText", resourceCulture);
		}
	}
	
	internal static string TriggerEditorTableNameLabel {
		get {
			return GetResourceManager().GetString("DbTriggerEditor_lbTableNameText", resourceCulture);
		}
	}
	
	internal static string TriggerEditorEventTabTitle {
		get {
			return GetResourceManager().GetString("DbTriggerEditor_tpEventTitle", resourceCulture);
		}
	}
	
	/// <summary>
	/// On the event page, chk marks the insert and delete checkboxes, gb the group boxes and rb the
	/// timing radio buttons.
	/// </summary>
	internal static string TriggerEventPageDeleteCheckBox {
		get {
			return GetResourceManager().GetString("DbTriggerEventEditorPage_chkDeleteText", resourceCulture);
		}
	}
	
	internal static string TriggerEventPageInsertCheckBox {
		get {
			return GetResourceManager().GetString("DbTriggerEventEditorPage_chkInsertText", resourceCulture);
		}
	}
	
	internal static string TriggerEventPageEventGroup {
		get {
			return GetResourceManager().GetString("DbTriggerEventEditorPage_gbEventText", resourceCulture);
		}
	}
	
	internal static string TriggerEventPageTriggeringTimeGroup {
		get {
			return GetResourceManager().GetString("DbTriggerEventEditorPage_gbTriggeringTimeText", resourceCulture);
		}
	}
	
	/// <summary>
	/// The after, before and instead timing options each have their own key.
	/// </summary>
	internal static string TriggerEventPageAfterRadio {
		get {
			return GetResourceManager().GetString("DbTriggerEventEditorPage_rbAfterText", resourceCulture);
		}
	}
	
	internal static string TriggerEventPageBeforeRadio {
		get {
			return GetResourceManager().GetString("DbTriggerEventEditorPage_rbBeforeText", resourceCulture);
		}
	}
	
	internal static string TriggerEventPageInsteadRadio {
		get {
			return GetResourceManager().GetString("DbTriggerEventEditorPage_rbInsteadText", resourceCulture);
		}
	}
	
	/// <summary>
	/// Unique-key editor keys follow the same ic and lb patterns as the foreign-key and index
	/// editors, plus a _Text title.
	/// </summary>
	internal static string UniqueKeyEditorAvailableColumnsLabel {
		get {
			return GetResourceManager().GetString("DbUniqueKeyEditorForm_icColumnsAvailableLabel", resourceCulture);
		}
	}
	
	internal static string UniqueKeyEditorSelectionColumnsLabel {
		get {
			return GetResourceManager().GetString("DbUniqueKeyEditorForm_icColumnsSelectionLabel", resourceCulture);
		}
	}
	
	internal static string UniqueKeyEditorNameLabel {
		get {
			return GetResourceManager().GetString("DbUniqueKeyEditorForm_lbNameText", resourceCulture);
		}
	}
	
	internal static string UniqueKeyEditorTitle {
		get {
			return GetResourceManager().GetString("DbUniqueKeyEditorForm_Text", resourceCulture);
		}
	}
	
	/// <summary>
	/// User editor labels for the name, the password and its confirmation field.
	/// </summary>
	internal static string UserEditorConfirmPasswordLabel {
		get {
			return GetResourceManager().GetString("DbUserEditor_lbConfirmPasswordText", resourceCulture);
		}
	}
	
	internal static string UserEditorNameLabel {
		get {
			return GetResourceManager().GetString("DbUserEditor_lbNameText", resourceCulture);
		}
	}
	
	internal static string UserEditorPasswordLabel {
		get {
			return GetResourceManager().GetString("DbUserEditor_lbPasswordText", resourceCulture);
		}
	}
	
	/// <summary>
	/// View columns page grid captions for alias, comment and name, each ending in ColumnName.
	/// </summary>
	internal static string ViewColumnsPageAliasColumn {
		get {
			return GetResourceManager().GetString("DbViewColumnsEditorPage_colAliasColumnName", resourceCulture);
		}
	}
	
	internal static string ViewColumnsPageCommentColumn {
		get {
			return GetResourceManager().GetString("DbViewColumnsEditorPage_colCommentColumnName", resourceCulture);
		}
	}
	
	internal static string ViewColumnsPageNameColumn {
		get {
			return GetResourceManager().GetString("DbViewColumnsEditorPage_colNameColumnName", resourceCulture);
		}
	}
	
	/// <summary>
	/// The query text label's key ends in QueryTextText and must be matched exactly as written.
	/// </summary>
	internal static string ViewEditorCommentLabel {
		get {
			return GetResourceManager().GetString("DbViewEditor_lbCommentText", resourceCulture);
		}
	}
	
	internal static string ViewEditorQueryTextLabel {
		get {
			return GetResourceManager().GetString("DbViewEditor_lbQueryTextText", resourceCulture);
		}
	}
	
	internal static string ViewEditorColumnsTabTitle {
		get {
			return GetResourceManager().GetString("DbViewEditor_tpColumnsTitle", resourceCulture);
		}
	}
	
	/// <summary>
	/// IndexColumnsControl keys have no Db prefix and are separate from the icColumns keys of the
	/// editor forms.
	/// </summary>
	internal static string IndexColumnsControlAvailableLabel {
		get {
			return GetResourceManager().GetString("IndexColumnsControl_lbAvailableText", resourceCulture);
		}
	}
	
	internal static string IndexColumnsControlSelectionLabel {
		get {
			return GetResourceManager().GetString("IndexColumnsControl_lbSelectionText", resourceCulture);
		}
	}
}
