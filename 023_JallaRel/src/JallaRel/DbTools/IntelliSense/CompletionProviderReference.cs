using System;
using System.Xml;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using JallaRel.Parsing.Sql;
using JallaRel.DbTools.Utils;
using JallaRel.XUtils.Collections;
using VelneNo.Editor;
using VelneNo.Syntax;
using VelneNo.Common;

namespace JallaRel.DbTools.IntelliSense
{
	/// <summary>
	/// Istani completion provider, ktory obsahuje jadro prace s ucesnou databazou.
	/// </summary>
	public class CompletionProviderReference : IDbCompletionProvider
	{
		private const string CompletionElement = "Completion";
		private const string CompletionsElement = "Completions";
		private const string ParameterElement = "Parameter";
		private const string NameAttribute = "name";
		private const string TypeAttribute = "type";
		private const string DataTypeAttribute = "datatype";
		private const string OverloadAttribute = "overload";
		private const string QualifierAttribute = "qualifier";
		private const string FunctionType = "Function";
		private const string ReturnValueName = "ReturnValue";

#region Variables
		/// <summary>
		/// Provider, ktory je pouzity pri prezeraci kodu
		/// </summary>
		private DbCompletionProvider	reference;
		/// <summary>
		/// Rozhranie pre pracu s pripojenim
		/// </summary>
		private IDataConnectionSupport csInterface;
		/// <summary>
		/// Shared by all instances and stays null until the BuiltInProvider getter first runs;
		/// after that it is never rebuilt.
		/// </summary>
		private static CompletionProvider	builtInProvider = null;
		/// <summary>
		/// Static pool of shared DbCompletionProviders: UpdateProvider adds an entry for each login
		/// it cannot match, and ReleaseProvider removes an entry when RemoveConnection returns
		/// true.
		/// </summary>
		private static ArrayList providers = new ArrayList();
#endregion

#region Constructors
		/// <summary>
		/// Konstruktor s nastavenim pripojenia
		/// </summary>
		public CompletionProviderReference(IDataConnectionSupport cs)
		{
			csInterface = cs;
		}

		/// <summary>
		/// Predvoleny <see cref="CompletionProvider"/> pre zabudovane funkcie.
		/// </summary>
		public static CompletionProvider BuiltInProvider
		{
			get
			{
				// Even when the XML resource is missing, the first access leaves a provider with
				// an empty 1024 collection, so the null check does not trigger a reload.
				if (builtInProvider == null)
				{
					CreateBuiltInProvider();
				}
				return builtInProvider;
			}
		}

		/// <summary>
		/// Odkaz na reprezentanta
		/// </summary>
		public IDbCompletionProvider Reference
		{
			get { return reference; }
		}
#endregion

#region Long time caching

		public void StartCacheUpdate()
		{
			if (reference != null)
			{
				reference.StartCacheUpdate(csInterface);
			}
		}

		public void StopCacheUpdate()
		{
			if (reference != null)
			{
				reference.StopCacheUpdate(csInterface);
			}
		}

		/// <summary>
		/// Update completion provider reference
		/// </summary>
		public void UpdateProvider()
		{
			DbCompletionProvider provider = null;

			// The first pooled provider whose initial connection string is login-equivalent to
			// this connection is reused, so connections with equivalent logins share one cache.
			foreach (DbCompletionProvider dbprovider in providers)
			{
				if (csInterface.LoginEquivalentTo(dbprovider.InitialConnectionString))
				{
					provider = dbprovider;
					break;
				}
			}

			if (provider == null)
			{
				// The cast requires csInterface to be the concrete DataConnectionSupport; any
				// other implementation throws InvalidCastException here.
				provider = (DbCompletionProvider)((JallaRel.DbTools.DataConnectionSupport)
					csInterface).CreateCompletionProvider();
				providers.Add(provider);
			}

			// Skipping this block for the same provider keeps the handlers from being attached
			// twice and the connection from being added again.
			if (provider != reference)
			{
				// The old provider must lose this connection and its handlers before reference is
				// overwritten, because ReleaseProvider works through reference.
				ReleaseProvider();
				reference = provider;
				reference.AddConnection(csInterface);
				reference.CurrentDatabaseChanged += new EventHandler(
					OnCurrentDatabaseChanged);
				reference.LoadError += new ThreadExceptionEventHandler(
					OnLoadError);
			}
		}

