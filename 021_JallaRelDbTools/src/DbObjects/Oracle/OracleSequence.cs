using System;
using System.Data;
using System.Collections;
using System.Text;
using System.ComponentModel;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// A representation of a Oracle sequence.
	/// </summary>
	public class OracleSequence : DbObject, IOracleObject, IContainerObject
	{
		#region Constants
		/// <summary>
		/// Predefined constant for ascending sequences.
		/// </summary>
		public static readonly decimal AscMaxValue = 1000000000000000000000000000M;

		/// <summary>
		/// Predefined constant for ascending sequences.
		/// </summary>
		public static readonly decimal AscMinValue = 1M;

		/// <summary>
		/// Predefined constant for descending sequences.
		/// </summary>
		public static readonly decimal DescMaxValue = -1M;

		/// <summary>
		/// Predefined constant for descending sequences.
		/// </summary>
		public static readonly decimal DescMinValue = -100000000000000000000000000M;

		/// <summary>
		/// Default cache size for the sequence.
		/// </summary>
		public const int DefaultCacheSize = 20;
		#endregion


		#region Variables
		// identifies a sequence that cycles through its range of values
		private bool cycle = false;
		// identifies a sequence that generates its numbers in order of request
		private bool order = false;
		// internal sequence id
		private long objectId = 0;
		// creation time of the object 
		private DateTime created = default(DateTime);
		// modification time of the object 
		private DateTime modified = default(DateTime);
		// is the object header has been described
		private bool headerFormed = false;
		// indicates whether MinValue has been changed
		private bool changedMin = false;
		// indicates whether MaxValue has been changed
		private bool changedMax = false;

		/// <summary>
		/// These defaults match AscMinValue/AscMaxValue, so a new sequence starts out ascending and
		/// IncrementBy can recognise untouched bounds.
		/// </summary>
		private decimal minValue = 1M;
		private decimal maxValue = AscMaxValue;
		private decimal incrementBy = 1M;
		private decimal cacheSize = DefaultCacheSize;
		private decimal initial = 1M;
		private string status = "VALID";
		#endregion


		/// <summary>
		/// Constructor.
		/// </summary>
		public OracleSequence(string name, string schema, IDataConnectionSupport connectionSupport) 
			: base(name, schema, connectionSupport)
		{
			ObjectType = "Sequence"; // don't localize; non-Oracle word in extra parameter
		}


		/// <summary>
		/// Constructor.
		/// </summary>
		public OracleSequence(IDataReader reader, IDataConnectionSupport connectionSupport) : this("", "", connectionSupport)
		{
			InitializeFromReader(reader);
		}


		#region Public properties
		/// <summary>
		/// Cache size of the sequence.
		/// </summary>
		public decimal CacheSize
		{
			get { return cacheSize; }
			set { cacheSize = value; }
		}
	

		/// <summary>
		/// Creation time.
		/// </summary>
		public DateTime Created
		{
			get { return created; }
			set { created = value; }
		}
	

		/// <summary>
		/// Cycle property.
		/// </summary>
		public bool Cycle
		{
			get { return cycle; }
			set { cycle = value; }
		}
	

		/// <summary>
		/// Increment by sequence step.
		/// </summary>
		public decimal IncrementBy
		{
			get { return incrementBy; }
			set 
			{ 
				// Switching from ascending to descending swaps any bound still at its ascending
				// default for the descending one. A user-set bound is kept, and MaxValue is raised
				// to Initial when Initial lies above it.
				if(value < 0 && incrementBy > 0) // means incrementing to descending
				{
					// This is a literal 1.0M check that in effect compares with AscMinValue.
					if(MinValue == 1.0M) 
					{
						MinValue = DescMinValue;
					}
					if(MaxValue == AscMaxValue) 
					{
						MaxValue = DescMaxValue;
					}
					if(Initial > MaxValue) 
					{
						MaxValue = Initial;
					}
				}
				else if(value > 0 && incrementBy < 0) // means incrementing to ascending
				{
					if(MinValue == DescMinValue) 
					{
						MinValue = AscMinValue;
					}
					if(MaxValue == DescMaxValue) 
					{
						MaxValue = AscMaxValue;
					}
					if(Initial < MinValue) 
					{
						MinValue = Initial;
					}
				}

				// The new value is stored last because the checks above compare against the old
				// sign of incrementBy.
				incrementBy = value; 
			}
		}

	
		/// <summary>
		/// Last modification time.
		/// </summary>
		public DateTime Modified
		{
			get { return modified; }
			set { modified = value; }
		}
	

		/// <summary>
		/// Sequence initial value.
		/// </summary>
		public decimal Initial
		{
			get { return initial; }
			set { initial = value; }
		}
	

		/// <summary>
		/// Maximum value of the sequence.
		/// </summary>
		public decimal MaxValue
		{
			get { return maxValue; }
			// Setting the bound marks it changed, and only changed bounds are written into ALTER
			// text.
			set { 
				maxValue = value;
				changedMax = true;
			}
		}
	

		/// <summary>
		/// Minimum value of the sequence.
		/// </summary>
		public decimal MinValue
		{
			get { return minValue; }
			set { 
				minValue = value;
				changedMin = true;
			}
		}
	

		/// <summary>
		/// Internal sequence object Id.
		/// </summary>
		[Browsable(false)]
		public long ObjectId
		{
			get { return objectId; }
		}
	

		/// <summary>
		/// Order property.
		/// </summary>
		public bool Order
		{
			get { return order; }
			set { order = value; }
		}


		/// <summary>
		/// Status of the sequence. Valid, unusable
		/// </summary>
		public string Status
		{
			get { return status; }
			set { status = value; }
		}
		#endregion


		/// <summary>
		/// Overridden Dependency object.
		/// </summary>
		public override DbDependency DependencyObject
		{
			get 
			{
				if(dependencyObject == null)
				{
					dependencyObject = new OracleDependency(Name, Owner, ObjectType, ObjectId, ConnectionSupport, null);
				}
				return dependencyObject;
			}
		}


		#region Public methods
		/// <summary>
		/// Getting full sequence name.
		/// </summary>
		/// <returns>Formated name without owner if schemaType is subschema.</returns>
		public override string GetPath(SchemaType schemaType)
		{
			string name;
			
			if(schemaType == SchemaType.Default)
			{
				name = Owner + "." + Name;
			}
			else
			{
				name = Name;
			}

			return String.Format("{1}{0}{2}{0}{3}", '\u0001', Owner, GlossaryRes.Sequences, name);
		}
	

		/// <summary>
		/// Clone this instance.
		/// </summary>
		/// <returns>Cloned instance</returns>
		public override object Clone()
		{
			OracleSequence seq = new OracleSequence(Name, Owner, ConnectionSupport);
			CopyTo(seq);
			return seq;
		}


		/// <summary>
		/// Copies to target object.
		/// </summary>
		/// <param name="o">Target instance</param>
		public override void CopyTo(DbObject o)
		{
			// Fields are copied directly rather than through the properties, so the clone's
			// changedMin/changedMax flags stay false and IncrementBy's bound adjustment does not
			// run.
			base.CopyTo (o);
			OracleSequence seq = (OracleSequence)o;
			seq.cacheSize = this.cacheSize;
			seq.created = this.created;
			seq.cycle = this.cycle;
			seq.incrementBy = this.incrementBy;
			seq.modified = this.modified;
			seq.initial = this.initial;
			seq.maxValue = this.maxValue;
			seq.minValue = this.minValue;
			seq.objectId = this.objectId;
			seq.order = this.order;
			seq.status = this.status;
			seq.headerFormed = this.headerFormed;
		}


		/// <summary>
		/// Standard override.
		/// </summary>
		/// <remarks>
		/// Sequences are equal when their modification times and initial values match.
		/// </remarks>
		public override bool Equals (object obj)
		{
			// Equality also needs the same last DDL time and start value, so a server-side change
			// makes a reloaded copy unequal.
			if(base.Equals (obj))
			{
				if(this.Modified.Equals(((OracleSequence)obj).Modified))
				{
					return this.Initial == ((OracleSequence)obj).Initial;
				}
			}

			return false;
		}

	
		/// <summary>
		/// Standard override.
		/// </summary>
		public override int GetHashCode()
		{
			// Only the base identity is hashed, since the extra fields compared in Equals are
			// allowed to differ between equal-hash objects.
			return base.GetHashCode ();
		}


		/// <summary>
		/// Overrided.
		/// </summary>
		public override string GetDropText(IOptionGroup options)
		{
			string objName;
			// A null options group counts as "use the schema prefix".
			if(options == null || (bool)options.GetValue("UseSchemaNamePrefix"))
			{
				objName = FullName;
			}
			else
			{
				objName = OracleNameConverter.Instance.Validate(Name, ValidateOptions.AddQuotes);
			}

			return "DROP SEQUENCE " + objName + ";";
		}
		#endregion


		#region Protected methods
		/// <summary>
		/// Overrided.
		/// </summary>
		protected override void DoDescribe(bool force)
		{
			// The description is cached and the query is skipped unless it is forced or
			// GetObjectState has cleared headerFormed.
			if (force == false && headerFormed == true) return;

			ServiceManager.Wait.Start();
			IDataReader reader = null;
			try
			{
				reader = QueryHelper.ExecuteReader
					(
						ConnectionSupport, 
						(
							string.Format
							(
								OracleMetaDataSql.SequenceByName, 
								OracleNameConverter.Instance.DoubleStringQuote(Owner),
								OracleNameConverter.Instance.DoubleStringQuote(Name)
							)
						)
					);

				// No row means the sequence is gone from the server, which is reported as
				// NotExistedException and not as a silent empty object.
				if(reader != null && reader.Read())
				{
					InitializeFromReader(reader);
				}
				else
				{
					throw new NotExistedException(Name);
				}

				// The cache is marked loaded only after the reader has filled every field.
				ConnectionSupport.DbObjectManager.SetObjectCacheState(this, CacheItemState.Loaded);
				headerFormed = true;
			}
			finally
			{
				if (reader != null && reader.IsClosed == false)
				{
					reader.Close();
				}
				ServiceManager.Wait.Stop();
			}
		}


		/// <summary>
		/// Overrided.
		/// </summary>
		public override DbObjectState GetObjectState()
		{
			IDataReader reader = null;
			DbObjectState objState = DbObjectState.NonExist;
			try
			{
				// The name is compared lowercased on both sides, so quoted mixed-case names still
				// match. The owner must match exactly.
				reader = QueryHelper.ExecuteReader
					(
					ConnectionSupport,
					string.Format
						(
						(
							"SELECT o.object_name, o.last_ddl_time, o.status " + 
							"FROM sys.all_objects o \r\n" + 
							        "WHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'"
							),
						OracleNameConverter.Instance.DoubleStringQuote(Owner),
						"SEQUENCE",
						OracleNameConverter.Instance.DoubleStringQuote(Name.ToLower())
						)
					);
			
				// With no row the state stays NonExist. A row whose last_ddl_time differs from
				// Modified means Altered.
				while (reader.Read())
				{
					objState = ((DateTime)reader.GetValue(1)).Equals(Modified) ? DbObjectState.Exist : DbObjectState.Altered;
				}
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}

				// Any state other than Exist clears headerFormed, so the next describe reloads
				// from the server.
				if(objState != DbObjectState.Exist)
				{
					headerFormed = false;
				}
			}

			return objState;
		}
		#endregion


		/// <summary>
		/// Implements interface method.
		/// </summary>
		public override void InitializeFromReader(IDataReader reader)
		{
			base.InitializeFromReader (reader);
			// Column order must follow the SequenceByName query: 0 name, 1 id, 2 status, 3
			// created, 4 modified, 5 min, 6 max, 7 increment, 8 cycle, 9 order, 10 cache, 11 last
			// number, 12 owner.
			Name = reader.GetString(0);
			Owner = reader.GetString(12);
			objectId = reader.GetInt64(1);
			Status = reader.GetString(2);
			object date = reader.GetValue(3);
			Created = (DateTime)date;
			date = reader.GetValue(4);
			Modified = (DateTime)date;
			// IncrementBy is set before the bounds, so its sign is known for the clamping below.
			// The bounds read afterwards overwrite any defaults it swaps in.
			IncrementBy = reader.GetDecimal(7);
			MinValue = reader.GetDecimal(5);
			// workaround with Oracle8i bug, equate the first value of range & increment by value
			// for descending sequences
			if(incrementBy < 0 && minValue < 0)
			{
				// A min within rounding of DescMinValue (ratio rounds to 1) or below it snaps to
				// DescMinValue, so GetDdlText omits the default MINVALUE.
				if(System.Math.Round(DescMinValue / minValue) == 1 || minValue < DescMinValue)
				{
					minValue = DescMinValue;
				}
			}

			// workaround with Oracle8i bug, equate the last value of range & increment by value
			// for ascending sequences
			MaxValue = reader.GetDecimal(6);
			if(incrementBy > 0 && maxValue > 0)
			{
				// In the same way, a max whose ratio to AscMaxValue rounds to 1, or one above it,
				// is stored as AscMaxValue.
				if(System.Math.Round(AscMaxValue / maxValue) == 1 || maxValue > AscMaxValue)
				{
					maxValue = AscMaxValue;
				}
			}

			Cycle = reader.GetString(8) == "Y";
			Order = reader.GetString(9) == "Y";
			CacheSize = reader.GetDecimal(10);
			// Initial takes column 11 from the server row, and it is used both as START WITH and
			// in Equals.
			Initial = reader.GetDecimal(11);
		}


		/// <summary>
		/// Overrided.
		/// </summary>
		public override string GetDdlText(IOptionGroup options)
		{
			return appendQuery(false, options);
		}


		/// <summary>
		/// Overrided.
		/// </summary>
		public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
		{
			return appendQuery(true, options);
		}


		private string appendQuery(bool alterCommand, IOptionGroup options)
		{
			StringBuilder query = new StringBuilder(256);

			if(alterCommand)
			{
				query.Append("ALTER SEQUENCE ");
			}
			else
			{
				query.Append("CREATE SEQUENCE ");
			}

			bool useSchemaNamePrefix = options == null || (bool)options.GetValue("UseSchemaNamePrefix");
			query.Append(useSchemaNamePrefix ? FullName : OracleNameConverter.Instance.Validate(Name, ValidateOptions.AddQuotes));

			// START WITH is used only in CREATE; ALTER text never restarts the sequence.
			if(!alterCommand) 
			{
				query.AppendFormat("{0}  START WITH {1}", Environment.NewLine, initial);
			}

			query.AppendFormat("{0}  INCREMENT BY {1}", Environment.NewLine, incrementBy);

			// if have ascending order...
			if(incrementBy > 0)
			{
				// In CREATE, a bound is written only when it differs from the default for its
				// direction or the sequence cycles. In ALTER, it is written only if the user
				// changed it.
				if((alterCommand || cycle || maxValue != AscMaxValue) && (changedMax || !alterCommand)) 
				{
					query.AppendFormat("{0}  MAXVALUE {1}", Environment.NewLine, maxValue);
				}
				if((alterCommand || cycle || minValue != AscMinValue) && (changedMin || !alterCommand))
				{
					query.AppendFormat("{0}  MINVALUE {1}", Environment.NewLine, minValue);
				}
			}
			else // descending...
			{
				if((alterCommand || cycle || maxValue != DescMaxValue) && (changedMax || !alterCommand))
				{
					query.AppendFormat("{0}  MAXVALUE {1}", Environment.NewLine, maxValue);
				}
				if((alterCommand || cycle || minValue != DescMinValue) && (changedMin || !alterCommand))
				{
					query.AppendFormat("{0}  MINVALUE {1}", Environment.NewLine, minValue);
				}
			}
			
			// A cache size of zero is written as NOCACHE, because Oracle rejects CACHE 0.
			if(cacheSize == 0)
			{
				query.AppendFormat("{0}  NOCACHE", Environment.NewLine);
			}
			else
			{
				query.AppendFormat("{0}  CACHE {1}", Environment.NewLine, cacheSize);
			}
			
			if(cycle) 
			{
				query.AppendFormat("{0}  CYCLE", Environment.NewLine);
			}
			else 
			{
				query.AppendFormat("{0}  NOCYCLE", Environment.NewLine);
			}

			if(order) 
			{
				query.AppendFormat("{0}  ORDER", Environment.NewLine);
			} 
			else 
			{
				query.AppendFormat("{0}  NOORDER", Environment.NewLine);
			}

			return query.Append(";").ToString();
		}


		#region IContainerObject Members
		/// <summary>
		/// Adds the dependents of the sequence.
		/// </summary>
		public void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			// This adds the whole dependents list; a sequence has no other children.
			list.Add(DependencyObject.Dependents);
		}
		

		/// <summary>
		/// Sequences has no childrens.
		/// </summary>
		public void ClearChildren()
		{
		}
		#endregion
	}
}
