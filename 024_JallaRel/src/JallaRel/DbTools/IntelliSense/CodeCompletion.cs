/*
 * Represents one SQL code-completion entry: its name, type code, owning parent and schema, child
 * members such as overloads or parameters, and links to a syntax node, a completion provider and a
 * connection. Derived text (DataType, Description, FullName, parameter text) is built lazily.
 * Changing the type, the data type or the members resets Description to empty so that the next
 * read rebuilds it. Navigate resolves a document moniker from the type, the full name and the
 * connection, opens that document when no editor is given, and moves the caret to the entry's
 * position. AddMember links children back to this entry and its provider, and GetMember and
 * GetMembers select children by type bit mask.
 */
using System; 
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using VelneNo.Syntax;
using JallaRel.XEditors;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Editor;
using JallaRel.DbTools.Utils;
using ITextEditor = JallaRel.DbTools.ITextEditor;

namespace JallaRel.DbTools.IntelliSense
{
	internal class CodeCompletion : ListMember, ICodeCompletion
	{
		/// <summary>
		/// Compares for exact equality with each listed code, not as a bit mask; an empty list
		/// gives false. For example, CheckMemberType(Table, View, Table) is true.
		/// </summary>
		public static bool CheckMemberType(long memberType, params long[] types) {
			foreach (long t in types) {
				if (t == memberType) {
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Null means the entry has no owner; the constructor stores an empty string as null, and
		/// Unsigned tests this raw field.
		/// </summary>
		private string parent;
		private string schema;
		private string fullName;
		private string description;

		/// <summary>
		/// Point.Empty means "not set"; Position then falls back to the syntax node's position.
		/// </summary>
		private Point position = Point.Empty;
		private long type;
		private bool overload;

		private DbListMemberCollection members;
		private IDataConnectionSupport connectionSupport;
		/// <summary>
		/// Propagated to children by AddMember. Parent and Schema read its CurrentDatabase, and
		/// InitDescription uses it to choose a prefix.
		/// </summary>
		private IDbCompletionProvider provider;
		private SqlSyntaxNode syntaxNode;
		private CodeCompletion parentCompletion;
		/// <summary>
		/// Target of a synonym; RealCompletion follows it through further synonyms.
		/// </summary>
		private CodeCompletion realCompletion;
		private string realCompletionName;

		/// <summary>
		/// -1 means the keyword token has not been resolved yet; Token caches it once found.
		/// </summary>
		private int token = -1;
		/// <summary>
		/// The base CurrentParamIndex for which ParamText was last built; GetParamText rebuilds the
		/// text only when the base index differs from this value.
		/// </summary>
		private int currParamIndex=-2;


		/// <summary>
		/// The DataType setter runs here before parent is stored; members is still null, so nothing
		/// is passed to overloads. The node is given a back reference so that node and completion
		/// point at each other.
		/// </summary>
		public CodeCompletion(string parent, string name, long type, SqlSyntaxNode syntaxNode) {
			this.type = type;
			base.Name = name;
			DisplayText = CompletionProvider.NameConverter.ClearQuotes(name);
			base.ImageIndex = CompletionHelper.GetImageIndex(type);
			DataType = GetCompletionName(type);
			this.parent = (parent == string.Empty) ? null : parent;
			this.position = Point.Empty;
			this.syntaxNode = syntaxNode;
			if (syntaxNode != null)
				syntaxNode.Completion = this;
		}

		public CodeCompletion(string schema, string parent, string name, long type, SqlSyntaxNode syntaxNode)
			: this(parent, name, type, syntaxNode) {
			this.schema = schema;
		}

		/// <summary>
		/// Copies identity and location but not members, overload, connectionSupport,
		/// realCompletion or the cached full name, and it does not re-point the syntax node at the
		/// copy. Setting DataType clears Description, so Description is copied after it; reading
		/// the source's Description may trigger that entry's own InitDescription.
		/// </summary>
		public CodeCompletion(CodeCompletion completion) {
			this.type = completion.type;
			base.Name = completion.Name;
			this.DisplayText = completion.DisplayText;
			this.DataType = completion.DataType;
			this.Description = completion.Description;
			base.ImageIndex = completion.ImageIndex;
			this.parent = completion.parent;
			this.parentCompletion = completion.parentCompletion;
			this.schema = completion.schema;
			this.syntaxNode = completion.syntaxNode;
			this.provider = completion.provider;
			this.position = completion.position;
		}

		public ICodeCompletionCollection Members {
			get {
				return this.members;
			}
			set {
				// Because of the "as" cast, a collection of another type is stored as null.
				this.members = value as DbListMemberCollection;
			}
		}

		public string Parent {
			get {
				// An entry without a parent reports the provider's current database, or "<user>"
				// when there is none. Schema entries and entries without a provider return null.
				if (this.parent == null && this.provider != null && this.type != (long)CompletionType.Schema)
					return this.provider.CurrentDatabase != null ? string.Format("{0}", this.provider.CurrentDatabase) : "<user>";
				return this.parent;
			}
		}

		public object SyntaxNode {
			get {
				return this.syntaxNode;
			}
			set {
				this.syntaxNode = value as SqlSyntaxNode;
			}
		}

		public long Type {
			get { return this.type; }
			// The data type label follows the type, and the cleared description is rebuilt on the
			// next read.
			set {
				this.type = value;
				this.DataType = GetCompletionName(this.type);
				this.Description = string.Empty;
			}
		}

		public bool Unsigned {
			get { return parent == null; }
		}

		public void Navigate(ITextEditor editor)
		{
			// With no editor, a document is opened. The provider id comes from this entry's
			// connection or else from the current connection, and a child uses its parent's
			// moniker and connection.
			if (editor == null)
			{
				Guid providerId = Guid.Empty;
				if (connectionSupport != null)
					providerId = connectionSupport.Provider;
				else
					providerId = ServiceManager.Connections.CurrentConnection.Provider;
				string moniker = string.Empty;

				if (parentCompletion != null)
					moniker = parentCompletion.GenerateMoniker(parentCompletion.ConnectionSupport);
				else
					moniker = this.GenerateMoniker(connectionSupport);
				// An empty moniker means the type has no prefix or there is no connection, so
				// there is nothing to open.
				if (moniker == string.Empty)
					return;

				IDatabaseProvider dbProvider = ServiceManager.Providers[providerId];
				JallaRel.DbTools.Utils.SchemaObjectNameConverter nameConverter = (JallaRel.DbTools.Utils.SchemaObjectNameConverter)dbProvider.CreateObject("SchemaObjectNameConverter");

				IDocument document = ServiceManager.Documents.CreateDocument(moniker, providerId, ConfigRes.Text, false, null, null); 

				if (document == null)
					return;

				// A document can exist without a window, so one is created before a view is
				// activated.
				if (document.Window == null)
					ServiceManager.Windows.CreateDocumentWindow(document);

				IDocumentView view = document.Views[ConfigRes.Text];
				if (view != null)
					document.Window.ActiveView = view;
				((IWindow)document.Window).Activate();
				editor = document.Window.ActiveView.Control as ITextEditor;
			}

			if (editor != null)
			{
				// Position is taken from the explicit value, then from the syntax node, and then
				// by looking up this FullName in the editor parser's repository. The cast chain
				// requires the parser to be a SqlSyntaxParser.
				Point pos = this.position;
				if (pos == Point.Empty)
				{
					if (syntaxNode != null)
						pos = ((VelneNo.Syntax.SyntaxNode)syntaxNode).Position;
					else
					{
						CodeCompletion comp = (CodeCompletion)((SqlCompletionRepository)((SqlSyntaxParser)editor.Parser).CompletionRepository).SearchCompletion(this.FullName, (long)CompletionType.AllObjectsMask);
						if (comp != null)
							pos = comp.Position;
					}
				}
				// If every lookup fails, pos stays Point.Empty and the caret moves there.
				editor.CaretPosition = pos;
			}
		}

		public IDataConnectionSupport ConnectionSupport {
			get { return connectionSupport; }
			set { connectionSupport = value; }
		}

		public override string DataType {
			get {
				return base.DataType;
			}
			set {
				base.DataType = value;
				// On a function that is not itself an overload, the new data type is copied to
				// each overload child so that all overloads show the same return type.
				if (type == (long)CompletionType.Function && !overload && members != null)
				{
					foreach (CodeCompletion comp in members)
					{
						if (comp.overload)
							comp.DataType = value;
					}
				}
				// The description embeds DataType, so it is cleared and rebuilt by the getter.
				Description = string.Empty;
			}
		}
		
		public override string Description {
			get
			{
				// Syntax Templates.

				if (description != null)
					return description;
				// Rebuilt on every read while parent or schema is unresolved (null or "<user>"),
				// because Parent then depends on the provider's current database.
				if (this.parent == null || this.schema == null || this.schema == "<user>" || base.Description == string.Empty)
					InitDescription();
				return base.Description;
			}
			set
			{
				base.Description = value;
			}
		}

		public string FullName {
			get {
				// Recomputed under the same conditions as Description, since Parent and Schema can
				// change with the current database.
				if (parent == null || this.schema == null || this.schema == "<user>" || fullName == null) {
					InitFullName();
				}
				return fullName; 
			}
		}

		public bool Overload {
			get { return overload;}
			set { overload = value;}
		}

		public CodeCompletion ParentCompletion {
			get { return parentCompletion; }
			set { parentCompletion = value; }
		}

		public Point Position {
			get
			{
				// An explicit position wins; otherwise the syntax node's current position is used.
				if (position != Point.Empty || syntaxNode == null)
					return position;
				return ((VelneNo.Syntax.SyntaxNode)syntaxNode).Position;
			}
			set { position = value; }
		}

		public IDbCompletionProvider Provider {
			get { return provider; }
			set { provider = value; }
		}

		public CodeCompletion RealCompletion {
			get {
				// Without a target the entry stands for itself. Otherwise synonyms are followed
				// until a non-synonym is found. For example, synonym A leading to synonym B
				// leading to table T returns T.
				if (realCompletion == null)
				{
					return this;
				}
				if (realCompletion.Type != (long)CompletionType.Synonym)
					return realCompletion;
				return realCompletion.RealCompletion;
			}
			set { realCompletion = value; }
		}

		public string RealCompletionName {
			get { return realCompletionName; }
			set { realCompletionName = value; }
		}

		public string Schema {
			get {
				// The "<user>" placeholder is replaced by the provider's current database when one
				// is set.
				if (provider != null && provider.CurrentDatabase != null && schema == "<user>")
					return provider.CurrentDatabase;
				return schema;
			}
		}

		public int Token {
			get {
				// Only SqlKeyword entries are looked up; others return -1 unless a token has been
				// cached.
				if (token > -1 || type != (long)CompletionType.SqlKeyword)
					return token; 

				// Only the first word is looked up; for example, "ORDER BY" is looked up as
				// "ORDER". If no match is found, token stays -1 and the lookup repeats on the next
				// read.
				object value = SqlKeywords.Keywords[Name.Split(' ')[0]];
				if (value != null)
					token = (int)value;

				return token;
			}
		}

		public void AssignTemplate(object template) {
			// A null template undoes an earlier assignment, restoring the keyword icon, but only
			// if a template description was set.
			if (template == null) {
				if (description != null) {
					base.ImageIndex = CompletionHelper.GetImageIndex((long)CompletionType.SqlKeyword);
					description = null;
				}
			}
			else {
				base.ImageIndex = CompletionHelper.GetImageIndex((long)CompletionType.SqlTemplate);
				// Snippet headers supply their own description; any other template is treated as
				// an IList and described by its item count and FullName.
				ICodeSnippetHeader header = template as ICodeSnippetHeader;
				if (header != null)
					description = header.Description;
				else
					description = String.Format(StringsRes.TemplateListDescription, ((IList)template).Count, FullName);
			}
		}

		public bool CheckType(params long[] types) {
			// Compares the type exactly, through CheckMemberType.
			return CheckMemberType(Type, types);
		}

		public string GenerateMoniker(IDataConnectionSupport connectionSupport) {
			// Entries from parsed source use their syntax tree's document moniker, ignoring the
			// argument.
			if (syntaxNode != null)
				return syntaxNode.SyntaxTree.DocumentMoniker;

			string prefix = string.Empty;
			switch (this.Type)
			{
				case (long)CompletionType.Parameter: prefix = "Parameter"; break;
				case (long)CompletionType.Column: prefix = "Column"; break;
				case (long)CompletionType.Function: prefix = "Function"; break;
				case (long)CompletionType.Procedure: prefix = "Procedure"; break;
				case (long)CompletionType.Table: prefix = "Table"; break;
				case (long)CompletionType.View: prefix = "View"; break;
				case (long)CompletionType.Cluster: prefix = "Cluster"; break;
				case (long)CompletionType.ObjectType: prefix = "Object Type"; break;
				case (long)CompletionType.ObjectTypeBody: prefix = "Type Body"; break;
				case (long)CompletionType.Package: prefix = "Package"; break;
				case (long)CompletionType.PackageBody: prefix = "Package Body"; break;
				case (long)CompletionType.Sequence: prefix = "Sequence"; break;
				case (long)CompletionType.Synonym: prefix = "Synonym"; break;
				case (long)CompletionType.Tablespace: prefix = "Tablespace"; break;
				case (long)CompletionType.ArrayType: prefix = "Array Type"; break;
				case (long)CompletionType.TableType: prefix = "Table Type"; break;
				case (long)CompletionType.Index: prefix = "Index"; break;
				case (long)CompletionType.Trigger: prefix = "Trigger"; break;
			}
			// Types without a prefix, such as Column's siblings Variable or Alias, cannot be
			// navigated to and yield an empty moniker.
			if (prefix == string.Empty)
				return string.Empty;
			IDataConnection conn = connectionSupport != null ? connectionSupport.DataConnection : null;
			// The moniker has the form prefix:fullname(connection); for example, table HR.EMP on
			// connection "dev" gives "Table:HR.EMP(dev)".
			return conn == null ? string.Empty : String.Format("{0}:{1}({2})", prefix, FullName, conn.Name);
		}

		public void AddMember(CodeCompletion member) {
			if (members == null)
				members = new DbListMemberCollection();
			members.Add(member);
			// Overloads is counted only when an overload joins a collection that already has
			// another member. For example, adding three overloads to an empty function raises
			// Overloads by 2.
			if (member.overload && members.Count > 1) {
				++base.Overloads;
				this.Description = string.Empty;
			}
			// The child gets the provider this entry has at the time of adding; later changes to
			// provider are not passed on.
			member.parentCompletion = this;
			member.provider = provider;
			// Children that are not overloads are qualified by this entry's parent name as their
			// schema.
			if (member.overload == false)
				member.schema = parent;
		}

		public CodeCompletion GetMember(string name, long type) {
			if (members == null)
				return null;

			foreach (CodeCompletion comp in members)
				if ((comp.Type & type) != 0 && String.Compare(comp.Name, name, true) == 0)
					return comp;

			return null;
		}

		public DbListMemberCollection GetMembers(long types) {
			// A parameter request on an entry that is neither a procedure nor a function returns
			// null.
			if (members == null || (types == (long)CompletionType.Parameter && !IsMethod))
				return null;

			// When the collection has a GetSubItems delegate, its result replaces members for
			// good; a null result makes the whole call return null.
			if (members.GetSubItems != null)
			{
				DbListMemberCollection subItems = members.GetSubItems(this);
				if (subItems != null) members = members.GetSubItems(this);
				else return null;
			}

			DbListMemberCollection result = new DbListMemberCollection();
			foreach (CodeCompletion comp in members)
				if ((types == (long)CompletionType.Parameter && comp.Overload) || (types & comp.Type) == comp.Type)
					result.Add(comp);
			return result;
		}

		public override bool Equals(object obj) {
			if (obj is CodeCompletion) {
				// Entries are equal when both FullName and ParamText match ignoring case, so
				// overloads with different parameter lists stay distinct.
				bool equalsFullNames = String.Compare(this.FullName, (obj as CodeCompletion).FullName, true) == 0;
				bool equalsParamText = String.Compare(this.ParamText, (obj as CodeCompletion).ParamText, true) == 0;
				return equalsParamText && equalsFullNames;
			}
			return base.Equals(obj);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public override string ToString() {
			return base.Name;
		}

		public override string GetParamText(bool useFormatting) {
			// A function or procedure with children shows the parameter text of its first child.
			if ((this.type == (long)CompletionType.Function || this.type == (long)CompletionType.Procedure) &&
				this.members != null && this.members.Count > 0) {
				return ((CodeCompletion)this.members[0]).GetParamText(useFormatting);
			}
			// The text is rebuilt only when the current parameter index has moved. With parameters
			// x and y and index 1, the text becomes "(x, <b>y</b>)".
			if (Parameters != null && Parameters.Length > 0 && this.currParamIndex != base.CurrentParamIndex) {
				int index = -1;
				StringBuilder paramText = new StringBuilder();

				foreach (VelneNo.Syntax.IParameterMember parameter in Parameters) {
					paramText.AppendFormat("{0}", (++index) > 0 ? ", " : "(");
					if (index == base.CurrentParamIndex) {
						paramText.AppendFormat("<b>{0}</b>", parameter.Text);
					}
					else {
						paramText.Append(parameter.Text);
					}
				}
				paramText.Append(")");

				this.currParamIndex = base.CurrentParamIndex;
				base.ParamText = paramText.ToString();
			}
			// The base formats the ParamText stored above, or its existing text when nothing was
			// rebuilt.
			return base.GetParamText(useFormatting);
		}

		// Private

		private bool IsMethod { get { return (this.type & (long)(CompletionType.Procedure | CompletionType.Function)) > 0; } }

		/// <summary>
		/// The branch order matters: a procedure or function with no overloads falls through to the
		/// default "DataType FullName" form, and a synonym gets its own form only when its Parent
		/// equals AdditionalDatabase.
		/// </summary>
		private void InitDescription() {
			if (this.type == (long)CompletionType.Parameter) {
				base.Description = string.Format("{0} {1} {2}", CodeCompletion.GetCompletionName(this.type), base.Name, this.DataType);
			} else if (this.type == (long)CompletionType.Variable || this.type == (long)CompletionType.Constant) {
				base.Description = string.Format("{0} {1} {2}", CodeCompletion.GetCompletionName(this.type), this.FullName, this.DataType);
			} else if (this.type == (long)CompletionType.Alias) {
				base.Description = string.Format(SR.CompletionDescription_Alias,
					CodeCompletion.GetCompletionName(this.type),
					parent == null ? SR.CompletionDescription_UnsignedAlias : parent);
			} else if ((this.type == (long)CompletionType.Procedure || this.type == (long)CompletionType.Function) && base.Overloads > 0) {
				base.Description = String.Format(SR.CompletionDescription_Method, this.DataType, this.FullName, base.Overloads);
			} else if (this.type == (long)CompletionType.PackageBody || this.type == (long)CompletionType.ObjectTypeBody) {
				base.Description = String.Format(SR.CompletionDescription_Body, this.DataType, this.FullName);
			} else if (this.type == (long)CompletionType.Synonym && CompletionProvider.AdditionalDatabase != null && this.Parent == CompletionProvider.AdditionalDatabase) {
				base.Description = String.Format("({0}) {1} {2}", this.Parent.ToLower(), this.DataType, base.Name);
			} else if (this.type == (long)CompletionType.SqlKeyword) {
				base.Description = string.Empty;
			} else {
				base.Description = String.Format("{0} {1}", this.DataType, this.FullName);
			}

			// Built-in provider entries are prefixed "(built-in)". Entries from other providers
			// are prefixed "(script object)" when every type bit lies within ScriptObjectsMask.
			if (provider != null) {
				if (provider == CompletionProviderReference.BuiltInProvider) {
					base.Description = "(built-in) " + base.Description;
				} else {
					if (((long)CompletionType.ScriptObjectsMask & this.type) == this.type)
						base.Description = "(script object) " + base.Description;
				}
			}
		}

		private void InitFullName() {
			ArrayList list = new ArrayList(3);
			string parentName = this.Parent;
			string schemaName = Schema;
			// Schema is omitted when it equals the parent ignoring case or is still "<user>";
			// Schema has already replaced "<user>" when the provider has a current database.
			if (schemaName != null && String.Compare(schemaName, parentName, true) != 0 && schemaName != "<user>")
				list.Add(schemaName);
			if (parentName != null && parentName != "<user>")
				list.Add(parentName);
			list.Add(base.Name);
			// For example, schema HR, parent PKG and name F give "HR.PKG.F"; schema HR, parent HR
			// and name F give "HR.F".
			if (list.Count == 3) {
				fullName = String.Format("{0}.{1}.{2}", list.ToArray());
			} else if (list.Count == 2) {
				fullName = String.Format("{0}.{1}", list.ToArray());
			} else {
				fullName = base.Name;
			}
			// The description strings embed FullName, so they are cleared to be rebuilt from the
			// new name.
			Description = string.Empty;
		}

		/// <summary>
		/// Returns the localized singular label for a single type code. A code that is not listed,
		/// such as a combined mask, is returned as its number in text.
		/// </summary>
		public static string GetCompletionName(long type)
		{
			switch (type)
			{
				case (long)CompletionType.Schema: return GlossaryRes.Schema;
				case (long)CompletionType.Table: return GlossaryRes.Table;
				case (long)CompletionType.View: return GlossaryRes.View;
				case (long)CompletionType.Column: return GlossaryRes.Column;
				case (long)CompletionType.Procedure: return GlossaryRes.Procedure;
				case (long)CompletionType.Function: return GlossaryRes.Function;
				case (long)CompletionType.Parameter: return GlossaryRes.Parameter;
				case (long)CompletionType.PackageBody: return GlossaryRes.PackageBody;
				case (long)CompletionType.Package: return GlossaryRes.Package;
				case (long)CompletionType.Sequence: return GlossaryRes.Sequence;
				case (long)CompletionType.Synonym: return GlossaryRes.Synonym;
				case (long)CompletionType.ObjectTypeBody: return GlossaryRes.ObjectTypeBody;
				case (long)CompletionType.ObjectType: return GlossaryRes.ObjectType;
				case (long)CompletionType.ArrayType: return GlossaryRes.ArrayType;
				case (long)CompletionType.TableType: return GlossaryRes.TableType;
				case (long)CompletionType.UserType: return GlossaryRes.UserType;
				case (long)CompletionType.Variable: return GlossaryRes.Variable;
				case (long)CompletionType.Alias: return GlossaryRes.Alias;
				case (long)CompletionType.BuiltInType: return GlossaryRes.BuiltInType;
                case (long)CompletionType.MaterializedView: return GlossaryRes.MaterializedView;
				case (long)CompletionType.Cluster: return GlossaryRes.Cluster;
				case (long)CompletionType.Context: return GlossaryRes.Context;
				case (long)CompletionType.Controlfile: return GlossaryRes.Controlfile;
				case (long)CompletionType.Database: return GlossaryRes.Database;
				case (long)CompletionType.DbLink: return GlossaryRes.DbLink;
				case (long)CompletionType.Dimension: return GlossaryRes.Dimension;
				case (long)CompletionType.Directory: return GlossaryRes.Directory;
				case (long)CompletionType.Diskgroup: return GlossaryRes.Diskgroup;
				case (long)CompletionType.Index: return GlossaryRes.Index;
				case (long)CompletionType.Indextype: return GlossaryRes.Indextype;
				case (long)CompletionType.Java: return GlossaryRes.Java;
				case (long)CompletionType.Library: return GlossaryRes.Library;
				case (long)CompletionType.Log: return GlossaryRes.Log;
				case (long)CompletionType.Operator: return GlossaryRes.Operator;
				case (long)CompletionType.Outline: return GlossaryRes.Outline;
				case (long)CompletionType.Profile: return GlossaryRes.Profile;
				case (long)CompletionType.Role: return GlossaryRes.Role;
				case (long)CompletionType.Segment: return GlossaryRes.Segment;
				case (long)CompletionType.Trigger: return GlossaryRes.Trigger;
				case (long)CompletionType.Tablespace: return GlossaryRes.Tablespace;
				case (long)CompletionType.User: return GlossaryRes.User;
				case (long)CompletionType.SqlKeyword: return GlossaryRes.Keyword;
                case (long)CompletionType.MaterializedViewLog: return GlossaryRes.MaterializedViewLog;
                case (long)CompletionType.Cursor: return GlossaryRes.Cursor;
                case (long)CompletionType.Constant: return GlossaryRes.Constant;
			}   
			return type.ToString();
		}

		/// <summary>
		/// Plural counterpart of GetCompletionName. Codes without a plural label, such as Column,
		/// Parameter, Alias, BuiltInType and SqlKeyword, give an empty string.
		/// </summary>
		public static string GetCompletionCollectionName(long type)
		{
			switch (type)
			{
				case (long)CompletionType.Schema: return GlossaryRes.Schemas;
				case (long)CompletionType.Table: return GlossaryRes.Tables;
				case (long)CompletionType.View: return GlossaryRes.Views;
				case (long)CompletionType.Package: return GlossaryRes.Packages;
				case (long)CompletionType.PackageBody: return GlossaryRes.PackageBodies;
				case (long)CompletionType.Procedure: return GlossaryRes.Procedures;
				case (long)CompletionType.Function: return GlossaryRes.Functions;
				case (long)CompletionType.Trigger: return GlossaryRes.Triggers;
				case (long)CompletionType.ObjectType: return GlossaryRes.ObjectTypes;
				case (long)CompletionType.ObjectTypeBody: return GlossaryRes.ObjectTypeBodies;
				case (long)CompletionType.ArrayType: return GlossaryRes.ArrayTypes;
				case (long)CompletionType.TableType: return GlossaryRes.TableTypes;
				case (long)CompletionType.UserType: return GlossaryRes.UserTypes;
				case (long)CompletionType.Sequence: return GlossaryRes.Sequences;
				case (long)CompletionType.Synonym: return GlossaryRes.Synonyms;
				case (long)CompletionType.Variable: return GlossaryRes.Variables;
				case (long)CompletionType.Cluster: return GlossaryRes.Clusters;
				case (long)CompletionType.Context: return GlossaryRes.Contexts;
				case (long)CompletionType.Controlfile: return GlossaryRes.ControlFiles;
				case (long)CompletionType.Database: return GlossaryRes.Databases;
				case (long)CompletionType.DbLink: return GlossaryRes.DbLinks;
				case (long)CompletionType.Dimension: return GlossaryRes.Dimensions;
				case (long)CompletionType.Directory: return GlossaryRes.Directories;
				case (long)CompletionType.Diskgroup: return GlossaryRes.Diskgroups;
				case (long)CompletionType.Index: return GlossaryRes.Indexes;
				case (long)CompletionType.Indextype: return GlossaryRes.IndexTypes;
				case (long)CompletionType.Java: return GlossaryRes.JavaScripts;
				case (long)CompletionType.Library: return GlossaryRes.Libraries;
				case (long)CompletionType.Log: return GlossaryRes.Logs;
				case (long)CompletionType.Operator: return GlossaryRes.Operators;
				case (long)CompletionType.Outline: return GlossaryRes.Outlines;
				case (long)CompletionType.Profile: return GlossaryRes.Profiles;
				case (long)CompletionType.Role: return GlossaryRes.Roles;
				case (long)CompletionType.Segment: return GlossaryRes.Segments;
				case (long)CompletionType.Tablespace: return GlossaryRes.Tablespaces;
				case (long)CompletionType.User: return GlossaryRes.Users;
				case (long)CompletionType.MaterializedView: return GlossaryRes.MaterializedViews;
				case (long)CompletionType.MaterializedViewLog: return GlossaryRes.MaterializedViewLogs;
				case (long)CompletionType.Constant: return GlossaryRes.Constants;
				case (long)CompletionType.Cursor: return GlossaryRes.Cursors;
			}   
			return string.Empty;
		}
	}
}
