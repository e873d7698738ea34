using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Windows.Forms;

using JallaRel.Common;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards
{
	/// <summary>
	/// This class used to build DDL text for database objects.
	/// </summary>
	abstract class DdlGenerator : IDdlGenerator
	{
		IDataConnectionSupport connectionSupport;
		private bool m_analyseDependencies = false;
		private bool m_canceled = false;
		private SchemaType m_schemaType = SchemaType.NormalSchema;
		private bool m_useDefaultErrorHandler = true;
		private bool ignoreAllErrors = false;
		private SchemaObjectNameConverter nameConverter;
		private int m_maxCriteriaLength = 200;

		private int stepCount = 0;
		private int step = 0;
		private int totalDescribedObjects = 0;
		private int totalCreatedTexts = 0;
		private int totalRead = 0;

		/// <summary>
		/// Specifies the maximum length of filter criteria used in schema
		/// information requests.
		/// </summary>
		protected int criticalCriteriaLength = 1000;

		/// <summary>
		/// Specifies how to sort objects by dependencies.
		/// </summary>
		abstract protected ArrayList SortByDependencies(IDictionary objectsByTypes);

		private string progressOwner = string.Empty;
		private string progressName = string.Empty;
		private string progressType = string.Empty;
		private string progressOperation = string.Empty;
		private int progressPosition = -1;
		private int progressMaximum;

		protected abstract string GetSortGroupName(string type);

		// The list contains ObjectInfo where string are keyed for the group name and
		// inside this list we use SortedList containing Owner and list of objects
		protected SortedList objectsInfo = new SortedList();
		protected bool useIncludeTriggers = false;
		protected StringBuilder text = new StringBuilder();
		protected ArrayList describedObjects;
		private bool addCommentToDdl = true;
#if SYNTAX_PARSER
		protected SqlFormatter sqlFormatter;
#endif

		#region Events

		private ObjectProcessedEventHandler objectProcessed;
		private DdlErrorEventHandler errDlg;

		public event ObjectProcessedEventHandler ObjectProcessed
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { objectProcessed += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { objectProcessed -= value; }
		}

		public event DdlErrorEventHandler Error
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { errDlg += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { errDlg -= value; }
		}

		#endregion

		#region IDdlGenerator Members

		/// <summary>
		/// Specifies how the generator can treat error cases.
		/// </summary>
		public bool UseDefaultErrorHandler
		{
			get { return m_useDefaultErrorHandler; }
			set { m_useDefaultErrorHandler = value; }
		}

		/// <summary>
		/// Provides support for database-specific operations.
		/// </summary>
		public IDataConnectionSupport ConnectionSupport
		{
			get
			{
				return connectionSupport;
			}
			set
			{
				if (connectionSupport != value)
				{
					connectionSupport = value;
				}
				// The name converter is rebuilt on every set, including when the same value is set
				// again. A null value throws here.
				nameConverter = (SchemaObjectNameConverter)ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
			}
		}

		/// <summary>
		/// Specifies which types of objects to analyze when performing a dependency analysis.
		/// </summary>
		public SchemaType SchemaType
		{
			get { return m_schemaType; }
			set
			{
				// SystemSchema is never kept; it is replaced by NormalSchema.
				m_schemaType = value == SchemaType.SystemSchema 
					? SchemaType.NormalSchema : value;
			}
		}

		/// <summary>
		/// Specifies the connection to a data source.
		/// </summary>
		public IDbConnection Connection
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Specifies whether the generation process should analyze dependencies or not. 
		/// </summary>
		public bool AnalyseDependencies
		{
			get { return m_analyseDependencies; }
			set
			{
				if (m_analyseDependencies != value)
				{
					m_analyseDependencies = value;
				}
			}
		}

		/// <summary>
		/// Holds options used while generating ddl text.
		/// </summary>
		public IOptionGroup Options { get; set; }

		/// <summary>
		/// Adds an information to the list of objects to be described.
		/// </summary>
		/// <param name="owner">Specifies the owner of the objects.</param>
		/// <param name="objectType">Specifies the type of objects to be added.</param>
		/// <param name="dbObjects">Specifies objects to be described by the generator.</param>
		public void AddObjectInfo(string owner, string objectType, IDbObject[] dbObjects)
		{
			AddObjectInfo(owner, objectType, (IList)dbObjects);
		}

		/// <summary>
		/// Adds an information to the list of objects to be described.
		/// </summary>
		/// <param name="owner">Specifies the owner of the objects.</param>
		/// <param name="objectType">Specifies the type of objects to be added.</param>
		/// <param name="names">Specifies object names to be described by the generator.</param>
		public void AddObjectInfo(string owner, string objectType, string[] names)
		{
			AddObjectInfo(owner, objectType, (IList)names);
		}

		/// <summary>
		/// Clears an information about objects to be described.
		/// </summary>
		public void ClearObjectInfo()
		{
			objectsInfo.Clear();
		}

		/// <summary>
		/// Cancels generation process.
		/// </summary>
		public void Abort()
		{
			m_canceled = true;
		}

		#region GenerateDDL methods

		/// <summary>
		/// Generates DDL for all added object types and returns building DDL in collection.
		/// </summary>
		/// <returns>Collection of generated DDLs.</returns>
		public IDdlCollection GenerateDDL()
		{
			return GenerateDDL(null);
		}

		/// <summary>
		/// Generates DDL and calls specified method with each created DDL text. 
		/// </summary>
		/// <param name="enumerator">Method to call with each DDL generation.</param>
		/// <returns>Collection of generated DDLs.</returns>
		public virtual IDdlCollection GenerateDDL(ObjectEnumerator enumerator)
		{
			// Triggers are included only when options exist and enable it, matching CanDescribe
			// for the Trigger group.
			useIncludeTriggers = Options != null && (bool)Options.GetValue("IncludeTriggers");

			// Get total number of steps
			stepCount = 0;
			step = 0;
			foreach (IDictionary dictionary in objectsInfo.Values)
			{
				stepCount += dictionary.Count;
				foreach (IList criteria in dictionary.Values)
				{
					if (criteria != null)
					{
						// This counts chunks as lists longer than one chunk plus a remainder, but
						// DivideCriteriaList may add one more chunk. The step count is therefore
						// an estimate for the percentage only.
						int count = Math.DivRem(criteria.Count, m_maxCriteriaLength, out int rem);
						if (count == 0 && rem > 0)
						{
							count++;
						}
						stepCount += count;
					}
					else
					{
						stepCount++;
					}
				}
			}

			// Ddl collection
			IDdlCollection ddls = enumerator == null ? new DdlCollection() : null;

			if (describedObjects == null)
			{
				describedObjects = new ArrayList();
			}
			else
			{
				describedObjects.Clear();
			}

			ignoreAllErrors = false;
			m_canceled = false;

			try
			{
				foreach (DictionaryEntry entry in objectsInfo)
				{
					string ownerName = String.Empty;

					ownerName = (string)entry.Key;
					SortedList typesList = (SortedList)entry.Value;

					foreach (string objectName in typesList.Keys)
					{
						try
						{
							IList criteriaList = DivideCriteriaList(typesList[objectName] as IList);

							// Reset progress

							totalDescribedObjects = 0;
							totalCreatedTexts = 0;
							totalRead = 0;

							IDbObject rootObject = GetRootObject(ownerName, objectName);
							if (rootObject != null)
							{
								foreach (object[] criteria in criteriaList)
								{
									IList subRoots = DescribeRootObjects(rootObject, ownerName, criteria);
									step++;
									// With triggers included, an object can reach describedObjects
									// both here and through AfterObjectDescribed, so duplicates
									// are filtered. Without triggers, AddRange keeps duplicates.
									if (useIncludeTriggers && objectsInfo.Contains("Trigger"))
									{
										foreach (IDbObject complexObject in subRoots)
										{
											if (!describedObjects.Contains(complexObject))
												describedObjects.Add(complexObject);
										}
									}
									else
									{
										describedObjects.AddRange(subRoots);
									}
								}
							}
							else
							{
								// Without a root object, each criteria item is described on its
								// own. A string is looked up as a root object by name, and
								// anything else must be an IDbObject.
								foreach (object[] criterias in criteriaList)
								{
									foreach (object o in criterias)
									{
										if (o is string)
											rootObject = GetRootObject(String.Empty, (string)o);
										else
											rootObject = (IDbObject)o;

										rootObject.Describe(true);
										describedObjects.Add(rootObject);
									}
								}
							}
						}
						finally
						{
							// This runs even when describing failed, so the step still counts and
							// progress is reported.
							ProcessObjectProcessed(string.Empty, string.Empty, string.Empty, string.Empty, 
								(int)(++step / (float)stepCount * 100), 0, 0);
						}						
					}
				}

				if (AnalyseDependencies)
				{
					IDictionary objectsByTypes = new Hashtable();

					foreach (DbObject dbObject in describedObjects)
					{
						string objectType = GetSortGroupName(dbObject.ObjectType);

						if (!objectsByTypes.Contains(objectType))
							objectsByTypes[objectType] = new ArrayList();

						((IList)objectsByTypes[objectType]).Add(dbObject);
					}

					// The sorted list replaces describedObjects. It may hold ObjectInfo entries as
					// well as IDbObject items, and the output loop handles both.
					describedObjects = SortByDependencies(objectsByTypes);
				}
				
				addCommentToDdl = Options != null && (bool)Options.GetValue("GenerateComments");

				// The general script comment is emitted before any object DDL.
				PreProcessDdlCollection(ddls, enumerator);

				// Processing objects
				bool includeDrop = Options != null && (bool)Options.GetValue("IncludeDrop");

				for (int i = 0; i < describedObjects.Count; i++)
				{
					if (describedObjects[i] is IDbObject dbObject)
					{
						// The shared builder is reset for each object, so text left from a
						// previous object never leaks into the next one.
						text.Length = 0;
						CreateObjectDdlText(text, dbObject, addCommentToDdl, includeDrop);

						string ddl = text.ToString();
#if SYNTAX_PARSER
						if (sqlFormatter != null)
							ddl = sqlFormatter.FormatText(ddl);
#endif

						ProcessReadyDdl(dbObject, ddl, enumerator, ddls);
					}
					else
					{
						ObjectInfo info = (ObjectInfo)describedObjects[i];
#if SYNTAX_PARSER
						if (sqlFormatter != null)
							info.Ddl = sqlFormatter.FormatText(info.Ddl) + Environment.NewLine + Environment.NewLine;
#else
						info.Ddl += Environment.NewLine + Environment.NewLine;
#endif

						ProcessReadyDdl(info, enumerator, ddls);
					}
				}
			}
			catch (OperationAbortedException)
			{
				ddls = null;
			}

			return ddls;
		}

		#endregion

		#endregion

		/// <summary>
		/// Gets position of progress.
		/// </summary>
		private int ProgressPosition => (int)(((float)totalCreatedTexts / totalDescribedObjects / stepCount + (float)step / stepCount) * 100);

		/// <summary>
		/// Perform some operations just before generating Ddl collection.
		/// </summary>
		/// <param name="ddls">Ddls collection.</param>
		/// <param name="enumerator">Object enumerator.</param>
		protected virtual void PreProcessDdlCollection(IDdlCollection ddls, ObjectEnumerator enumerator)
		{
			if (addCommentToDdl)
			{
				ProcessReadyDdl(
					new ObjectInfo(null, "ScriptCommentGeneral", null, GetComment("ScriptCommentGeneral", null)), enumerator, ddls);
			}
		}

		/// <summary>
		/// Gets the root object depending on the specified name.
		/// </summary>
		/// <param name="groupName">Name of group to get.</param>
		/// <param name="ownerName">Name of schema object owner.</param>
		/// <returns>Root database object.</returns>
		protected virtual IDbObject GetRootObject(string groupName, string ownerName)
		{
			return null;
		}

		protected virtual string GetGroupName(string objectName)
		{
			return objectName;
		}

		/// <summary>
		/// Gets most of database objects and adds them to list.
		/// </summary>
		/// <param name="rootObject">Root database object.</param>
		/// <param name="groupName">Name of group to get.</param>
		/// <param name="criteria">Criteria to use while gathering objects.</param>
		/// <returns>List of database objects.</returns>
		protected virtual IList DescribeRootObjects(IDbObject rootObject, string groupName, object[] criteria)
		{
			return DescribeObjectInformation(rootObject, groupName, criteria, true);
		}

		#region Protected methods

		/// <summary>
		/// Gets a comment depending on given comment type and object.
		/// </summary>
		/// <param name="commentType">Comment type.</param>
		/// <param name="dbObject">Database object.</param>
		/// <returns>Comment text.</returns>
		protected virtual string GetComment(string commentType, IDbObject dbObject)
		{
			switch (commentType)
			{
				case "ScriptCommentDropping":
					return SR.CommentDropping;
				case "ScriptCommentCreateObject":
					string strForDef;
					string strObjectName;
					// Without options, the full name with the schema prefix is used.
					if (Options == null || (bool)Options.GetValue("UseSchemaNamePrefix"))
						strObjectName = dbObject.FullName;
					else
						strObjectName = nameConverter.Validate(dbObject.Name, ValidateOptions.NoQuotes | ValidateOptions.NoPrefix);

					if (dbObject.ObjectType == "Table")
						strForDef = SR.ForTable;
					else if (dbObject.ObjectType == "View")
						strForDef = SR.ForView;
					else if (dbObject.ObjectType == "Procedure")
						strForDef = SR.ForProcedure;
					else if (dbObject.ObjectType == "Function")
						strForDef = SR.ForFunction;
					else if (dbObject.ObjectType == "Trigger")
						strForDef = SR.ForTrigger;
					else if (dbObject.ObjectType == "Package")
						strForDef = SR.ForPackage;
					else if (dbObject.ObjectType == "Sequence")
						strForDef = SR.ForSequence;
					else if (dbObject.ObjectType == "Materialized View")
						strForDef = SR.ForMaterializedView;
					else if (dbObject.ObjectType == "Materialized View Log")
						strForDef = SR.ForMaterializedViewLog;
					else if (dbObject.ObjectType == "Synonym")
						strForDef = SR.ForSynonym;
					else if (dbObject.ObjectType == "Cluster")
						strForDef = SR.ForCluster;
					else if (dbObject.ObjectType == "Database Link")
						strForDef = SR.ForDbLink;
					else if (dbObject.ObjectType == "User")
						strForDef = SR.ForUser;
					else if (dbObject.ObjectType == "Role")
						strForDef = SR.ForRole;
					else if (dbObject.ObjectType == "Profile")
						strForDef = SR.ForProfile;
					else
						return string.Format(SR.CommentDefinition, strObjectName);

					return string.Format(SR.CommentDefinitionPattern, strForDef, strObjectName);
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Checks ddl text for ending statement.
		/// </summary>
		/// <param name="ddlText">Ddl text.</param>
		/// <param name="dbObject">Db object.</param>
		protected void CheckEndDdlText(StringBuilder ddlText, IDbObject dbObject)
		{
			if (dbObject.ObjectType == "Trigger"
				|| dbObject.ObjectType == "Table Type"
				|| dbObject.ObjectType == "Array Type"
				|| dbObject is DbSourceObject
				|| dbObject.ObjectType == "Event")
				ddlText.Append(Environment.NewLine + "/");

			ddlText.Append(Environment.NewLine + Environment.NewLine);
		}

		protected virtual bool IsGroupValid(string group, string prevInvalidGroup)
		{
			return true;
		}

		/// <summary>
		/// Checks whether the group name is valid for describing.
		/// </summary>
		/// <param name="groupName">Specifies group name.</param>
		/// <returns>True if the group is valid for describing.</returns>
		protected virtual bool CanDescribe(string groupName)
		{
			switch (groupName)
			{
				case "Constraint":
					return Options == null || (bool)Options.GetValue("IncludeConstraints");
				case "Index":
					return Options == null || (bool)Options.GetValue("IncludeIndexes");
				case "Trigger":
					return Options != null && (bool)Options.GetValue("IncludeTriggers");
				case "ObjectPrivileges":
					return Options == null || (bool)Options.GetValue("IncludeObjectGrants");
				case "Comment":
					return Options == null || (bool)Options.GetValue("IncludeComments");
				default:
					return true;
			}
		}

		/// <summary>
		/// Add DDL text to the collection
		/// </summary>
		/// <param name="info">Describes DDL object that will be added</param>
		/// <param name="enumerator"></param>
		/// <param name="ddls">Collection to hold</param>
		protected void ProcessReadyDdl(ObjectInfo info, ObjectEnumerator enumerator, IDdlCollection ddls)
		{
			enumerator?.Invoke(info, null);
			ddls?.AddObject(info.Owner, info.ObjectType, info.Name, info.Ddl);

		}

		/// <summary>
		/// In some cases objects gathered with criteria and native objects
		/// does not conform.This method is used to correct this accordance.
		/// </summary>
		/// <param name="list">List of gathered objects.</param>
		/// <param name="criteria">Criteria to use while gathering objects.</param>
		protected virtual void BringToConformity(IList list, object[] criteria)
		{
		}

		protected IList DescribeObjectInformation(IDbObject dbObject, string groupName, object[] criteria, bool describeComplex)
		{
			IDataReader sourceReader = GetReader(dbObject, groupName, criteria);
			ArrayList objectsCollection = new ArrayList();

			if (sourceReader != null)
			{
				try
				{
					if (sourceReader.Read())
					{
						dbObject.CreateSchemaObjects(sourceReader, groupName, objectsCollection);
						BringToConformity(objectsCollection, criteria);
					}
				}
				catch (Exception exc)
				{
					bool retry = false;

					// When the handler does not take the error, it is rethrown. Ignore and
					// IgnoreAll leave the collection partly filled. No retry is offered here,
					// because retry is passed as false.
					if (DescribeDdlErrorOccured(exc, dbObject, ref retry) == false)
						throw;
				}
				finally
				{
					if (sourceReader.IsClosed == false)
						sourceReader.Close();
				}

				// totalRead still holds the count from before this batch, so the maximum is the
				// zero-based index of the last object in the batch.
				progressMaximum = totalRead + objectsCollection.Count - 1;

				if (describeComplex)
					DDEGCreate_Complex(objectsCollection, true);
				else
				{
					totalDescribedObjects += objectsCollection.Count;

					foreach (IDbObject item in objectsCollection)
					{
						ProcessObjectProcessed(item.Owner, item.Name, groupName, string.Empty, ProgressPosition,
							totalRead, progressMaximum);
						bool retry = false;
						do
						{
							try
							{
								item.Describe(true);
								retry = false;
							}
							catch (Exception exc)
							{
								retry = true;
								// Setting retry to true before the call lets the dialog offer a
								// Retry button. The handler then sets retry to false unless Retry
								// was chosen, so the loop repeats only on Retry.
								if (DescribeDdlErrorOccured(exc, item, ref retry) == false)
									throw;
							}
						} while (retry);

						totalCreatedTexts++;
					}
				}

				totalRead += objectsCollection.Count;
			}

			return objectsCollection;
		}

		protected virtual void AfterObjectDescribed(IDbObject dbObject, string groupName)
		{
			if (useIncludeTriggers && groupName == "Trigger" && dbObject is DbTable)
			{
				IList list = ((DbTable)dbObject).Triggers;
				foreach (IDbObject item in list)
				{
					if (!describedObjects.Contains(item))
						describedObjects.Add(item);
				}
			}
		}
		#endregion

		void CreateObjectDdlText(StringBuilder builder, IDbObject dbObject, bool addComments, bool includeDrop)
		{
			if (addComments)
				builder.Append(GetComment("ScriptCommentCreateObject", dbObject));
			if (includeDrop)
			{
				builder.Append(dbObject.GetDropText(Options));
				builder.Append(Environment.NewLine);
			}
			builder.Append(dbObject.GetDdlText(Options));
			CheckEndDdlText(builder, dbObject);
		}

		void AddObjectInfo(string owner, string objectType, IList names)
		{
			if (objectType != null)
			{
				AddObjectInfoToList(owner, objectType, names);
			}
			// if objectType hasn't been specified, we get all types of objects 
			else
			{
				// Any type works here, because only the root object's group list is used.
				IDbObject root = GetRootObject("Table", owner); // It doesn't matter which type we get to get schema object types
				if (root != null)
				{
					string[] groups = root.GetSchemaInfoGroups();
					foreach (string group in groups)
					{
						AddObjectInfoToList(owner, group, (IList)null);
					}
				}
			}
		}

		private void AddObjectInfoToList(string owner, string objectType, IList names)
		{
			// Old data base types names go here
			SortedList list = null;
			string type = GetGroupName(objectType);

			if (objectsInfo.ContainsKey(type))
				list = (SortedList)objectsInfo[type];
			else
			{
				list = new SortedList();
				objectsInfo.Add(type, list);
			}

			// If names == null then we want to get all objects of the given type
			if (names == null)
			{
				// Null marks an owner as "all objects". It replaces any name list added before for
				// this owner.
				list[owner] = null;
			}
			else
			{
				IList objList;
				if (list.ContainsKey(owner))
				{
					objList = (IList)list[owner];
					foreach (object name in names)
					{
						// Names already in the list are not added twice.
						if (!objList.Contains(name))
							objList.Add(name);
					}
				}
				else
				{
					ArrayList newList = new ArrayList();
					newList.AddRange(names);
					list.Add(owner, newList);
				}
			}
		}

		private IList DivideCriteriaList(IList criteriaList)
		{
			ArrayList list = new ArrayList(1);

			// A null list means all objects of the type, so one null criteria entry is returned
			// and exactly one request is made. An empty list returns no chunks, so nothing is
			// requested.
			if (criteriaList == null)
			{
				list.Add(null);
				return list;
			}

			if (criteriaList.Count == 0)
				return list;

			int length = criteriaList.Count;

			int result, rem;
			result = Math.DivRem(length, m_maxCriteriaLength, out rem);

			// An extra chunk is added when the list is shorter than one chunk, or when a full
			// chunk plus the remainder would pass criticalCriteriaLength. Otherwise the remainder
			// is folded into the last chunk, so the last chunk can be longer than
			// m_maxCriteriaLength.
			if ((result == 0 && rem > 0) || (result > 0 && m_maxCriteriaLength + rem > criticalCriteriaLength))
			{
				result++;
			}

			for (int i = 0; i < result; i++)
			{
				// Every chunk but the last holds m_maxCriteriaLength items; the last takes the
				// rest. With 450 items, a maximum of 200 and a critical length of 1000, the result
				// is 200, 200 and 50. With 1050 items, the remainder 50 plus 200 stays under 1000,
				// so five chunks of 200 and one of 50.
				int maxLength = i + 1 < result ? m_maxCriteriaLength : (length - m_maxCriteriaLength * i);
				object[] newCriteria = new object[maxLength];
				for (int j = 0; j < maxLength; j++)
				{
					newCriteria[j] = criteriaList[i * m_maxCriteriaLength + j];
				}
				list.Add(newCriteria);
			}

			return list;
		}

		private IDataReader GetReader(IDbObject dbObject, string groupName, object[] criteria)
		{
			bool retry = false;
			IDataReader reader = null;

			do
			{
				try
				{
					reader = dbObject.GetSchemaInfo(groupName, m_schemaType, criteria);
					retry = false;
				}
				catch (Exception exc)
				{
					retry = true;
					if (DescribeDdlErrorOccured(exc, dbObject, ref retry) == false)
						throw;
				}
			} while (retry);

			return reader;
		}

		private void DDEGCreate_Complex(IList list, bool checkErrors)
		{
			// If generation was canceled, we stop creating.
			if (m_canceled)
				throw new OperationAbortedException();

			BringToConformity(list, null);
			// The root object was counted in totalDescribedObjects by the caller. It is removed
			// here before the dependent objects for every group are added.
			if (totalDescribedObjects > 0)
				totalDescribedObjects--;

			// Only the first element is checked. The criteria loop below casts every element to
			// IDbObject.
			if (list.Count == 0 || list[0] is not IDbObject rootObject)
				return;

			string[] groups = rootObject.GetSchemaInfoGroups();
			if (groups == null || groups.Length == 0)
				return;

			IList criteriaList = DivideCriteriaList(list);

			int oldRead = totalCreatedTexts;
			// This assumes each object in the list yields one entry per group. The finally block
			// uses it to move totalCreatedTexts forward to at least this total, so progress still
			// advances when groups are skipped or the reader ends early.
			int dependentCount = list.Count * groups.Length;
			totalDescribedObjects += dependentCount;
			ArrayList complexCollection = new ArrayList();
			try
			{
				string prevInvalidGroup = null;

				foreach (string group in groups)
				{
					// Check whether the group is forbidden for describing.
					if (!CanDescribe(group))
					{
						prevInvalidGroup = group;
						continue;
					}

					// Structures using in multiple criteria should have
					// equal numbers of fields, so if multiple criteria is in the
					// array, we should check whether the group is valid for
					// describing criteria.
					if (prevInvalidGroup != null && !IsGroupValid(group, prevInvalidGroup))
						continue;

					foreach (object[] criteria in criteriaList)
					{
						if (m_canceled)
							throw new OperationAbortedException();

						IDataReader reader = GetReader(rootObject, group, criteria);

						complexCollection.Clear();

						if (reader != null)
						{
							try
							{
								if (reader.Read())
								{
									// The object can be described
									prevInvalidGroup = null;

									int i = 0;
									foreach (IDbObject dbObject in criteria)
									{
										if (!describedObjects.Contains(dbObject))
										{
											ArrayList addedObjects = new ArrayList();
											try
											{
												// The reader holds rows for all objects in this
												// chunk. Once it runs dry, the objects not yet
												// reached are counted as done, and the loop stops.
												if (((JallaRel.Data.IDbDataReader)reader).EndOfData)
												{
													// We've got all the information
													totalCreatedTexts += criteria.Length - i;
													break;
												}

												if (checkErrors)
												{
													ProcessObjectProcessed(dbObject.Owner, dbObject.Name,
														GetGroupName(dbObject.ObjectType), group,
														ProgressPosition, totalRead, progressMaximum);
												}
												dbObject.CreateSchemaObjects(reader, group, addedObjects);

												AfterObjectDescribed(dbObject, group);
											}
											catch (Exception exc)
											{
												bool retry = false;

												if (DescribeDdlErrorOccured(exc, dbObject, ref retry) == false)
													throw;
											}
											// The list is added even when describing failed and
											// the error was ignored, so the recursion below runs
											// on whatever objects were created.
											complexCollection.Add(addedObjects);
										}

										totalDescribedObjects++;
										totalCreatedTexts++;
										i++;
									}
								}
								else
								{
									// We suppose, there's no information in the database 
									// for the criteria we pass to the storage procedure.
									prevInvalidGroup = group;
									totalCreatedTexts += criteria.Length;

									ProcessObjectProcessed(String.Empty, String.Empty, string.Empty, string.Empty,
										ProgressPosition, 0, 0);
								}
							}
							finally
							{
								if (reader.IsClosed == false)
									reader.Close();
							}
						}
						else
						{
							// The storage procedure returned no result
							prevInvalidGroup = group;
						}

						// Recursive call to create subobjects
						foreach (IList subList in complexCollection)
						{
							// checkErrors is false for sub-objects, so only top-level objects
							// raise per-object progress events.
							DDEGCreate_Complex(subList, false);
						}
					}
				}
			}
			finally
			{
				// This runs on abort and on exceptions as well, so the progress counters stay in
				// step with the work that was counted.
				if (totalCreatedTexts < oldRead + dependentCount)
					totalCreatedTexts = oldRead + dependentCount;
			}
		}

		bool DescribeDdlErrorOccured(Exception exception, IDbObject dbObject, ref bool retry)
		{
			if (exception is JallaRel.Common.DbException || exception is DbToolsException)
			{
				// Only database and tool errors that are not fatal are offered to the user. Any
				// other error returns false, and the caller rethrows it.
				if (connectionSupport.IsFatalError(exception) == false)
				{
					// After IgnoreAll, the preset result is Ignore, and the default handler then
					// returns without showing a dialog.
					DdlErrorDialogResult result = ignoreAllErrors ? DdlErrorDialogResult.Ignore : DdlErrorDialogResult.Abort;

					if (DdlErrorHandler(dbObject.FullName, exception, ref result, retry))
					{
						retry = false;

						switch (result)
						{
							case DdlErrorDialogResult.Ignore:
								return true;
							case DdlErrorDialogResult.Retry:
								retry = true;
								return true;
							case DdlErrorDialogResult.IgnoreAll:
								ignoreAllErrors = true;
								return true;
							default:
								// Abort, or any unknown answer, unwinds the whole generation.
								// GenerateDDL catches this and returns null.
								throw new OperationAbortedException();
						}
					}
				}
			}

			return false;
		}

		private void ProcessObjectProcessed(string owner, string name, string type, string operation, int position,
			int min, int max)
		{
			// The event is raised only when something has changed, so repeated identical updates
			// are dropped. The state is stored even when the event is suppressed after cancel.
			if (progressOwner != owner || progressName != name || progressType != type ||
				progressOperation != operation || progressPosition != position)
			{
				// Call the event only if generation isn't canceled.
				if (m_canceled == false && objectProcessed != null)
					objectProcessed(owner, name, type, operation, position, min, max);
				progressOwner = owner;
				progressName = name;
				progressType = type;
				progressOperation = operation;
				progressPosition = position;
			}
		}

		private void ProcessReadyDdl(IDbObject dbObject, string ddl, ObjectEnumerator enumerator, IDdlCollection ddls)
		{
			enumerator?.Invoke(new ObjectInfo(dbObject.Owner, dbObject.ObjectType, dbObject.Name, ddl), dbObject);
			if (ddls != null && dbObject != null)
				ddls.AddObject(dbObject.Owner, dbObject.ObjectType, dbObject.Name, ddl);
		}

		/// <summary>
		/// Call the Error event passing information about exception.
		/// </summary>
		/// <param name="exception">Description of exception.</param>
		/// <param name="result">The result of generation</param>
		/// <returns>DialogResult value telling which action should be taken
		/// after some error occured</returns>
		bool DdlErrorHandler(string objectName, Exception exception, ref DdlErrorDialogResult result, bool retry)
		{
			// Information about error
			DdlErrorEventArgs args = new DdlErrorEventArgs(objectName, exception);

			if (m_useDefaultErrorHandler)
			{
				// IgnoreAll was chosen earlier, so the dialog is not shown again.
				if (result == DdlErrorDialogResult.Ignore)
					return true;

				result = ShowErrorDialog(args, retry);
				return true;
			}
			
			// User-defined handler
			if (errDlg != null)
			{
				// A custom handler sees the proposed result and may change it. It must set
				// Handled, or the error is treated as unhandled and rethrown.
				args.DialogResult = result;

				errDlg(this, args);

				if (args.Handled)
				{
					result = args.DialogResult;
					return true;
				}
			}

			// Occurs only when the default handler is set to false
			// and we didn't new handle with the error we get.
			result = DdlErrorDialogResult.Abort;
			return false;
		}

		private DdlErrorDialogResult ShowErrorDialog(DdlErrorEventArgs e, bool retry)
		{
			// Default handler
			IMessageService messageService = ServiceManager.Messages;
			string text = string.Format(SR.ErrorGeneratingDDL,
				e.ObjectName == string.Empty ? string.Empty : string.Format(SR.ErrorGeneratingDDLDescribe, e.ObjectName), e.Exception.Message);

			string caption = ServiceManager.Messages.DefaultCaption;
			int n = !retry ? messageService.ShowCustomMessage(null, text, caption, new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, SR.IgnoreAllErrors }, 0, 1, MessageBoxIcon.Warning)
				: messageService.ShowCustomMessage(null, text, caption, new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, SR.RetryButton, SR.IgnoreAllErrors }, 0, 1, MessageBoxIcon.Warning);
			// Button indexes move when the Retry button is present. Without it, index 2 is
			// IgnoreAll; with it, index 2 is Retry and index 3 is IgnoreAll. Index 1, No, aborts.
			switch (n)
			{
				case 0:
					return DdlErrorDialogResult.Ignore;
				case 2:
					return retry ? DdlErrorDialogResult.Retry : DdlErrorDialogResult.IgnoreAll;
				case 3:
					return retry ? DdlErrorDialogResult.IgnoreAll : DdlErrorDialogResult.Abort;
				default:
					return DdlErrorDialogResult.Abort;
			}
		}
	}
}