		public void ReleaseProvider()
		{
			if (reference != null)
			{
				// Removing freshly created delegates works because delegate equality compares
				// target and method.
				reference.CurrentDatabaseChanged -= new EventHandler(
					OnCurrentDatabaseChanged);
				reference.LoadError -= new ThreadExceptionEventHandler(
					OnLoadError);

				// When RemoveConnection reports true, the provider is stopped, cleared and dropped
				// from the pool, so a later UpdateProvider with that login builds a new one.
				if (reference.RemoveConnection(csInterface))
				{
					// This has to run before reference is set to null, since StopCacheUpdate does
					// nothing without a reference.
					StopCacheUpdate();
					reference.Clear();
					providers.Remove(reference);
				}
				reference = null;
			}
		}
#endregion

#region Built in provider load
		private static void CreateBuiltInProvider()
		{
			builtInProvider = new CompletionProvider();

			DbListMemberCollection users = new DbListMemberCollection();
			// Rule key 1 maps to collection type 1024, the collection that BuiltInCompletionRead
			// fills with function groups.
			builtInProvider.Rules.Add(1L, 1024L);
			builtInProvider.AddCollection(1024L, users);

			System.IO.Stream stream = typeof(CompletionProvider).Assembly
				.GetManifestResourceStream("Documents.IntelliSense.BuiltInCompletions.xml");
			if (stream == null) return;

			XmlTextReader reader = new XmlTextReader(stream);
			// With a null resolver, no external entities or DTDs referenced by the resource are
			// fetched.
			reader.XmlResolver = null;
			bool functions = false;
			try
			{
				while (!reader.EOF)
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						// The flag set by the enclosing Completions element limits this to
						// function groups; Completion elements in other groups are skipped.
						if (reader.Name == CompletionElement && functions)
						{
							BuiltInCompletionRead(reader);
							// BuiltInCompletionRead has already advanced the reader, and it may
							// stop on the next Completion start tag, so calling Read here would
							// skip that entry.
							continue;
						}
						if (reader.Name == CompletionsElement)
						{
							if (reader.GetAttribute(TypeAttribute) == FunctionType)
								functions = true;
							else
								functions = false;
						}
					}
					reader.Read();
				}
			}
			finally
			{
				reader.Close();
			}
		}

		private static void BuiltInCompletionRead(XmlTextReader reader)
		{
			// Holds one overload; the code below places it inside a group entry in collection
			// 1024.
			CodeCompletion function = new CodeCompletion(
				null, reader.GetAttribute(NameAttribute), 1024L, null);

			function.Provider = builtInProvider;
			function.Overload = true;

			ArrayList parameters = null;

			DbListMemberCollection collection = (DbListMemberCollection)builtInProvider.
				ObjectsSet[1024L];

			// With an overload attribute, entries that share a name join one group, found by
			// IndexOf with the "<user>" owner. Without the attribute, each entry gets its own new
			// group, so two such entries named X produce two groups.
			string overloaded = reader.GetAttribute(OverloadAttribute);
			if (overloaded != null)
			{
				CodeCompletion overloadedFunction = null;
				int index = collection.IndexOf(
					function.Name, "<user>", function.Type);
				if (index < 0)
				{
					// The group is built from the first overload read for that name.
					overloadedFunction = new CodeCompletion(function);
					collection.Add(overloadedFunction);
				}
				else
				{
					overloadedFunction = (CodeCompletion)collection[index];
				}
				overloadedFunction.AddMember(function);
			}
			else
			{
				CodeCompletion overloadedFunction = new CodeCompletion(null,
					function.Name, 1024L, null);

				overloadedFunction.Provider = builtInProvider;
				overloadedFunction.AddMember(function);

				collection.Add(overloadedFunction);
			}

			// Reads until the next node named Completion, which is either this element's end tag
			// or the next entry's start tag.
			while (reader.Read() && reader.Name != CompletionElement)
			{
				if (reader.NodeType == XmlNodeType.Element && reader.Name == ParameterElement)
				{
					string name = reader.GetAttribute(NameAttribute);
					string datatype = reader.GetAttribute(DataTypeAttribute);
					// A parameter named ReturnValue supplies the function's DataType and is not
					// counted as a parameter.
					if (name == ReturnValueName)
					{
						function.DataType = datatype;
					}
					else
					{
						DbParameterMember parameter = new DbParameterMember(
							name, datatype,	reader.GetAttribute(QualifierAttribute));
						if (parameters == null) parameters = new ArrayList();
						parameters.Add(parameter);
					}
				}
			}

			// A function with no parameter elements keeps whatever Parameters value the
			// CodeCompletion constructor gave it.
			if (parameters != null && parameters.Count > 0)
			{
				function.Parameters = new IParameterMember[parameters.Count];
				parameters.CopyTo(function.Parameters);
			}
		}
