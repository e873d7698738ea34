/*
 * Collects requests for database objects, grouped by object group and owner, then turns them into
 * a DDL script. GenerateDDL reads each request from the schema in blocks, recursively describes
 * each object's detail groups, can reorder the results by dependencies, and emits one text chunk
 * per object to a callback or into a new script collection. Progress counters and the list of
 * objects to script are shared fields reset at the start of each run. ConnectionSupport must be
 * set before names are validated. Schema errors go through ProcessSchemaError, which can retry,
 * ignore, skip all further errors or abort the run.
 */
using System;
using System.Text;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

/// <summary>
/// Contains base functionality for generator classes which create script.
/// </summary>
internal abstract class DdlScriptGenerator : IDdlBuilder
{
	private IDataConnectionSupport connectionSupport;
	private bool analyseDependencies;
	private bool aborted;
	private bool showMessages = true;
	/// <summary>
	/// Created from the connection's factory each time ConnectionSupport is set; GetComment uses it
	/// when schema-name prefixes are turned off.
	/// </summary>
	private JallaRel.DbTools.Utils.SchemaObjectNameConverter nameConverter;
	/// <summary>
	/// Set once the user chooses to skip further schema errors, so later errors are ignored without
	/// asking; reset at the start of each GenerateDDL run.
	/// </summary>
	private bool skipSchemaErrors;
	/// <summary>
	/// Coarse progress units counted up front by GenerateDDL: one per owner plus one per block of
	/// requested items.
	/// </summary>
	private int totalSteps;
	private int completedSteps;
	/// <summary>
	/// Progress inside the current owner's work; Percentage adds their ratio as a fraction of a
	/// single coarse step.
	/// </summary>
	private int detailsToDescribe;
	private int detailsDescribed;
	/// <summary>
	/// Number of names or objects sent in one schema query; SplitIntoBlocks can fold the remainder
	/// into the last block up to maxBatchSize.
	/// </summary>
	private int blockSize = 200;
	private IOptionGroup options;
	/// <summary>
	/// Values of the last ObjectProcessed notification, kept so that identical notifications are
	/// not raised twice in a row.
	/// </summary>
	private string lastOwner = string.Empty;
	private string lastObjectType = string.Empty;
	private string lastObjectName = string.Empty;
	private string lastOperation = string.Empty;
	private int lastPercentage = -1;
	private bool generateComments = true;
	private JallaRel.DbTools.SchemaType schemaType = JallaRel.DbTools.SchemaType.All;
	/// <summary>
	/// Running count of described objects and the last index of the current batch, reported as
	/// objNum and objCount in progress events.
	/// </summary>
	private int describedCount;
	private int currentUpperLimit;

	protected bool includeTriggers;
	protected int maxBatchSize = 1000;

	/// <summary>
	/// Outer keys are group names from GetGroupName; each value is a SortedList from owner to a
	/// list of names or objects, or to null, meaning all objects of that group for that owner.
	/// </summary>
	protected System.Collections.SortedList pendingObjectInfo = new System.Collections.SortedList();
	/// <summary>
	/// Described objects, plus any ScriptChunk entries, in the order their DDL is emitted.
	/// </summary>
	protected ArrayList objectsToScript;
	protected System.Text.StringBuilder ddlBuffer = new System.Text.StringBuilder();
	protected TextTransformer textTransformer;

	public event ObjectPositionHandler ObjectProcessed;

	public event ResultEventHandler Error;

	public DdlScriptGenerator()
	{
	}

	protected abstract ArrayList SortByDependencies(IDictionary objectsByTypes);

	protected abstract string GetSortGroupName(string type);

	public bool ShowMessages
	{
		get { return showMessages; }
		set { showMessages = value; }
	}

	/// <summary>
	/// Example: totalSteps 4, completedSteps 1, detailsDescribed 5, detailsToDescribe 10 gives (0.5
	/// / 4 + 1 / 4) * 100 = 37.
	/// </summary>
	private int Percentage
	{
		get
		{
			return (int)(((float)this.detailsDescribed / (float)this.detailsToDescribe / this.totalSteps + (float)completedSteps / (float)this.totalSteps) * 100f);
		}
	}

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

