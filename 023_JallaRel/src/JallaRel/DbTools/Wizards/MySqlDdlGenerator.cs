using System;
using System.Collections;

using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Security.MySql;


namespace JallaRel.DbTools.Wizards
{
	/// <summary>
	/// DDL generator for MySQL, using a MySQL syntax parser to format the generated scripts.
	/// </summary>
	internal class MySqlDdlGenerator : DdlGenerator
	{
		#region Constructors

		public MySqlDdlGenerator() : base()
		{
#if SYNTAX_PARSER
            sqlFormatter = new SqlFormatter(new MySqlSyntaxParser());
#endif
		}

		#endregion

		#region Public methods

		public override IDdlCollection GenerateDDL(ObjectEnumerator enumerator)
		{
			// Clears Options before delegating, so this overload never carries options over from
			// an earlier run.
			Options = null;
			return base.GenerateDDL (enumerator);
		}

		/// <summary>
		/// Without information_schema support, tables and views are filtered here by name against
		/// the criteria.
		/// </summary>
		protected override void BringToConformity(IList list, object[] criteria)
		{
			if (!ConnectionSupport.IsSupported("SupportsInformationSchema") &&
				criteria != null && list.Count > 0)
			{
				if(list[0] is MySqlTable || list[0] is MySqlView)
				{
					ArrayList tempCriteria = new ArrayList(criteria);

					bool stringCriteria = criteria[0] is string;
					
					for (int i = 0; i < list.Count; i++)
					{
						int index = CompareObject(tempCriteria, list[i], stringCriteria);
						if(index == -1)
						{
							// The index steps back so the next element, now shifted into slot i,
							// is not skipped.
							list.RemoveAt(i--);
						}
						else
						{
							// Each criterion matches at most one object, so a duplicate name in
							// the list keeps only as many entries as the criteria name it.
							tempCriteria.RemoveAt(index);
						}
					}
				}
			}
			base.BringToConformity (list, criteria);
		}

		#endregion

		protected override IDbObject GetRootObject(string groupName, string ownerName)
		{
			// Users hang under the security object; every other group is resolved from the owner
			// as a database.
			if(groupName == "User")
			{
				return ((DataConnectionSupport)ConnectionSupport).SecurityHierarchy.SecurityObject;
			}
            
			return ((MySqlDataConnectionSupport)ConnectionSupport).GetDatabase(ownerName);
		}

		protected override string GetComment(string commentType, IDbObject dbObject)
		{
			if(commentType == "ScriptCommentGeneral")
			{
				return String.Format(SR.CommentScriptGeneral, 
									 "JallaRel MyDeveloper Tools",
									 DateTime.Now, 
									 ConnectionSupport.ServerVersion, 
									 ((MySqlDataConnectionSupport)ConnectionSupport).ClientVersion);
			}
			
			return base.GetComment(commentType, dbObject);
		}

		protected override IList DescribeRootObjects(IDbObject rootObject, string groupName, object[] criteria)
		{
			bool hasSystemObjects = rootObject.ObjectType == "Security";
			return DescribeObjectInformation(rootObject, groupName, criteria, hasSystemObjects);
		}
		
		/// <summary>
		/// No reordering by dependency: groups are concatenated in dictionary enumeration order.
		/// </summary>
		protected override ArrayList SortByDependencies(IDictionary objectsByTypes)
		{
			ArrayList result = new ArrayList();

			foreach (DictionaryEntry group in objectsByTypes)
			{
				string key = group.Key as string;
				result.AddRange(objectsByTypes[key] as ICollection);
			}
			
			return result;
		}
		
		protected override string GetSortGroupName(string type)
		{
			return type;
		}
		
		/// <summary>
		/// Returns the index of the first case-insensitive name match in list, or -1.
		/// </summary>
		private int CompareObject(IList list, object obj, bool stringCriteria)
		{
			string name = string.Empty;

			if(obj is MySqlUser)
			{
				// Users are matched by their criteria string rather than Name.
				name = MySqlUserHelper.GetMySqlUserCriteria((MySqlUser)obj);
			}
			else
			{
				name = ((IDbObject)obj).Name;
			}

			for (int i = 0; i < list.Count; i++)
			{
 
				string	currentName = stringCriteria ? (string)list[i] : ((IDbObject)list[i]).Name;

				if(string.Compare(currentName, name, true) == 0)
				{
					return i;
				}
			}
			
			return -1;
		}
	}
}
