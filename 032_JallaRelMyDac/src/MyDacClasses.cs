/*
 * Holds MySQL-specific metadata. TMyTableInfo stores a full table name and a maximum timestamp
 * beside the base table info. TMySQLFieldDesc exposes a column's MySQL type and flags as read-only
 * properties over internal fields.
 */
using Borland.Delphi;
using JallaRel.Dac;
using JallaRel.Dac.Utils;
namespace JallaRel.MyDac
{
[Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.MyClasses")]
public partial class TMyTableInfo : JallaRel.Dac.TCRTableInfo
	{
		/// <summary>
		/// Only stored and returned through MaxTimestamp; nothing here derives it.
		/// </summary>
		protected internal Borland.Delphi.TDateTime FMaxTimestamp;

		protected internal string FTableNameFull;


		/// <summary>
		/// Returns the stored string as it is, with no composition from other parts of the name.
		/// </summary>
		protected override string GetTableNameFull()
		{
			return FTableNameFull;
		}

		protected override void SetTableNameFull(string Value)
		{
			FTableNameFull = Value;
		}

		/// <summary>
		/// Browsable(false) hides the property from the designer's property browser.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public Borland.Delphi.TDateTime MaxTimestamp
		{
			 get
			{
				return FMaxTimestamp;
			}
			set
			{
				FMaxTimestamp = value;
			}
		}


        /// <summary>
        /// Creates an instance of class.
        /// </summary>
        /// <param name="Owner"> Reference to the class that owns this set of information about tables </param>
		public TMyTableInfo(JallaRel.Dac.TCRTablesInfo Owner) : base(Owner)
		{
		}


	}

[Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.MyClasses")]
    /// <summary>
    /// Contains information about the MySQL field description.
    /// </summary>
public partial class TMySQLFieldDesc : JallaRel.Dac.TCRFieldDesc
	{
		/// <summary>
		/// The fields are internal and the properties below have only getters, so these values can
		/// be set only from within the assembly.
		/// </summary>
		internal TMySqlFieldType FMySQLType;

		internal bool FIsUnsigned;

		internal bool FIsPrimaryKey;

		internal bool FIsAutoIncrement;

		internal bool FIsBinary;


		[System.ComponentModel.Browsable(false)]
		public TMySqlFieldType MySQLType
		{
			 get
			{
				return FMySQLType;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public bool IsUnsigned
		{
			 get
			{
				return FIsUnsigned;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public bool IsPrimaryKey
		{
			 get
			{
				return FIsPrimaryKey;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public bool IsAutoIncrement
		{
			 get
			{
				return FIsAutoIncrement;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public bool IsBinary
		{
			 get
			{
				return FIsBinary;
			}
		}


    }

}
