/*
 * Generates Oracle DDL scripts by specializing the shared generator's describe, filter,
 * pre-process and sort hooks. GenerateDDL reads the options into fields before the base pipeline
 * runs, so the hooks all see the same settings. Described objects get extra entries, such as
 * package or type bodies and view triggers, and tables that back materialized views are removed.
 * Groups are emitted in the fixed sortGroups order. Some groups are ordered inside by
 * dependencies, loaded from public_dependency or from foreign keys. A cycle falls back to emitting
 * tables without foreign keys, followed by alter statements.
 */
using System;
using System.Collections;
using System.Data;

using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.Wizards
{
	internal class OracleDdlGenerator: DdlGenerator
	{
		public OracleDdlGenerator()
		{
			// The formatter uses the Oracle syntax parser and is later used to format the SQL*Plus
			// connect command.
			sqlFormatter = new SqlFormatter(new OracleSyntaxParser());
		}

		public override IDdlCollection GenerateDDL(ObjectEnumerator enumerator)
		{
			// Below this server version threshold, the criteria length is reduced to 254 before
			// the base generator uses it.
			if (ConnectionSupport.ServerVersionNumber < 81741)
				criticalCriteriaLength = 254;

			// Both flags become false when Options is null, so the field initializer of
			// excludeDollarContained only matters before the first call.
			useBodies = Options != null && (bool)Options.GetValue("IncludeBodies");
			excludeDollarContained = Options != null && (bool)Options.GetValue("ExcludeDollarContained");

			return base.GenerateDDL(enumerator);
		}

		private const string TypeSortGroup = "Type";
		private const string SubprogramSortGroup = "Subprogram";

		private bool useBodies;

		/// <summary>
		/// Array order is the emission order: users and links come first, then types before tables
		/// before packages and subprograms, and bodies come last. A true flag means the group is
		/// also ordered by dependencies within itself.
		/// </summary>
		private SortGroup[] sortGroups = new SortGroup[] {			
			new SortGroup("User", false),					new SortGroup("Database Link", false),
			new SortGroup("Cluster", false),				new SortGroup("Sequence", false),
			new SortGroup("Synonym", false),				new SortGroup(TypeSortGroup, true),
			new SortGroup("Table", true),					new SortGroup("Package", true),
			new SortGroup(SubprogramSortGroup, true),		new SortGroup("View", true),
			new SortGroup("Materialized View Log", false),	new SortGroup("Materialized View", true),
			new SortGroup("Trigger", false),				new SortGroup("Type Body", false),
			new SortGroup("Package Body", false)
		};
		private struct SortGroup
		{
			public string Name;
			public bool NeedInternalSort;
			public SortGroup(string name, bool needInternalSort)
			{
				Name = name;
				NeedInternalSort = needInternalSort;
			}
		}

		private bool excludeDollarContained = true;

		/// <summary>
		/// With IncludeBodies, each described package or object type spec is followed by its Body
		/// in describedObjects. When Options is null, bodies come from DescribeRootObjects instead.
		/// </summary>
		protected override void AfterObjectDescribed(IDbObject dbObject, string groupName)
		{
			if (useBodies)
			{
				IDbObject body = null;

				if (groupName == "Package" && dbObject is OraclePackage)
				{
					body = ((OraclePackage)dbObject).Body;
				}
				else if (groupName == "Object Type" && dbObject is OracleObjectType)
				{
					body = ((OracleObjectType)dbObject).Body;
				}

				if (body != null)
				{
					describedObjects.Add(body);
				}
			}	
				
			// Views listed under the Trigger group add their own triggers, and the Contains check
			// keeps a trigger described twice from being added again.
			if (useIncludeTriggers && groupName == "Trigger" && dbObject is OracleView)
			{
				IList list = ((OracleView) dbObject).Triggers;
				foreach (IDbObject trigger in list)
					if (!describedObjects.Contains(trigger))
						describedObjects.Add(trigger);
			}
			base.AfterObjectDescribed (dbObject, groupName);
		}

		protected override void PreProcessDdlCollection(IDdlCollection ddls, ObjectEnumerator enumerator)
		{
			IList mviews = new ArrayList();
			foreach (object obj in describedObjects)
				if (obj is OracleMaterializedView || obj is OracleMaterializedViewLog)
					mviews.Add(obj);

			// A table is dropped when its owner and name match a described materialized view, or
			// the master of a materialized view log. Each match also removes that view or log from
			// the candidates, so it can drop only one table. The i-- keeps the loop index aligned
			// after RemoveAt.
			for (int i = 0; i < describedObjects.Count; i++)
			{
				IDbObject dbObject = describedObjects[i] as IDbObject;
				if (dbObject == null || dbObject.ObjectType != "Table")
					continue;

				string tableName = dbObject.Name;
				string tableOwner = dbObject.Owner;

				for (int j = 0; j < mviews.Count; j++)
				{
					IDbObject mviewDbObject = (IDbObject)mviews[j];
					string mviewOwnerName = (mviewDbObject.ObjectType == "Materialized View Log" ?
						((OracleMaterializedViewLog)mviewDbObject).Master : mviewDbObject.Name);
					
					if (mviewOwnerName == tableName && mviewDbObject.Owner == tableOwner)
					{
						describedObjects.RemoveAt(i--);
						mviews.RemoveAt(j);
						break;
					}
				}
			}

			base.PreProcessDdlCollection (ddls, enumerator);

			bool addConnection = Options != null && (bool)Options.GetValue("IncludeConnectCommand");
			if (addConnection)
			{
				// text is a shared buffer, cleared here so earlier content does not leak into the
				// connect command.
				text.Length = 0;
				text.Append(sqlFormatter.FormatText(((OracleDataConnectionSupport)ConnectionSupport).SqlPlusConnectCommand));
				text.Append(Environment.NewLine + Environment.NewLine);
				ObjectInfo oi = new ObjectInfo(null, "ScriptConnectCommand", null, text.ToString());
				ProcessReadyDdl (oi, enumerator, ddls);
			}
		}

		protected override void BringToConformity(IList list, object[] criteria)
		{
 			base.BringToConformity (list, criteria);
			
			// Runs after the base filtering. For a materialized view log the master table name is
			// checked rather than the log's own name, so a log on a table named A$B is excluded.
			if (excludeDollarContained)
			{
				for (int i = 0; i < list.Count; i++)
				{
					IDbObject dbObject = list[i] as IDbObject;
					if (dbObject != null)
					{
						string name = (dbObject.ObjectType == "Materialized View Log" ?
							((OracleMaterializedViewLog)dbObject).Master : dbObject.Name);
						if (name.IndexOf('$') != -1)
							list.RemoveAt(i--);
					}
				}
			}
		}

		protected override IDbObject GetRootObject(string groupName, string ownerName)
		{
			// Security groups hang off the security hierarchy root; all other groups are looked up
			// in the owner's schema.
			if (groupName == "User" || groupName == "Role" || groupName == "Profile")
				return ((OracleDataConnectionSupport)ConnectionSupport).SecurityHierarchy.SecurityObject;
			else
				return ((OracleDataConnectionSupport)ConnectionSupport).GetSchema(ownerName);
		}

		protected override string GetGroupName(string objectName)
		{
			switch (objectName)
			{
				case "Xml Table":
				case "Object Table":
					return "Table";
			}

			return base.GetGroupName(objectName);
		}
		
		/// <summary>
		/// With no Options, body groups are described through their spec group, and each list item
		/// is then replaced in place by its Body.
		/// </summary>
		protected override IList DescribeRootObjects(IDbObject rootObject, string groupName, object[] criteria)
		{
			if (Options == null)
			{
				if (groupName == "Type Body")
				{
					IList objectTypes = base.DescribeRootObjects (rootObject, "Object Type", criteria);
					for (int i = 0; i < objectTypes.Count; i++)
						objectTypes[i] = ((OracleObjectType)objectTypes[i]).Body;
					return objectTypes;
				}
				else if (groupName == "Package Body")
				{
					IList packages = base.DescribeRootObjects (rootObject, "Package", criteria);
					for (int i = 0; i < packages.Count; i++)
						packages[i] = ((OraclePackage)packages[i]).Body;
					return packages;
				}
			}

			return base.DescribeRootObjects (rootObject, groupName, criteria);
		}

		protected override bool IsGroupValid(string group, string prevInvalidGroup)
		{
			// When PartitionInfo was rejected, its child groups are rejected too, so no orphan
			// partition clauses appear.
			if (prevInvalidGroup == "PartitionInfo")
			{
				switch(group)
				{
					case "PartitionColumn":
					case "SubPartitionColumn":
					case "Template":
					case "Partition":
						return false;
				}
			}
			return base.IsGroupValid (group, prevInvalidGroup);
		}

		protected override bool CanDescribe (string groupName)
		{
			switch (groupName)
			{
				case "PartitionInfo":
					// With no Options, both partition clauses and system privilege grants are
					// included by default.
					return (Options != null ?(bool)Options.GetValue("IncludePartitionClause") : true);
				case "PageSystemPrivileges":
					return (Options == null ? true : (bool)Options.GetValue("IncludeGrants"));
			}
			return base.CanDescribe (groupName);
		}

		protected override string GetComment(string commentType, IDbObject dbObject)
		{
			if (commentType == "ScriptCommentGeneral")
			{
				// Fills the general script header with a fixed tool name, the current time and the
				// server and client versions.
				return string.Format(SR.CommentScriptGeneral, "JallaRel OraDeveloper Tools", 
					DateTime.Now, ConnectionSupport.ServerVersion, ((OracleDataConnectionSupport)ConnectionSupport).ClientVersion);
			}
			return base.GetComment (commentType, dbObject);
		}

		protected override ArrayList SortByDependencies(IDictionary objectsByTypes)
		{
			// Each entry is keyed by sort group name. Internally sorted groups get a fresh table
			// of DependencySortEntry keyed by ObjectId, while the rest keep their original list.
			Hashtable hashtables = new Hashtable();
			ArrayList sortedList = new ArrayList();

			// Предварительная подготовка групп для внутренней обработки
			foreach (SortGroup sortGroup in sortGroups)
			{
				if (sortGroup.NeedInternalSort)
					hashtables[sortGroup.Name] = new Hashtable();
				else
					hashtables[sortGroup.Name] = objectsByTypes[sortGroup.Name];
			}

			// Сортировка по объектным группам
			foreach (DictionaryEntry entry in objectsByTypes)
			{
				string key = entry.Key as string;

				// Keys not in sortGroups are appended right away, so they come before every known
				// group in the result. Known groups without internal sort do nothing here, because
				// their value is a list rather than a Hashtable.
				if (hashtables.Contains(key))
				{
					if (hashtables[key] is Hashtable)
					{
						// Сортировка объектов внутри группы

						foreach (IOracleObject oracleObject in objectsByTypes[key] as IList)
						{
							(hashtables[key] as Hashtable).Add(oracleObject.ObjectId, new DependencySortEntry(oracleObject));
						}

						if (key == "Table")
							RetrieveTableDependencies(hashtables[key] as Hashtable);
						else
							RetrieveObjectDependencies(hashtables[key] as Hashtable);
					}
				}
				else
				{
					// Просто копируем объекты в итоговый список
					sortedList.AddRange(objectsByTypes[key] as ICollection);
				}
			}

			// Second pass: emit the known groups in array order, using the dependency-sorted list
			// where needed.
			foreach (SortGroup sortGroup in sortGroups)
			{
				if (objectsByTypes.Contains(sortGroup.Name))
				{
					if (sortGroup.NeedInternalSort)
						sortedList.AddRange((ICollection)GetSortedOracleObjects(hashtables[sortGroup.Name] as Hashtable));
					else
						sortedList.AddRange(objectsByTypes[sortGroup.Name] as ICollection);
				}
			}

			return sortedList;
		}

		protected override string GetSortGroupName(string type)
		{
			switch (type)
			{
				// Example: Function maps to Subprogram and Object Table to Table, while an
				// unmapped type such as View is returned unchanged.
				case "Array Type":
				case "Table Type":
				case "Object Type":
					return TypeSortGroup;
				case "Xml Table":
				case "Object Table":
					return "Table";
				case "Procedure":
				case "Function":
					return SubprogramSortGroup;
			}
			return type;
		}

		private void RetrieveObjectDependencies(string objectIds, Hashtable entries)
		{
			if (entries.Count == 0)
				return;

			// objectIds is a comma-separated batch of ids. Each row's first column is read as the
			// dependent object's id and the second as the referenced id.
			string sql = string.Format("SELECT * FROM public_dependency WHERE object_id IN ({0})", objectIds);

			IDataReader reader = QueryHelper.ExecuteReader(ConnectionSupport, sql);
			if (reader == null)
				return;

			while (reader.Read())
			{
				long objectId = reader.GetInt64(0);
				((DependencySortEntry)entries[objectId]).ReferencedId.Add(reader.GetInt64(1));
			}
		}

		// Описывает зависимости объектов других типов (кроме таблиц)
		private void RetrieveObjectDependencies(Hashtable entries)
		{
			string ids = string.Empty;

			int cnt = 0;
			foreach (DependencySortEntry entry in entries.Values)
			{
				// Batches hold 200 ids. At counts 0, 200, 400 the previous batch is flushed, so
				// 450 entries give queries of 200, 200 and 50 ids.
				if (cnt++ % 200 != 0)
					ids += ",";
				else
				{
					if (ids != string.Empty)
						RetrieveObjectDependencies (ids, entries);
					ids = string.Empty;
				}
				ids += entry.OracleObject.ObjectId;
			}

			RetrieveObjectDependencies (ids, entries);
		}

		/// <summary>
		/// Linear scan using the Oracle name comparison. It returns -1 when the referenced table is
		/// not in this set.
		/// </summary>
		private long GetEntryKey(string name, string owner, Hashtable entries)
		{
			OracleNameConverter nc = OracleNameConverter.Instance;
			foreach (DependencySortEntry entry in entries.Values)
			{
				if (nc.IsEqual(entry.OracleObject.Name, name) && nc.IsEqual(entry.OracleObject.Owner, owner))
					return entry.OracleObject.ObjectId;
			}
			return -1;
		}

		// Описывает зависимости объектов таблиц (форенкей)
		private void RetrieveTableDependencies(Hashtable entries)
		{
			if (entries.Count == 0)
				return;

			// Each foreign key adds its target's id. A target outside the set yields -1, which the
			// sorter ignores because entries has no such key. A self-referencing key points to the
			// entry itself, so that table can never qualify and goes to the cycle fallback.
			foreach (DependencySortEntry entry in entries.Values)
			{
				OracleTable table = entry.OracleObject as OracleTable;
				foreach (object cons in table.Constraints)
				{
					if (cons is OracleForeignKey)
					{
						OracleForeignKey fk = cons as OracleForeignKey;
						long id = GetEntryKey(fk.ReferencedTable, fk.ReferenceOwner, entries);
						entry.ReferencedId.Add(id);
					}
				}
			}
		}

		// Обработать объекты без зависимостей
		private IList SortNoDependencies(IList sortedObjects)
		{
			ArrayList list = new ArrayList();
			ArrayList alters = new ArrayList();

			foreach(IOracleObject obj in sortedObjects)
			{
				if (obj is OracleTable)
				{
					// The clone is stripped of foreign keys. The alter text comes from comparing
					// the original with this clone, and these ObjectInfo items are appended after
					// every object in the list, so referenced tables exist before the keys are
					// added.
					OracleTable tmpTable = (OracleTable)((OracleTable)obj).Clone();

					for (int n = 0; n < tmpTable.Constraints.Count;)
					{
						if (tmpTable.Constraints[n] is OracleForeignKey)
							tmpTable.Constraints.RemoveAt(n);
						else
							n++;
					}

					string fks = ((DbObject)(obj as OracleTable)).GetAlterText(tmpTable, Options);

					list.Add(tmpTable);

					alters.Add(new ObjectInfo(obj.Owner, obj.ObjectType, obj.Name, fks));
				}
				else
					list.Add(obj);
			}

			list.AddRange(alters);

			return list;
		}

		// Непосредственно сортировка объектов по их зависимостям
		private ArrayList GetSortedOracleObjects(Hashtable entries)
		{
			ArrayList sortedObjects = new ArrayList();
			SortedList processed = new SortedList();

			// Each pass selects entries whose referenced entries were marked processed in earlier
			// passes. Marks are set only after the pass, so with A referencing B, pass one emits B
			// and pass two emits A. Within a pass, objects are ordered by FullName through the
			// SortedList.
			while (sortedObjects.Count < entries.Count)
			{
				bool flag = false;

				foreach (DependencySortEntry entry in entries.Values)
				{
					if (!entry.Processed)
					{
						bool process = true;
						
						foreach (long key in entry.ReferencedId)
						{
							if (entries.Contains(key) && !((DependencySortEntry)entries[key]).Processed)
								process = false;
						}

						if (process)
						{
							processed.Add(entry.OracleObject.FullName, entry.OracleObject);
							flag = true;
						}
					}
				}

				sortedObjects.AddRange(processed.GetValueList());

				foreach (IOracleObject obj in processed.Values)
				{
					(entries[obj.ObjectId] as DependencySortEntry).Processed = true;
				}

				processed.Clear();

				// Цикл обнаружен - заносим в список результирующих объектов несортированные
				if (!flag)
				{
					ArrayList list = new ArrayList();

					foreach(DependencySortEntry entry in entries.Values)
					{
						if (!entry.Processed)
							list.Add(entry.OracleObject);
					}

					sortedObjects.AddRange (SortNoDependencies(list));

					break;
				}
			}
			return sortedObjects;
		}

		// Структура для сортировки зависимых объектов
		private class DependencySortEntry
		{
			public IOracleObject OracleObject;
			public ArrayList ReferencedId;
			public bool Processed;

			public DependencySortEntry(IOracleObject OracleObject)
			{
				this.OracleObject = OracleObject;
				ReferencedId = new ArrayList();
				Processed = false;
			}
		}

	}
}
