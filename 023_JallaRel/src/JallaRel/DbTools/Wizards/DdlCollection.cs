/*
 * Keeps DDL text for database objects in insertion order, looked up by owner, object type and
 * name, and can join all of it into one script.
 */
using System.Collections;
using System.Text;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.Wizards
{
	struct ObjectInfo
	{
		#region Constructors

		public ObjectInfo( string owner, string objectType, string name, string ddl )
		{
			Owner = owner;
			ObjectType = objectType;
			Name = name;
			Ddl = ddl;
		}
		#endregion
		
		#region Public fields

		public string Owner;
		public string ObjectType;
		public string Name;
		public string Ddl;
		#endregion
	}


	class DdlCollection : IDdlCollection
	{
		#region Constructors

		public DdlCollection()
		{
		}
		#endregion

		#region IDdlCollection Members

		public string this[int index]
		{
			get
			{
				ObjectInfo info = (ObjectInfo)items[ index ];
				return info.Ddl;
			}
		}

		public int Count
		{
			get
			{
				return items.Count;
			}
		}

		public string Script
		{
			get
			{
				// Joins the DDL strings in insertion order with no separator: entries "A;" and
				// "B;" give "A;B;", and an empty collection gives an empty string.
				StringBuilder script = new StringBuilder();
				for (int i = 0; i < Count; i++)
				{
					ObjectInfo info = (ObjectInfo)items[ i ];
					script.Append( info.Ddl );
				}
				return script.ToString();
			}
		}

		public void GetObjectInfo(int index, out string owner, out string objectType, out string name)
		{
			ObjectInfo info = (ObjectInfo)items[ index ];
			owner = info.Owner;
			objectType = info.ObjectType;
			name = info.Name;
		}

		/// <summary>
		/// Searches in order, comparing all three keys with case-sensitive string equality.
		/// AddObject allows duplicates, so the first one added wins; if nothing matches,
		/// NotExistedException is thrown with the name.
		/// </summary>
		public string GetObjectDdl(string owner, string objectType, string name)
		{
			foreach( ObjectInfo info in items )
			{
				if (	info.Owner == owner
						&& info.ObjectType == objectType
						&& info.Name == name )
				{
					return info.Ddl;
				}
			}
			throw new NotExistedException( name );
		}

		public void AddObject(string owner, string objectType, string name, string ddl)
		{
			items.Add( new ObjectInfo(owner, objectType, name, ddl) );
		}
		#endregion

		
		#region Private fields

		/// <summary>
		/// Holds boxed ObjectInfo values. Reading one unboxes a copy, so changes made to that copy
		/// are not stored back.
		/// </summary>
		private ArrayList items = new ArrayList();
		#endregion
	}
}
