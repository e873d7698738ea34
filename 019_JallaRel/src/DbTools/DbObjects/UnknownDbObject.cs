/*
 * Serves as the fallback for catalog entries of an unrecognized kind. It holds creation and
 * modification times and a status that starts as "VALID", and ObjectId always reports -1.
 */
using System;
using System.ComponentModel;

namespace JallaRel.DbTools.DbObjects
{
	public class UnknownDbObject : DbObject
	{
		private DateTime created;
		private DateTime modified;
		private string status = "VALID";

		public UnknownDbObject(string name, string owner, 
			IDataConnectionSupport connectionSupport):
			base (name, owner, connectionSupport)
		{
			ObjectType = "Unknown";
		}

		/// <summary>
		/// Property grids show Created as read-only, while Modified and Status remain editable
		/// there.
		/// </summary>
		[ReadOnly(true)]
        public DateTime Created
		{
			get
			{
				return created;
			}
			set
			{
				created = value; 
			}
		}

		[Browsable(true)]
        public DateTime Modified
		{
			get
			{
				return modified;
			} 
			set
			{
				modified = value; 
			}
		}

		[Browsable(false)]
		public long ObjectId
		{
			get {return -1;}
		}

		[Browsable(true)]
		public string Status
		{
			get {return status;}
			set {status = value;}
		}

	}
}
