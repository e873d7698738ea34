namespace JallaRel.DbTools {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public class GlossaryRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        static GlossaryRes() {
            resourceCulture = JallaRel.DbTools.ServiceManager.CultureInfo;
        }
        
        public GlossaryRes() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager(typeof(GlossaryRes));
                }
                return resourceMan;
            }
        }
        
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>The help button's caption (no text of it stands in the tree: written from its name).</summary>
        public static string HelpButton {
            get {
                return ResourceManager.GetString("HelpButton", resourceCulture);
            }
        }
        
        public static string AbortButton {
            get {
                return ResourceManager.GetString("AbortButton", resourceCulture);
            }
        }
        
        public static string Alias {
            get {
                return ResourceManager.GetString("Alias", resourceCulture);
            }
        }
        
        public static string AnyFileFilter {
            get {
                return ResourceManager.GetString("AnyFileFilter", resourceCulture);
            }
        }
        
        public static string ArrayType {
            get {
                return ResourceManager.GetString("ArrayType", resourceCulture);
            }
        }
        
        public static string ArrayTypes {
            get {
                return ResourceManager.GetString("ArrayTypes", resourceCulture);
            }
        }
        
        public static string BuiltInType {
            get {
                return ResourceManager.GetString("BuiltInType", resourceCulture);
            }
        }
        
        public static string CancelButton {
            get {
                return ResourceManager.GetString("CancelButton", resourceCulture);
            }
        }
        
        public static string Caps {
            get {
                return ResourceManager.GetString("Caps", resourceCulture);
            }
        }
        
        public static string Cluster {
            get {
                return ResourceManager.GetString("Cluster", resourceCulture);
            }
        }
        
        public static string Clusters {
            get {
                return ResourceManager.GetString("Clusters", resourceCulture);
            }
        }
        
        public static string Column {
            get {
                return ResourceManager.GetString("Column", resourceCulture);
            }
        }
        
        public static string Columns {
            get {
                return ResourceManager.GetString("Columns", resourceCulture);
            }
        }
        
        public static string Comments {
            get {
                return ResourceManager.GetString("Comments", resourceCulture);
            }
        }
        
        public static string Constant {
            get {
                return ResourceManager.GetString("Constant", resourceCulture);
            }
        }
        
        public static string Constants {
            get {
                return ResourceManager.GetString("Constants", resourceCulture);
            }
        }
        
        public static string Constraints {
            get {
                return ResourceManager.GetString("Constraints", resourceCulture);
            }
        }
        
        public static string Context {
            get {
                return ResourceManager.GetString("Context", resourceCulture);
            }
        }
        
        public static string Contexts {
            get {
                return ResourceManager.GetString("Contexts", resourceCulture);
            }
        }
        
        public static string ControlFiles {
            get {
                return ResourceManager.GetString("ControlFiles", resourceCulture);
            }
        }
        
        public static string Controlfile {
            get {
                return ResourceManager.GetString("Controlfile", resourceCulture);
            }
        }
        
        public static string Cursor {
            get {
                return ResourceManager.GetString("Cursor", resourceCulture);
            }
        }
        
        public static string Cursors {
            get {
                return ResourceManager.GetString("Cursors", resourceCulture);
            }
        }
        
        public static string Data {
            get {
                return ResourceManager.GetString("Data", resourceCulture);
            }
        }
        
        public static string DatabaseExplorer {
            get {
                return ResourceManager.GetString("DatabaseExplorer", resourceCulture);
            }
        }
        
        public static string Database {
            get {
                return ResourceManager.GetString("Database", resourceCulture);
            }
        }
        
        public static string Databases {
            get {
                return ResourceManager.GetString("Databases", resourceCulture);
            }
        }
        
        public static string Day {
            get {
                return ResourceManager.GetString("Day", resourceCulture);
            }
        }
        
        public static string DbLink {
            get {
                return ResourceManager.GetString("DbLink", resourceCulture);
            }
        }
        
        public static string DbLinks {
            get {
                return ResourceManager.GetString("DbLinks", resourceCulture);
            }
        }
        
        public static string Debug {
            get {
                return ResourceManager.GetString("Debug", resourceCulture);
            }
        }
        
        public static string Debugging {
            get {
                return ResourceManager.GetString("Debugging", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string DependsOn {
            get {
                return ResourceManager.GetString("DependsOn", resourceCulture);
            }
        }
        
        public static string Dimension {
            get {
                return ResourceManager.GetString("Dimension", resourceCulture);
            }
        }
        
        public static string Dimensions {
            get {
                return ResourceManager.GetString("Dimensions", resourceCulture);
            }
        }
        
        public static string Directories {
            get {
                return ResourceManager.GetString("Directories", resourceCulture);
            }
        }
        
        public static string Directory {
            get {
                return ResourceManager.GetString("Directory", resourceCulture);
            }
        }
        
        public static string DiscardButton {
            get {
                return ResourceManager.GetString("DiscardButton", resourceCulture);
            }
        }
        
        public static string Diskgroup {
            get {
                return ResourceManager.GetString("Diskgroup", resourceCulture);
            }
        }
        
        public static string Diskgroups {
            get {
                return ResourceManager.GetString("Diskgroups", resourceCulture);
            }
        }
        
        public static string Empty {
            get {
                return ResourceManager.GetString("Empty", resourceCulture);
            }
        }
        
        public static string Event {
            get {
                return ResourceManager.GetString("Event", resourceCulture);
            }
        }
        
        public static string Events {
            get {
                return ResourceManager.GetString("Events", resourceCulture);
            }
        }
        
        public static string ExecutableFilesFilter {
            get {
                return ResourceManager.GetString("ExecutableFilesFilter", resourceCulture);
            }
        }
        
        public static string Function {
            get {
                return ResourceManager.GetString("Function", resourceCulture);
            }
        }
        
        public static string Functions {
            get {
                return ResourceManager.GetString("Functions", resourceCulture);
            }
        }
        
        public static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        
        public static string IgnoreButton {
            get {
                return ResourceManager.GetString("IgnoreButton", resourceCulture);
            }
        }
        
        public static string Index {
            get {
                return ResourceManager.GetString("Index", resourceCulture);
            }
        }
        
        public static string IndexOrganizationInfo {
            get {
                return ResourceManager.GetString("IndexOrganizationInfo", resourceCulture);
            }
        }
        
        public static string IndexTypes {
            get {
                return ResourceManager.GetString("IndexTypes", resourceCulture);
            }
        }
        
        public static string Indexes {
            get {
                return ResourceManager.GetString("Indexes", resourceCulture);
            }
        }
        
        public static string Indextype {
            get {
                return ResourceManager.GetString("Indextype", resourceCulture);
            }
        }
        
        public static string Java {
            get {
                return ResourceManager.GetString("Java", resourceCulture);
            }
        }
        
        public static string JavaScripts {
            get {
                return ResourceManager.GetString("JavaScripts", resourceCulture);
            }
        }
        
        public static string Keyword {
            get {
                return ResourceManager.GetString("Keyword", resourceCulture);
            }
        }
        
        public static string Length {
            get {
                return ResourceManager.GetString("Length", resourceCulture);
            }
        }
        
        public static string Libraries {
            get {
                return ResourceManager.GetString("Libraries", resourceCulture);
            }
        }
        
        public static string Library {
            get {
                return ResourceManager.GetString("Library", resourceCulture);
            }
        }
        
        public static string LoadFileFromDisk {
            get {
                return ResourceManager.GetString("LoadFileFromDisk", resourceCulture);
            }
        }
        
        public static string Log {
            get {
                return ResourceManager.GetString("Log", resourceCulture);
            }
        }
        
        public static string Logs {
            get {
                return ResourceManager.GetString("Logs", resourceCulture);
            }
        }
        
        public static string LookInPlaceAllOpenDocuments {
            get {
                return ResourceManager.GetString("LookInPlaceAllOpenDocuments", resourceCulture);
            }
        }
        
        public static string LookInPlaceCurrentDocument {
            get {
                return ResourceManager.GetString("LookInPlaceCurrentDocument", resourceCulture);
            }
        }
        
        public static string LookInPlaceCurrentProject {
            get {
                return ResourceManager.GetString("LookInPlaceCurrentProject", resourceCulture);
            }
        }
        
        public static string LookInPlaceCurrentWindow {
            get {
                return ResourceManager.GetString("LookInPlaceCurrentWindow", resourceCulture);
            }
        }
        
        public static string LookInPlaceSelection {
            get {
                return ResourceManager.GetString("LookInPlaceSelection", resourceCulture);
            }
        }
        
        public static string Lower {
            get {
                return ResourceManager.GetString("Lower", resourceCulture);
            }
        }
        
        public static string MaterializedView {
            get {
                return ResourceManager.GetString("MaterializedView", resourceCulture);
            }
        }
        
        public static string MaterializedViewLog {
            get {
                return ResourceManager.GetString("MaterializedViewLog", resourceCulture);
            }
        }
        
        public static string MaterializedViewLogs {
            get {
                return ResourceManager.GetString("MaterializedViewLogs", resourceCulture);
            }
        }
        
        public static string MaterializedViews {
            get {
                return ResourceManager.GetString("MaterializedViews", resourceCulture);
            }
        }
        
        public static string NoButton {
            get {
                return ResourceManager.GetString("NoButton", resourceCulture);
            }
        }
        
        public static string NoToAllButton {
            get {
                return ResourceManager.GetString("NoToAllButton", resourceCulture);
            }
        }
        
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        public static string Object {
            get {
                return ResourceManager.GetString("Object", resourceCulture);
            }
        }
        
        public static string ObjectTable {
            get {
                return ResourceManager.GetString("ObjectTable", resourceCulture);
            }
        }
        
        public static string ObjectType {
            get {
                return ResourceManager.GetString("ObjectType", resourceCulture);
            }
        }
        
        public static string ObjectTypeBodies {
            get {
                return ResourceManager.GetString("ObjectTypeBodies", resourceCulture);
            }
        }
        
        public static string ObjectTypeBody {
            get {
                return ResourceManager.GetString("ObjectTypeBody", resourceCulture);
            }
        }
        
        public static string ObjectTypes {
            get {
                return ResourceManager.GetString("ObjectTypes", resourceCulture);
            }
        }
        
        public static string OkButton {
            get {
                return ResourceManager.GetString("OkButton", resourceCulture);
            }
        }
        
        public static string Operator {
            get {
                return ResourceManager.GetString("Operator", resourceCulture);
            }
        }
        
        public static string Operators {
            get {
                return ResourceManager.GetString("Operators", resourceCulture);
            }
        }
        
        public static string Original {
            get {
                return ResourceManager.GetString("Original", resourceCulture);
            }
        }
        
        public static string Outline {
            get {
                return ResourceManager.GetString("Outline", resourceCulture);
            }
        }
        
        public static string Outlines {
            get {
                return ResourceManager.GetString("Outlines", resourceCulture);
            }
        }
        
        public static string OverwriteButton {
            get {
                return ResourceManager.GetString("OverwriteButton", resourceCulture);
            }
        }
        
        public static string Package {
            get {
                return ResourceManager.GetString("Package", resourceCulture);
            }
        }
        
        public static string PackageBodies {
            get {
                return ResourceManager.GetString("PackageBodies", resourceCulture);
            }
        }
        
        public static string PackageBody {
            get {
                return ResourceManager.GetString("PackageBody", resourceCulture);
            }
        }
        
        public static string Packages {
            get {
                return ResourceManager.GetString("Packages", resourceCulture);
            }
        }
        
        public static string Parameter {
            get {
                return ResourceManager.GetString("Parameter", resourceCulture);
            }
        }
        
        public static string PartitionInfo {
            get {
                return ResourceManager.GetString("PartitionInfo", resourceCulture);
            }
        }
        
        public static string Partitions {
            get {
                return ResourceManager.GetString("Partitions", resourceCulture);
            }
        }
        
        public static string Precision {
            get {
                return ResourceManager.GetString("Precision", resourceCulture);
            }
        }
        
        public static string PrimaryKeyProperties {
            get {
                return ResourceManager.GetString("PrimaryKeyProperties", resourceCulture);
            }
        }
        
        public static string Procedure {
            get {
                return ResourceManager.GetString("Procedure", resourceCulture);
            }
        }
        
        public static string Procedures {
            get {
                return ResourceManager.GetString("Procedures", resourceCulture);
            }
        }
        
        public static string Profile {
            get {
                return ResourceManager.GetString("Profile", resourceCulture);
            }
        }
        
        public static string Profiles {
            get {
                return ResourceManager.GetString("Profiles", resourceCulture);
            }
        }
        
        public static string Program {
            get {
                return ResourceManager.GetString("Program", resourceCulture);
            }
        }
        
        public static string Project {
            get {
                return ResourceManager.GetString("Project", resourceCulture);
            }
        }
        
        public static string Query {
            get {
                return ResourceManager.GetString("Query", resourceCulture);
            }
        }
        
        public static string Ready {
            get {
                return ResourceManager.GetString("Ready", resourceCulture);
            }
        }
        
        public static string RegularExpressions {
            get {
                return ResourceManager.GetString("RegularExpressions", resourceCulture);
            }
        }
        
        public static string RetryButton {
            get {
                return ResourceManager.GetString("RetryButton", resourceCulture);
            }
        }
        
        public static string Role {
            get {
                return ResourceManager.GetString("Role", resourceCulture);
            }
        }
        
        public static string Roles {
            get {
                return ResourceManager.GetString("Roles", resourceCulture);
            }
        }
        
        public static string SaveAsButton {
            get {
                return ResourceManager.GetString("SaveAsButton", resourceCulture);
            }
        }
        
        public static string Scale {
            get {
                return ResourceManager.GetString("Scale", resourceCulture);
            }
        }
        
        public static string Schema {
            get {
                return ResourceManager.GetString("Schema", resourceCulture);
            }
        }
        
        public static string Schemas {
            get {
                return ResourceManager.GetString("Schemas", resourceCulture);
            }
        }
        
        public static string Second {
            get {
                return ResourceManager.GetString("Second", resourceCulture);
            }
        }
        
        public static string SecurityManager {
            get {
                return ResourceManager.GetString("SecurityManager", resourceCulture);
            }
        }
        
        public static string Segment {
            get {
                return ResourceManager.GetString("Segment", resourceCulture);
            }
        }
        
        public static string Segments {
            get {
                return ResourceManager.GetString("Segments", resourceCulture);
            }
        }
        
        public static string Sequence {
            get {
                return ResourceManager.GetString("Sequence", resourceCulture);
            }
        }
        
        public static string Sequences {
            get {
                return ResourceManager.GetString("Sequences", resourceCulture);
            }
        }
        
        public static string Sql {
            get {
                return ResourceManager.GetString("Sql", resourceCulture);
            }
        }
        
        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        public static string SubPartitions {
            get {
                return ResourceManager.GetString("SubPartitions", resourceCulture);
            }
        }
        
        public static string Synonym {
            get {
                return ResourceManager.GetString("Synonym", resourceCulture);
            }
        }
        
        public static string Synonyms {
            get {
                return ResourceManager.GetString("Synonyms", resourceCulture);
            }
        }
        
        public static string Table {
            get {
                return ResourceManager.GetString("Table", resourceCulture);
            }
        }
        
        public static string TableMenu {
            get {
                return ResourceManager.GetString("TableMenu", resourceCulture);
            }
        }
        
        public static string TableType {
            get {
                return ResourceManager.GetString("TableType", resourceCulture);
            }
        }
        
        public static string TableTypes {
            get {
                return ResourceManager.GetString("TableTypes", resourceCulture);
            }
        }
        
        public static string Tables {
            get {
                return ResourceManager.GetString("Tables", resourceCulture);
            }
        }
        
        public static string Tablespace {
            get {
                return ResourceManager.GetString("Tablespace", resourceCulture);
            }
        }
        
        public static string Tablespaces {
            get {
                return ResourceManager.GetString("Tablespaces", resourceCulture);
            }
        }
        
        public static string Template {
            get {
                return ResourceManager.GetString("Template", resourceCulture);
            }
        }
        
        public static string Text {
            get {
                return ResourceManager.GetString("Text", resourceCulture);
            }
        }
        
        public static string TextFileFilter {
            get {
                return ResourceManager.GetString("TextFileFilter", resourceCulture);
            }
        }
        
        public static string Texts {
            get {
                return ResourceManager.GetString("Texts", resourceCulture);
            }
        }
        
        public static string Trigger {
            get {
                return ResourceManager.GetString("Trigger", resourceCulture);
            }
        }
        
        public static string Triggers {
            get {
                return ResourceManager.GetString("Triggers", resourceCulture);
            }
        }
        
        public static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        public static string TypeBodies {
            get {
                return ResourceManager.GetString("TypeBodies", resourceCulture);
            }
        }
        
        public static string Udfs {
            get {
                return ResourceManager.GetString("Udfs", resourceCulture);
            }
        }
        
        public static string UnitsBytes {
            get {
                return ResourceManager.GetString("UnitsBytes", resourceCulture);
            }
        }
        
        public static string UnitsKBytes {
            get {
                return ResourceManager.GetString("UnitsKBytes", resourceCulture);
            }
        }
        
        public static string UnitsMBytes {
            get {
                return ResourceManager.GetString("UnitsMBytes", resourceCulture);
            }
        }
        
        public static string Upper {
            get {
                return ResourceManager.GetString("Upper", resourceCulture);
            }
        }
        
        public static string UsedBy {
            get {
                return ResourceManager.GetString("UsedBy", resourceCulture);
            }
        }
        
        public static string User {
            get {
                return ResourceManager.GetString("User", resourceCulture);
            }
        }
        
        public static string UserType {
            get {
                return ResourceManager.GetString("UserType", resourceCulture);
            }
        }
        
        public static string UserTypes {
            get {
                return ResourceManager.GetString("UserTypes", resourceCulture);
            }
        }
        
        public static string Users {
            get {
                return ResourceManager.GetString("Users", resourceCulture);
            }
        }
        
        public static string Value {
            get {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }
        
        public static string Variable {
            get {
                return ResourceManager.GetString("Variable", resourceCulture);
            }
        }
        
        public static string Variables {
            get {
                return ResourceManager.GetString("Variables", resourceCulture);
            }
        }
        
        public static string View {
            get {
                return ResourceManager.GetString("View", resourceCulture);
            }
        }
        
        public static string ViewOptions {
            get {
                return ResourceManager.GetString("ViewOptions", resourceCulture);
            }
        }
        
        public static string Views {
            get {
                return ResourceManager.GetString("Views", resourceCulture);
            }
        }
        
        public static string Wildcards {
            get {
                return ResourceManager.GetString("Wildcards", resourceCulture);
            }
        }
        
        public static string XmlFileFilter {
            get {
                return ResourceManager.GetString("XmlFileFilter", resourceCulture);
            }
        }
        
        public static string XmlSchema {
            get {
                return ResourceManager.GetString("XmlSchema", resourceCulture);
            }
        }
        
        public static string XmlSchemas {
            get {
                return ResourceManager.GetString("XmlSchemas", resourceCulture);
            }
        }
        
        public static string XmlTable {
            get {
                return ResourceManager.GetString("XmlTable", resourceCulture);
            }
        }
        
        public static string YesButton {
            get {
                return ResourceManager.GetString("YesButton", resourceCulture);
            }
        }
        
        public static string YesToAllButton {
            get {
                return ResourceManager.GetString("YesToAllButton", resourceCulture);
            }
        }
    }
}