			// Runs even when the same connection is assigned again, and needs a non-null value
			// because its Factory is read.
			nameConverter = (JallaRel.DbTools.Utils.SchemaObjectNameConverter)ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
		}
	}

	public JallaRel.DbTools.SchemaType SchemaType
	{
		get
		{
			return schemaType;
		}
		set
		{
			// System is stored as All, so the getter never returns System.
			schemaType = (value == JallaRel.DbTools.SchemaType.System)
				? JallaRel.DbTools.SchemaType.All
				: value;
		}
	}

	public IDbConnection Connection
	{
		// Callers must work through ConnectionSupport; both accessors throw.
		get { throw new NotSupportedException(); }
		set { throw new NotSupportedException(); }
	}

	public bool AnalyseDependencies
	{
		get { return this.analyseDependencies; }
		set
		{
			if (this.analyseDependencies != value)
			{
				this.analyseDependencies = value;
			}
		}
	}

	public IOptionGroup Options
	{
		get { return options; }
		set { options = value; }
	}

	public void AddObjectInfo(string owner, string objectType, IDbObject[] dbObjects)
	{
		AddDescribingObjectOnFilter(owner, objectType, dbObjects);
	}

	public void AddObjectInfo(string owner, string objectType, string[] names)
	{
		AddDescribingObjectOnFilter(owner, objectType, names);
	}

	public void ClearObjectInfo()
	{
		pendingObjectInfo.Clear();
	}

	public void Abort()
	{
		aborted = true;
	}

	public IDdlScript GenerateDDL()
	{
		return GenerateDDL(null);
	}

	/// <summary>
	/// With an enumerator, chunks go only to it and the method returns null; otherwise they are
	/// gathered into a new DefaultDdlCollection that is returned. An abort also returns null.
	/// </summary>
	public virtual IDdlScript GenerateDDL(ObjectInfoHandler enumerator)
	{
		this.includeTriggers = Options != null && (bool)Options.GetValue("IncludeTriggers");

		totalSteps = 0;
		completedSteps = 0;

		// Example for one owner with 450 items: 1 for the owner plus 450 / 200 = 2 blocks; a null
		// list or fewer than 200 items adds 1, and an empty list adds 0.
		foreach (SortedList k in pendingObjectInfo.Values)
		{
			this.totalSteps += k.Count;

			foreach (IList obj in k.Values)
			{
				if (obj != null)
				{
					int div = Math.DivRem(obj.Count, blockSize, out int mod);

					if (div == 0 && mod > 0)
						div++;

					totalSteps += div;
				}
				else
					this.totalSteps++;
			}
		}

		IList objects;
		IList details;

		IDdlScript ddls = enumerator == null ? new DefaultDdlCollection() : null;
		bool includeDrop;

		// The list is reused between runs, so results of an earlier run are dropped here.
		if (objectsToScript == null)
			objectsToScript = new ArrayList();
		else
			objectsToScript.Clear();

		skipSchemaErrors = false;
		aborted = false;

		try
		{
			#region Step 2
			#region Step 2.1

			// The outer key is the group name and the inner key is the owner, matching the
			// parameter order of GetRootObject.
			foreach (DictionaryEntry ownerTable in pendingObjectInfo)
			{
				string ownerName = (string)ownerTable.Key;
				SortedList objectTypeTable = (SortedList)ownerTable.Value;

				foreach (string objectType in objectTypeTable.Keys)
				{
					try
					{
						// A null list becomes one null criteria block, which asks the root object
						// for every object of the group.
						objects = SplitIntoBlocks(objectTypeTable[objectType] as IList);
						// Detail progress restarts for each owner, so Percentage measures only
						// this owner's share.
						this.detailsToDescribe = 0; this.detailsDescribed = 0;
						this.describedCount = 0;
						IDbObject rootObject = GetRootObject(ownerName, objectType);

						if (rootObject != null)
						{
							foreach (object[] criteria in objects)
							{
								details = DescribeRootObjects(rootObject, ownerName, criteria);

								completedSteps++;
								// When a trigger group is pending, AfterObjectDescribed may
								// already have added objects, so duplicates are skipped here.
								if (includeTriggers && this.pendingObjectInfo.Contains("Trigger"))
								{
									foreach (IDbObject dbObject in details)
									{
										if (!this.objectsToScript.Contains(dbObject))
										{
											this.objectsToScript.Add(dbObject);
										}
									}
								}
								else
								{
									this.objectsToScript.AddRange(details);
								}
							}
						}
						else
						{
							// Without a root object each item is described on its own; a string is
							// resolved as an owner name with an empty group.
							foreach (object[] criteria in objects)
							{
								foreach (object criterium in criteria)
								{
									IDbObject item = criterium is string
										? GetRootObject(string.Empty, (string)criterium)
										: (IDbObject)criterium;

									item.Describe(true);

									this.objectsToScript.Add(item);
								}
							}
						}
					}
					finally
					{
						// Runs even if describing fails, adding this owner's step and reporting
						// progress before the exception spreads.
						int progress = (int)(((float)++completedSteps / (float)totalSteps) * 100f);
						OnObjectProcessed(string.Empty, string.Empty, string.Empty, string.Empty,
							progress, 0, 0);
					}
				}
			}

			#endregion	// Step 2.1

			// Objects are bucketed by GetSortGroupName and the subclass returns the new order,
			// which replaces objectsToScript.
			if (AnalyseDependencies)
			{
				Hashtable objectGroupsX = new Hashtable();
				string groupName;

				// reorginize objects to object wordings matching dependencies
				foreach (JallaRel.DbTools.DbObjects.DbObject obj in objectsToScript)
				{
					groupName = GetSortGroupName(obj.ObjectType);

					if (!objectGroupsX.Contains(groupName))
						objectGroupsX[groupName] = new ArrayList();

					((IList)objectGroupsX[groupName]).Add(obj);
				}

				objectsToScript = SortByDependencies(objectGroupsX);

			}

			generateComments = Options != null && (bool)Options.GetValue("GenerateComments");

			// Header chunks are raised before any object DDL.
			PreProcessDdlCollection(ddls, enumerator);

			#endregion	// Step 2

			#region Step 3
			includeDrop = Options != null && (bool)Options.GetValue("IncludeDrop");

			// Only when something was requested but nothing was found is a single explanatory
			// chunk emitted.
			if (this.objectsToScript.Count == 0 && pendingObjectInfo.Count > 0)
			{
				ScriptChunk ddl = new ScriptChunk(
					string.Empty, string.Empty, string.Empty,
					StringsRes.NoObjectsToGenerateDdl +
					Environment.NewLine +
					Environment.NewLine);

				RaiseDdlItem(ddl, enumerator, ddls);
			}
			else
			{
				for (int i = 0; i < objectsToScript.Count; i++)
				{
					#region Step 3.1
					IDbObject item = objectsToScript[i] as IDbObject;
					if (item != null)
					{
						// The shared buffer is cleared so that each object's text stands alone.
						this.ddlBuffer.Length = 0;
						GenerateCreateItemDdl(this.ddlBuffer, item, generateComments, includeDrop);
						string lineContents = this.ddlBuffer.ToString();

						if (textTransformer != null)
						{
							lineContents = textTransformer.TransformText(lineContents);
						}
						RaiseObjectDdl(item, lineContents, enumerator, ddls);
					}
					#endregion	// Step 3.1
					#region Step 3.2
					else
					{
						// comment!
						ScriptChunk ddl = (ScriptChunk)this.objectsToScript[i];

						// The two trailing newlines are added only when a transformer reformats
						// the chunk.
						if (textTransformer != null)
						{
							ddl.d = textTransformer.TransformText(ddl.d) + Environment.NewLine + Environment.NewLine;
						}

						RaiseDdlItem(ddl, enumerator, ddls);
					}
					#endregion	// Step 3.2
				}
			}
			#endregion	// Step 3
		}
		catch (JallaRel.DbTools.OperationAbortedException)
		{
			// Partial output is discarded: an aborted run always returns null.
			ddls = null;
		}
		return ddls;
	}

	/// <summary>
	/// Raises a general comment chunk when GenerateComments is on; subclasses can add more.
	/// </summary>
	protected virtual void PreProcessDdlCollection(IDdlScript ddls, ObjectInfoHandler enumerator)
	{
		if (generateComments)
		{
			ScriptChunk ddl = new ScriptChunk(null, "ScriptCommentGeneral",
				null, GetComment("ScriptCommentGeneral", null));
			RaiseDdlItem(ddl, enumerator, ddls);
		}
	}

	/// <summary>
	/// Get the base object.
	/// </summary>
	/// <param name="groupName">Name of the segention.</param>
	/// <param name="ownerName">Name of the owner.</param>
	/// <returns>Root object.</returns>
	protected virtual IDbObject GetRootObject(
		string groupName, string ownerName)
	{
		// A null result makes GenerateDDL describe items one by one and makes
		// AddDescribingObjectOnFilter add nothing when no object type is given.
		return null;
	}

	/// <summary>
	/// Gets the name of the group by sorting group name.
	/// </summary>
	/// <param name="objectName">The name of sorting object.</param>
	/// <returns>The name of the group.</returns>
	protected virtual string GetGroupName(string objectName)
	{
		return objectName;
	}

	/// <summary>
	/// Describes the objects of the group.
	/// </summary>
	/// <param name="rootObject">The root object used to read schema information.</param>
	/// <param name="groupName">The describing object type,i.e  Db Table.</param>
	/// <param name="criteria">The names of the objects or the objects themselves.</param>
	/// <returns></returns>
	protected virtual System.Collections.IList DescribeRootObjects(IDbObject rootObject, string groupName,
		object[] criteria)
	{
		// Passes true, so detail groups are read in blocks through DescribeDetails instead of one
		// Describe call per object.
		return DescribeObjects(rootObject, groupName, criteria, true);
	}

	protected virtual string GetComment(string commentType, IDbObject dbObject)
	{
		switch (commentType)
		{
			case "ScriptCommentDropping":
				return ResourceStrings2.aez();
			case "ScriptCommentCreateObject":
				string dbObjectName = string.Empty;
				string dbObjectNameString;
				// The full name is used when there are no options or UseSchemaNamePrefix is set;
				// otherwise the bare name with quotes removed.
				if (Options == null ||
					(bool)Options.GetValue("UseSchemaNamePrefix") == true)
				{
					dbObjectNameString = dbObject.FullName;
				}
				else
				{
					dbObjectNameString = nameConverter.Validate(dbObject.Name, JallaRel.DbTools.Utils.ValidateOptions.RemoveQuotes);
				}

				// Known types choose a label for the two-argument format below; any other type
				// returns a format that takes only the name.
				if (dbObject.ObjectType == "Table")
					dbObjectName = ResourceStrings2.rg();
				else if (dbObject.ObjectType == "View")
					dbObjectName = ResourceStrings2.rc();
				else if (dbObject.ObjectType == "Procedure")
					dbObjectName = ResourceStrings2.rl();
				else if (dbObject.ObjectType == "Function")
					dbObjectName = ResourceStrings2.rp();
				else if (dbObject.ObjectType == "Trigger")
					dbObjectName = ResourceStrings2.rf();
				else if (dbObject.ObjectType == "Package")
					dbObjectName = ResourceStrings2.rm();
				else if (dbObject.ObjectType == "Sequence")
					dbObjectName = ResourceStrings2.ri();
				else if (dbObject.ObjectType == "Materialized View")
					dbObjectName = ResourceStrings2.ro();
				else if (dbObject.ObjectType == "Materialized View Log")
					dbObjectName = ResourceStrings2.rn();
				else if (dbObject.ObjectType == "Synonym")
					dbObjectName = ResourceStrings2.rh();
				else if (dbObject.ObjectType == "Cluster")
					dbObjectName = ResourceStrings2.rr();
				else if (dbObject.ObjectType == "Database Link")
					dbObjectName = ResourceStrings2.rq();
				else if (dbObject.ObjectType == "User")
					dbObjectName = ResourceStrings2.rd();
				else if (dbObject.ObjectType == "Role")
					dbObjectName = ResourceStrings2.rj();
				else if (dbObject.ObjectType == "Profile")
					dbObjectName = ResourceStrings2.rk();
				else return string.Format(ResourceStrings2.ae1(), dbObjectNameString);
				return string.Format(ResourceStrings2.ae0(),
					dbObjectName, dbObjectNameString);
		};
		// Comment types not handled here, including ScriptCommentGeneral, yield an empty string
		// unless a subclass overrides this method.
		return string.Empty;
	}

	protected void AppendObjectSeparator(System.Text.StringBuilder builder, IDbObject dbObject)
	{
		string objectType = dbObject.ObjectType;
		// These object kinds get an extra line holding a slash before the blank line that follows
		// every object.
		if (objectType == "Trigger" || dbObject.ObjectType == "Table Type" || dbObject.ObjectType == "Array Type" ||
			dbObject is DbSourceObject || objectType == "Event")
		{
			builder.Append(Environment.NewLine + "/");
		}

		builder.Append(Environment.NewLine + Environment.NewLine);
	}

	protected virtual bool IsGroupValid(string group, string prevInvalidGroup)
	{
		return true;
	}

	/// <summary>
	/// Groups without an option are always described; without options, triggers are off and the
	/// other listed groups are on.
	/// </summary>
	protected virtual bool CanDescribe(string groupName)
	{
		switch (groupName)
		{
			case "Constraint":
				if (Options != null)
					return (bool)Options.GetValue("IncludeConstraints");
				// A constraint group with no options falls through to the final return true.
				break;
			case "Index":
				if (Options != null)
					return (bool)Options.GetValue("IncludeIndexes");
				else
					return true;
			case "Trigger":
				if (Options != null)
					return (bool)Options.GetValue("IncludeTriggers");
				else
					return false;
			case "ObjectPrivileges":
				if (Options != null)
					return (bool)Options.GetValue("IncludeObjectGrants");
				else
					return true;
			case "Comment":
				if (Options != null)
					return (bool)Options.GetValue("IncludeComments");
				else
					return true;
		}

		return true;
	}

	/// <summary>
	/// The handler gets the chunk with no object; a null script is skipped, as in callback mode.
	/// </summary>
	protected void RaiseDdlItem(ScriptChunk chunk, ObjectInfoHandler handler, IDdlScript script)
	{
		if (handler != null)
		{
			handler(chunk, null);
		}

		if (script != null)
		{
			script.AddObject(chunk.a, chunk.b, chunk.c, chunk.d);
		}
	}

	protected virtual void BringToConformity(IList list, object[] criteria)
	{
	}

	/// <summary>
	/// Reads one block of objects of a group through the root object, then describes them either in
	/// detail blocks or one by one with retries.
	/// </summary>
	protected IList DescribeObjects(IDbObject rootObject, string groupName, object[] criteria,
		bool describeDetails)
	{
		IDataReader reader = GetSchemaInfoReader(rootObject, groupName, criteria);
		ArrayList objects = new ArrayList();

		if (reader != null)
		{
			try
			{
				// Objects are built only when at least one row exists; the reader is passed on
				// already positioned on its first row.
				if (reader.Read())
				{
					rootObject.CreateSchemaObjects(reader, groupName, objects);
					BringToConformity(objects, criteria);
				}
			}
			catch (Exception ex)
			{
				// Read errors are never retried; ProcessSchemaError decides whether to ignore the
				// error or let it propagate.
				bool canRetry = false;
				if (!ProcessSchemaError(ex, rootObject, ref canRetry))
					throw;
			}
			finally
			{
				if (!reader.IsClosed)
					reader.Close();
			}

			// Example: describedCount 200 and 50 new objects gives 249, the last index reported
			// for this batch.
			currentUpperLimit = describedCount + objects.Count - 1;

			if (describeDetails)
			{
				DescribeDetails(objects, true);
			}
			else
			{
				detailsToDescribe += objects.Count;

				foreach (IDbObject dbObject in objects)
				{
					OnObjectProcessed(dbObject.Owner, dbObject.Name, groupName,
						string.Empty, Percentage, describedCount, currentUpperLimit);

					bool retry;
					// retry starts as true before ProcessSchemaError so the error dialog can offer
					// a retry button; a retry choice runs Describe again.
					do
					{
						retry = false;
						try
						{
							dbObject.Describe(true);
						}
						catch (Exception ex)
						{
							retry = true;

							if (!ProcessSchemaError(ex, dbObject, ref retry))
								throw;
						}
					}
					while (retry);

					detailsDescribed++;
				}
			}

			// Advanced after the block so the next block's indexes continue from here.
			describedCount += objects.Count;
		}

		return objects;
	}

	protected virtual void AfterObjectDescribed(IDbObject dbObject, string groupName)
	{
		// Adds a table's triggers only once, since several groups or blocks can reach the same
		// table.
		if (includeTriggers && groupName == "Trigger" && dbObject is DbTable)
		{
			IList triggers = ((DbTable)dbObject).Triggers;
			foreach (IDbObject trigger in triggers)
			{
				if (!objectsToScript.Contains(trigger))
				{
					objectsToScript.Add(trigger);
				}
			}
		}
	}

	/// <summary>
	/// Output order is optional comment, optional drop text with a newline, the create DDL, then
	/// the separator.
	/// </summary>
	private void GenerateCreateItemDdl(StringBuilder definition, IDbObject item, bool generateCommentText, bool generateDropText)
	{
		if (generateCommentText)
		{
			definition.Append(GetComment("ScriptCommentCreateObject", item));
		}
		if (generateDropText)
		{
			definition.Append(item.GetDropText(Options));
			definition.Append(Environment.NewLine);
		}

		definition.Append(item.GetDdlText(Options));

		AppendObjectSeparator(definition, item);
	}

	private void AddDescribingObjectOnFilter(string owner, string objectType, IList items)
	{
		// A null object type means every schema group the owner's table root reports, each
		// requested with a null list (all objects).
		if (objectType != null)
		{
			AddObjectGroup(owner, objectType, items);
			return;
		}

		IDbObject rootObject = GetRootObject("Table", owner);
		if (rootObject != null)
		{
			string[] groups = rootObject.GetSchemaInfoGroups();
			foreach (string group in groups)
			{
				AddObjectGroup(owner, group, null);
			}
		}
	}

	private void AddObjectGroup(string owner, string objectType, IList items)
	{
		SortedList owners = null;
		// Requests are stored under the mapped group name, so different types that map to one
		// group share an entry.
		string groupName = GetGroupName(objectType);

		if (pendingObjectInfo.ContainsKey(groupName))
		{
			owners = (SortedList)pendingObjectInfo[groupName];
		}
		else
		{
			owners = new SortedList();
			pendingObjectInfo.Add(groupName, owners);
		}

		// A null list replaces any list already stored for the owner, widening the request to all
		// objects.
		if (items == null)
		{
			owners[owner] = null;
			return;
		}

		if (owners.ContainsKey(owner))
		{
			IList existing = (IList)owners[owner];
			// A null list already covers all objects of the owner.
			if (existing == null)
				return;
			// Merging keeps the first occurrence of each item.
			foreach (object item in items)
			{
				if (!existing.Contains(item))
					existing.Add(item);
			}
		}
		else
		{
			ArrayList list = new ArrayList();
			list.AddRange(items);
			owners.Add(owner, list);
		}
	}

	/// <summary>
	/// Example with blockSize 200: 450 items give blocks of 200 and 250; only if blockSize plus the
	/// remainder exceeded maxBatchSize would a third block of 50 be made.
	/// </summary>
	private IList SplitIntoBlocks(IList items)
	{
		ArrayList blocks = new ArrayList(1);

		if (items == null)
		{
			blocks.Add(null);
			return blocks;
		}

		if (items.Count == 0)
			return blocks;

		int count = items.Count;
		int rest;
		int blockCount = Math.DivRem(count, blockSize, out rest);

		// The remainder is merged into the last block unless that block would grow past
		// maxBatchSize.
		if (blockCount == 0 && rest > 0 || blockCount > 0 && blockSize + rest > maxBatchSize)
			blockCount++;

		for (int block = 0; block < blockCount; block++)
		{
			// The last block takes everything left, including a merged remainder.
			int size = block + 1 < blockCount ? blockSize : count - blockSize * block;
			object[] chunk = new object[size];

			for (int index = 0; index < size; index++)
				chunk[index] = items[block * blockSize + index];

			blocks.Add(chunk);
		}

		return blocks;
	}

	/// <summary>
	/// Repeats the query while ProcessSchemaError asks for a retry; if the error is ignored, the
	/// returned reader is null.
	/// </summary>
	private IDataReader GetSchemaInfoReader(IDbObject rootObject, string groupName, object[] criteria)
	{
		bool retry;
		IDataReader reader = null;

		do
		{
			retry = false;
			try
			{
				reader = rootObject.GetSchemaInfo(groupName, schemaType, criteria);
			}
			catch (Exception ex)
			{
				retry = true;

				if (!ProcessSchemaError(ex, rootObject, ref retry))
					throw;
			}
		}
		while (retry);

		return reader;
	}

	private void DescribeDetails(IList objects, bool reportProgress)
	{
		// Checked on every level of recursion and before each block, so Abort stops the run at the
		// next query.
		if (aborted)
			throw new JallaRel.DbTools.OperationAbortedException();

		BringToConformity(objects, null);

		// Takes back one unit of the expected work that the parent level adds for each object in
		// its block before recursing.
		if (detailsToDescribe > 0)
			detailsToDescribe--;

		if (objects.Count == 0 || !(objects[0] is IDbObject))
			return;

		IDbObject firstObject = (IDbObject)objects[0];
		// Detail groups come from the first object, and that object issues the queries for the
		// whole list.
		string[] groups = firstObject.GetSchemaInfoGroups();

		if (groups == null || groups.Length == 0)
			return;

		IList blocks = SplitIntoBlocks(objects);
		int startDescribed = detailsDescribed;
		// Example: 50 tables with 4 detail groups add 200 units of expected work.
		int detailCount = objects.Count * groups.Length;
		detailsToDescribe += detailCount;
		ArrayList children = new ArrayList();

		try
		{
			// Remembers the last group that was disabled or returned nothing; IsGroupValid decides
			// whether later groups still run.
			string invalidGroup = null;

			foreach (string group in groups)
			{
				if (!CanDescribe(group))
				{
					invalidGroup = group;
				}
				else if (invalidGroup == null || IsGroupValid(group, invalidGroup))
				{
					foreach (object[] block in blocks)
					{
						if (aborted)
							throw new JallaRel.DbTools.OperationAbortedException();

						IDataReader reader = GetSchemaInfoReader(firstObject, group, block);
						children.Clear();

						if (reader != null)
						{
							try
							{
								if (reader.Read())
								{
									// A group that returns rows clears the invalid mark.
									invalidGroup = null;
									int index = 0;

									foreach (IDbObject dbObject in block)
									{
										// Objects already queued for scripting are not described
										// again and get no child list.
										if (!objectsToScript.Contains(dbObject))
										{
											ArrayList details = new ArrayList();
											try
											{
												// Once the reader is used up, the remaining objects
												// of the block are counted as done.
												if (((DbDataReaderBase)reader).EndOfData)
												{
													detailsDescribed += block.Length - index;
													break;
												}

												// Only the top level reports per-object progress;
												// recursive calls pass false.
												if (reportProgress)
												{
													OnObjectProcessed(dbObject.Owner, dbObject.Name,
														GetGroupName(dbObject.ObjectType), group, Percentage,
														describedCount, currentUpperLimit);
												}

												dbObject.CreateSchemaObjects(reader, group, details);
												AfterObjectDescribed(dbObject, group);
											}
											catch (Exception ex)
											{
												bool canRetry = false;
												if (!ProcessSchemaError(ex, dbObject, ref canRetry))
													throw;
											}

											// The child list is kept even when an error was
											// ignored, so any partially read details are still
											// described.
											children.Add(details);
										}

										// Each object raises the expected work by one; the child
										// call's decrement takes it back.
										detailsToDescribe++;
										detailsDescribed++;
										index++;
									}
								}
								else
								{
									// A group with no rows is marked invalid and its whole block
									// counted as done.
									invalidGroup = group;
									detailsDescribed += block.Length;
									OnObjectProcessed(string.Empty, string.Empty, string.Empty, string.Empty,
										Percentage, 0, 0);
								}
							}
							finally
							{
								if (!reader.IsClosed)
									reader.Close();
							}
						}
						else
						{
							invalidGroup = group;
						}

						// Children are described after the reader is closed, one recursion per
						// object.
						foreach (IList childList in children)
						{
							DescribeDetails(childList, false);
						}
					}
				}
			}
		}
		finally
		{
			// Even after skipped groups or an exception, progress jumps to the full share this
			// call announced.
			if (detailsDescribed < startDescribed + detailCount)
				detailsDescribed = startDescribed + detailCount;
		}
	}

	/// <summary>
	/// Returns true when the error is handled; retry then tells the caller whether to repeat. Only
	/// non-fatal DbException or DbToolsException errors reach the user; all others make the caller
	/// rethrow.
	/// </summary>
	private bool ProcessSchemaError(Exception ex, IDbObject dbObject, ref bool retry)
	{
		if (ex is System.Data.Common.DbException || ex is DbToolsException)
		{
			if (!ConnectionSupport.IsFatalError(ex))
			{
				// Idle means skipping was chosen earlier, so ShowSchemaError returns without
				// showing a dialog.
				ExecutionState action = skipSchemaErrors ? ExecutionState.Idle : ExecutionState.Running;

				if (ShowSchemaError(dbObject.FullName, ex, ref action, retry))
				{
					retry = false;

					// Stopped ignores the error, Paused retries, Idle ignores this and all later
					// errors, and any other action aborts the run.
					switch (action)
					{
						case ExecutionState.Stopped:
							return true;
						case ExecutionState.Paused:
							retry = true;
							return true;
						case ExecutionState.Idle:
							skipSchemaErrors = true;
							return true;
						default:
							throw new JallaRel.DbTools.OperationAbortedException();
					}
				}
				return false;
			}
		}
		return false;
	}

	private void OnObjectProcessed(string owner, string objectType,
		string objectName, string operation, int percentage, int objNum, int objCount)
	{
		// The object numbers are not compared, so a change in them alone raises no event.
		if (lastOwner != owner || lastObjectType != objectType || lastObjectName != objectName ||
			lastOperation != operation || lastPercentage != percentage)
		{
			// The cached values still update after an abort, only the event is suppressed.
			if (!aborted && ObjectProcessed != null)
			{
				ObjectProcessed(owner, objectType, objectName, operation, percentage, objNum, objCount);
			}

			lastOwner = owner;
			lastObjectType = objectType;
			lastObjectName = objectName;
			lastOperation = operation;
			lastPercentage = percentage;
		}
	}

	private void RaiseObjectDdl(IDbObject dbObject, string ddl, ObjectInfoHandler handler, IDdlScript script)
	{
		if (handler != null)
		{
			// The handler also gets the object itself, unlike RaiseDdlItem.
			handler(new ScriptChunk(dbObject.Owner, dbObject.ObjectType, dbObject.Name, ddl), dbObject);
		}

		if (script != null && dbObject != null)
		{
			script.AddObject(dbObject.Owner, dbObject.ObjectType, dbObject.Name, ddl);
		}
	}

	private bool ShowSchemaError(string objectFullName, Exception ex,
		ref ExecutionState action, bool canRetry)
	{
		ObjectErrorEventArgs args = new ObjectErrorEventArgs(objectFullName, ex);

		// When messages are shown, the Error event is never raised.
		if (showMessages)
		{
			if (action == ExecutionState.Idle)
				return true;

			action = ShowErrorDialog(args, canRetry);
			return true;
		}

		// A handler marks the error handled by setting Retry; its Action then replaces the current
		// action.
		if (Error != null)
		{
			args.Action = action;
			Error(this, args);

			if (args.Retry)
			{
				action = args.Action;
				return true;
			}
		}

		// Unhandled: the caller rethrows the exception.
		action = ExecutionState.Running;
		return false;
	}

	private ExecutionState ShowErrorDialog(ObjectErrorEventArgs args, bool canRetry)
	{
		IMessageService messages = ServiceManager.Messages;
		string text = string.Format(ResourceStrings2.u7(),
			args.ObjectName == string.Empty ? string.Empty : string.Format(ResourceStrings2.u6(), args.ObjectName),
			args.Error.Message);
		string caption = ServiceManager.Messages.DefaultCaption;
		string[] buttons;

		// Three buttons normally; a fourth is inserted third when a retry is possible.
		if (!canRetry)
		{
			buttons = new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, ResourceStrings2.p9() };
		}
		else
		{
			buttons = new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, ResourceStrings2.hs(), ResourceStrings2.p9() };
		}

		int result = messages.ShowCustomMessage(null, text, caption, buttons, 0, 1, MessageBoxIcon.Exclamation);

		// Index 0 ignores the error; with canRetry, index 2 retries and 3 skips all; without it,
		// index 2 skips all; any other index aborts.
		switch (result)
		{
			case 0:
				return ExecutionState.Stopped;
			case 2:
				return canRetry ? ExecutionState.Paused : ExecutionState.Idle;
			case 3:
				return canRetry ? ExecutionState.Idle : ExecutionState.Running;
			default:
				return ExecutionState.Running;
		}
	}
}

/// <summary>
/// Reformats script text through a SQL syntax parser, or returns the text unchanged when no parser
/// was given.
/// </summary>
internal class TextTransformer : System.Object
{
	protected SqlSyntaxParser transformer;

	public TextTransformer(SqlSyntaxParser parser)
	{
		transformer = parser;
	}

	public string TransformText(string text)
	{
		if (transformer == null)
			return text;

		return transformer.FormatSql(text);
	}
}