#endregion

#region IDbCompletionProvider implementation

		public IDataConnectionSupport ConnectionSupport
		{
			// With no shared provider attached, the instance reports its own connection.
			get { return
					  reference == null ? csInterface : reference.ConnectionSupport; }
		}

		public string LocalDatabase
		{
			get { return reference == null ? null : reference.LocalDatabase; }
			set
			{
				if (reference != null)
				{
					reference.LocalDatabase = value;
				}
			}
		}

		public string CurrentDatabase
		{
			get { return reference == null ? null : reference.CurrentDatabase; }
			set
			{
				if (reference != null)
				{
					reference.CurrentDatabase = value;
				}
			}
		}

		public ICodeCompletion CurrentOwner
		{
			get { return reference == null ? null : reference.CurrentOwner; }
		}

		public bool Empty
		{
			get { return reference == null ? true : reference.Empty; }
		}

		public Hashtable Rules
		{
			// A new empty table is returned on each call when nothing is attached, so changes made
			// to it are lost, and the setter ignores values in that state.
			get { return reference == null ? new Hashtable() : reference.Rules; }
			set
			{
				if (reference != null)
				{
					reference.Rules = value;
				}
			}
		}

		public object SoleMember
		{
			get
			{
				return reference == null ? null : reference.SoleMember;
			}
		}

		public void AddCollection(long collectionType,
			ICodeCompletionCollection collection)
		{
			if (reference != null)
			{
				reference.AddCollection(collectionType, collection);
			}
		}

		public void AddCompletion(long collectionType, ICodeCompletion completion)
		{
			if (reference != null)
			{
				reference.AddCompletion(collectionType, completion);
			}
		}

		public void AddDatabase(ref string name)
		{
			if (reference != null)
			{
				reference.AddDatabase(ref name);
			}
		}

		public void Clear()
		{
			if (reference != null)
			{
				reference.Clear();
			}
		}

		public ICodeCompletionCollection GetCodeCompletions(
			string fullName, long allowedTypes)
		{
			return reference == null ? null :
				reference.GetCodeCompletions(fullName, allowedTypes);
		}

		public ICodeCompletionCollection GetParameterInfo(string fullName)
		{
			return reference == null ? null :
				reference.GetParameterInfo(fullName);
		}

		public void AlterListMember(string name, string owner, string objectType)
		{
			if (reference != null)
			{
				reference.AlterListMember(name, owner, objectType);
			}
		}

		public void CreateListMember(string name, string owner, string objectType)
		{
			if (reference != null)
			{
				reference.CreateListMember(name, owner, objectType);
			}
		}

		public void DropListMember(string name, string owner, string objectType)
		{
			if (reference != null)
			{
				reference.DropListMember(name, owner, objectType);
			}
		}

		public ICodeCompletionCollection GetSchemas(bool showDefaultSchema)
		{
			return reference == null ? null :
				reference.GetSchemas(showDefaultSchema);
		}

		public ICodeCompletionCollection Search(
			string pattern, long allowedTypes, bool fullSearch)
		{
			ICodeCompletionCollection result = null;
			if (reference != null)
			{
				result = reference.Search(pattern, allowedTypes, fullSearch);
			}
			// This fallback covers two cases, no attached provider and a null result from it;
			// reading BuiltInProvider may trigger the XML load.
			if (result == null)
			{
				result = BuiltInProvider.Search(pattern, allowedTypes, fullSearch);
			}
			return result;
		}

		public ICodeCompletion SearchCompletion(string name, long allowedTypes)
		{
			ICodeCompletion result = null;
			if (reference != null)
			{
				result = reference.SearchCompletion(name, allowedTypes);
			}
			if (result == null)
			{
				result = BuiltInProvider.SearchCompletion(name, allowedTypes);
			}
			return result;
		}

		public void Validate()
		{
			if (reference != null)
			{
				reference.Validate();
			}
		}
#endregion

#region Database change
		/// <summary>
		/// Zmena dostupnej databazy
		/// </summary>
		public event EventHandler CurrentDatabaseChanged;
		private void OnCurrentDatabaseChanged(object sender, EventArgs e)
		{
			// The event is re-raised with the shared provider as sender, not this instance.
			if (CurrentDatabaseChanged != null) CurrentDatabaseChanged(sender, e);
		}

		public event ThreadExceptionEventHandler LoadError;
		private void OnLoadError(object sender, ThreadExceptionEventArgs e)
		{
			if (LoadError != null) LoadError(sender, e);
		}
#endregion
	}
}
