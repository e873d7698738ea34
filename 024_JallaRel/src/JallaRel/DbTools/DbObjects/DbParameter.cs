/*
 * Describes a stored routine parameter, loading its name, type text and direction from a data
 * reader row and choosing its tree icon from the direction.
 */
using System.ComponentModel;
using System.Data;

namespace JallaRel.DbTools.DbObjects
{
	internal partial class DbParameter : DbObject
	{
		#region Constructors
		public DbParameter(string name, IDataConnectionSupport conn) : base (name, "", conn)
		{
			fCatalog = "Parameter";
			Direction = ParameterDirection.Input;
		}
		public DbParameter(System.Data.IDataReader reader, IDataConnectionSupport conn) : this("", conn)
		{
			LoadFromReader (reader);
		}
		#endregion
		#region Design-Time
		[ReadOnly(true)]
		public string DataType
		{
			get
			{
				return fDataType;
			}
			set
			{
				fDataType = value;
			}
		}
		[ReadOnly(true)]
		public ParameterDirection Direction
		{
			get
			{
				return fDirection;
			}
			set
			{
				fDirection = value;
				// The icon is chosen on every assignment, so both the constructor and
				// LoadFromReader update it.
				switch (fDirection)
				{
					case ParameterDirection.Input:
						fImageIndex = 12;
						break;
					case ParameterDirection.ReturnValue:
						fImageIndex = 14;
						break;
					default://for Output and InputOutput
						fImageIndex = 13;
						break;
				} 
			}
		}
		[Browsable(false)]
		public override string Owner
		{
			get
			{
				return base.Owner;
			}
			set
			{
				base.Owner = value;
			}
		}
		#endregion
		#region Internal Methods
		protected override void LoadFromReader(System.Data.IDataReader reader)
		{
			Name = reader.GetString(0);
			fDataType = reader.GetString(1);
			// Reader columns 0, 1 and 2 hold name, type and mode; the mode match is
			// case-sensitive, so only exactly IN or OUT map to Input or Output, and any other
			// text, such as INOUT, gives InputOutput. ReturnValue is never set from a reader.
			switch (reader.GetString(2))
			{
				case "IN":
					Direction = ParameterDirection.Input;
					break;
				case "OUT":
					Direction = ParameterDirection.Output;
					break;
				default:
					Direction = ParameterDirection.InputOutput;
					break;
			}
		}
		#endregion
	}
}
