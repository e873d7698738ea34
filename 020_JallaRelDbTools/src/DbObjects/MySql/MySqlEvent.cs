/*
 * Models a MySQL scheduled event and turns it into DDL. It loads the event's schedule, state,
 * comment, definer and body from one information_schema.events row. The schedule is held as an
 * absolute time or an "immediately" flag for each of execute-at, start and end, plus a relative
 * end interval. DoDescribe fills the object once and caches it through the loaded flag, and
 * GetObjectState clears that flag when the event is gone. GetSqlText builds either a full CREATE
 * EVENT or an ALTER EVENT that carries only the clauses that differ from a source event.
 */
using System;
using System.Text;
using System.Data;
using System.ComponentModel;

using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.MySql
{
	public class MySqlEvent : DbJob
	{
		/// <summary>
		/// Set by a successful DoDescribe and cleared by GetObjectState when the event is not
		/// found; while set, a non-forced DoDescribe does not query the server.
		/// </summary>
		private bool loaded;
		private bool dropOnCompletion = true;
		private bool enabled = true;
		private string comment = string.Empty;
		private bool recurrent;
		/// <summary>
		/// Kept as text so it reaches the EVERY clause exactly as stored; "1" stays when the server
		/// reports a NULL INTERVAL_VALUE.
		/// </summary>
		private string intervalValue = "1";
		private MySqlDateTimeFormats intervalField = MySqlDateTimeFormats.DAY;
		private DateTime executeAt;
		private DateTime starts;
		private DateTime ends;
		private string definer = string.Empty;
		/// <summary>
		/// When these three flags are true, the matching date is ignored and CURRENT_TIMESTAMP is
		/// written in its place.
		/// </summary>
		private bool executeAtImmediately = true;
		private bool startsImmediately = true;
		private bool endsImmediately = true;
		/// <summary>
		/// Relative end used only when endsImmediately is set; its Intervals text is appended
		/// straight after CURRENT_TIMESTAMP in the ENDS clause.
		/// </summary>
		private MySqlIntervals endsInterval = new MySqlIntervals();

		public MySqlEvent(string name, string owner, IDataConnectionSupport connectionSupport) :
			base(name, owner, connectionSupport)
		{
			ObjectType = "Event";
			Body = "BEGIN" + Environment.NewLine + "END";
		}

		public MySqlEvent(IDataReader reader, IDataConnectionSupport connectionSupport) :
			this(string.Empty, string.Empty, connectionSupport)
		{
			InitializeFromReader(reader);
		}

		[Browsable(false)]
		public override bool CanRename
		{
			get
			{
				return true;
			}
		}

		[ReadOnly(true)]
		public bool DropOnCompletion
		{
			get
			{
				return this.dropOnCompletion;
			}
			set
			{
				this.dropOnCompletion = value;
			}
		}

		[ReadOnly(true)]
		public bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				this.enabled = value;
			}
		}

		[ReadOnly(true)]
		public string Comment
		{
			get
			{
				return this.comment;
			}
			set
			{
				this.comment = value;
			}
		}

		[ReadOnly(true)]
		public bool Recurrent
		{
			get
			{
				return this.recurrent;
			}
			set
			{
				this.recurrent = value;
			}
		}

		[ReadOnly(true)]
		public string Interval
		{
			get
			{
				return this.intervalValue;
			}
			set
			{
				this.intervalValue = value.Trim();
			}
		}

		[ReadOnly(true)]
		public MySqlDateTimeFormats IntervalQuantity
		{
			get
			{
				return this.intervalField;
			}
			set
			{
				this.intervalField = value;
			}
		}

		[ReadOnly(true)]
		public DateTime ExecuteAt
		{
			get
			{
				return this.executeAt;
			}
			set
			{
				this.executeAt = value;
			}
		}

		[ReadOnly(true)]
		public DateTime Starts
		{
			get
			{
				return this.starts;
			}
			set
			{
				this.starts = value;
			}
		}

		[ReadOnly(true)]
		public DateTime Ends
		{
			get
			{
				return this.ends;
			}
			set
			{
				this.ends = value;
			}
		}

		[ReadOnly(true)]
		public string Definer
		{
			get
			{
				return this.definer;
			}
			set
			{
				this.definer = value;
			}
		}

		[Browsable(false)]
		public bool ExecuteAtImmediately
		{
			get
			{
				return this.executeAtImmediately;
			}
			set
			{
				this.executeAtImmediately = value;
			}
		}

		[Browsable(false)]
		public bool StartsImmediately
		{
			get
			{
				return this.startsImmediately;
			}
			set
			{
				this.startsImmediately = value;
			}
		}

		[Browsable(false)]
		public bool EndsImmediately
		{
			get
			{
				return this.endsImmediately;
			}
			set
			{
				this.endsImmediately = value;
			}
		}

		[Browsable(false)]
		public MySqlIntervals EndsInterval
		{
			get
			{
				return this.endsInterval;
			}
			set
			{
				this.endsInterval = value;
			}
		}		

		public override string GetPath(SchemaType schemaType)
		{
			string db;
			if (schemaType == SchemaType.Native)
				db = MySqlNameConverter.Instance.Build(Owner, Name);
			else
				db = Name;

			return String.Format("{1}{0}{2}{0}{3}",
				'\u0001',
				Owner,
				GlossaryRes.Events,
				db);
		}

		/// <summary>
		/// Public properties go through their setters, so Interval is trimmed again. The
		/// endsInterval contents are copied into the destination's existing instance rather than
		/// replacing it.
		/// </summary>
		public override void CopyTo(DbObject o)
		{
			base.CopyTo(o);

			MySqlEvent lDestEvent = (MySqlEvent)o;
			lDestEvent.DropOnCompletion = DropOnCompletion;
			lDestEvent.Enabled = Enabled;
			lDestEvent.Comment = Comment;
			lDestEvent.Recurrent = Recurrent;
			lDestEvent.Interval = Interval;
			lDestEvent.IntervalQuantity = IntervalQuantity;
			lDestEvent.ExecuteAt = ExecuteAt;
			lDestEvent.Starts = Starts;
			lDestEvent.Ends = Ends;
			lDestEvent.Definer = Definer;
			lDestEvent.loaded = loaded;
			endsInterval.CopyTo(lDestEvent.EndsInterval);
			lDestEvent.executeAtImmediately = executeAtImmediately;
			lDestEvent.startsImmediately = startsImmediately;
			lDestEvent.endsImmediately = endsImmediately;
		}

		/// <summary>
		/// Only the "General" section is known, and it performs a full CopyTo; any other entry in
		/// data is ignored.
		/// </summary>
		public override void PartialCopyTo(DbObject dbobject, params string[] data)
		{
			MySqlEvent lDestEvent = dbobject as MySqlEvent;
			foreach (string s in data)
			{
				switch (s)
				{
					case "General":
						CopyTo(lDestEvent);
						break;
				}
			}
		}

		protected override void DoDescribe(bool force)
		{
			if (!force && loaded)
				return;
			
			ServiceManager.Wait.Start();
			IDataReader reader = null;
			try
			{
				// Schema and name are matched case-insensitively through LOWER, and both values
				// have their quotes doubled so they fit inside the literals.
				string sqlText = string.Format("SELECT * FROM information_schema.events WHERE {0} ORDER BY event_name",
					string.Format("LOWER(event_schema) = LOWER('{0}') AND LOWER(event_name) = LOWER('{1}')",
						MySqlNameConverter.Instance.DoubleStringQuote(Owner),
						MySqlNameConverter.Instance.DoubleStringQuote(Name)
						));
				reader = QueryHelper.ExecuteReader(ConnectionSupport, sqlText);

				if (reader.Read())
					InitializeFromReader(reader);
				else
				{
					// This parses as (one-time and AT CURRENT_TIMESTAMP) or (recurring, starting
					// and ending immediately, with Ends still DateTime.MinValue). An event with
					// such a schedule can already be gone from the server, so it is dropped from
					// the object manager and no NotExistedException is raised.
					if (!Recurrent && ExecuteAtImmediately || Recurrent && StartsImmediately && EndsImmediately && Ends.Ticks == 0)
					{
						((DbObjectManager) ConnectionSupport.DbObjectManager).RemoveObject(this);
						return;
					}

					throw new NotExistedException(Name);
				}
				loaded = true;

				ConnectionSupport.DbObjectManager.SetObjectCacheState(this, CacheItemState.Described);
			}
			finally
			{
				if (reader != null)
					reader.Close();
				ServiceManager.Wait.Stop();
			}
		}

		public override DbObjectState GetObjectState()
		{
			IDataReader reader = null;
			DbObjectState result = DbObjectState.Unknown;
			try
			{
				string sqlText = string.Format("SELECT * FROM information_schema.events WHERE {0} ORDER BY event_name",
					string.Format("LOWER(event_schema) = LOWER('{0}') AND LOWER(event_name) = LOWER('{1}')",
					MySqlNameConverter.Instance.DoubleStringQuote(Owner),
					MySqlNameConverter.Instance.DoubleStringQuote(Name)
					));

				reader = QueryHelper.ExecuteReader(ConnectionSupport, sqlText);
				if (reader.Read())
					result = DbObjectState.Exists;
			} 
			finally 
			{
				if (reader != null)
					reader.Close();

				// Any result other than Exists, including an exception thrown by the query, clears
				// loaded so the next DoDescribe reads the server again.
				if (result != DbObjectState.Exists)
					loaded = false;
			}

			return result;
		}

		public override void InitializeFromReader(IDataReader reader)
		{
			base.InitializeFromReader(reader);

			Owner = reader.GetString(reader.GetOrdinal("EVENT_SCHEMA"));
			Name = reader.GetString(reader.GetOrdinal("EVENT_NAME"));
			
			// a partir de la versión 5.1.12 ha cambiado la forma de recuperar
			// el campo event_definition
			if (ConnectionSupport.ServerVersionNumber >= 50112)
				Body = reader.GetString(reader.GetOrdinal("EVENT_DEFINITION"));
			else
				Body = reader.GetString(reader.GetOrdinal("EVENT_BODY"));

			// Any ON_COMPLETION value other than "PRESERVE" counts as drop-on-completion.
			this.dropOnCompletion = reader.GetString(reader.GetOrdinal("ON_COMPLETION")) != "PRESERVE";
			this.enabled = reader.GetString(reader.GetOrdinal("STATUS")) == "ENABLED";
			this.comment = reader.GetString(reader.GetOrdinal("EVENT_COMMENT"));
			this.definer = reader.GetString(reader.GetOrdinal("DEFINER"));
			this.recurrent = reader.GetString(reader.GetOrdinal("EVENT_TYPE")) == "RECURRING";
			int intervalValueOrdinal = reader.GetOrdinal("INTERVAL_VALUE");
			// A NULL INTERVAL_VALUE, as on a one-time event, leaves the previous value in place.
			if (!reader.IsDBNull(intervalValueOrdinal))
				this.intervalValue = reader.GetString(intervalValueOrdinal);
			// INTERVAL_FIELD is read only for recurring events. A unit that
			// MySqlDateTimeFormatsHelper cannot map makes it throw NotSupportedException, and the
			// unit then falls back to DAY.
			if (this.recurrent)
			{
				try
				{
					string intervalField = reader.GetString(reader.GetOrdinal("INTERVAL_FIELD"));
					this.intervalField = MySqlDateTimeFormatsHelper.GetByFormat(intervalField);
				}
				catch (NotSupportedException)
				{
					this.intervalField = MySqlDateTimeFormats.DAY;
				}
			}

			// A non-DateTime value, such as DBNull, is stored as DateTime.MinValue with the
			// immediate flag set. That pairing is what DoDescribe tests through Ends.Ticks == 0.
			object value = reader.GetValue(reader.GetOrdinal("EXECUTE_AT"));
			if (value is DateTime)
			{
				this.executeAt = (DateTime)value;		
				this.executeAtImmediately = false;
			}
			else
			{
				this.executeAt = DateTime.MinValue;
				this.executeAtImmediately = true;
			}

			value = reader.GetValue(reader.GetOrdinal("STARTS"));
			if (value is DateTime)
			{
				this.starts = (DateTime)value;		
				this.startsImmediately = false;
			}
			else
			{
				this.starts = DateTime.MinValue;
				this.startsImmediately = true;
			}

			value = reader.GetValue(reader.GetOrdinal("ENDS"));
			if (value is DateTime)
			{
				this.ends = (DateTime)value;		
				this.endsImmediately = false;
			}
			else
			{
				this.ends = DateTime.MinValue;
				this.endsImmediately = true;
			}

			// The server reports the end only as an absolute time, so any relative end interval
			// left from an earlier edit is discarded.
			endsInterval.Clear();
		}

		public override string GetRenameText(string newName)
		{
			return String.Format("ALTER EVENT {0} RENAME TO {1}.{2};",
				FullName,
				MySqlNameConverter.Instance.Validate(Owner),
				MySqlNameConverter.Instance.Validate(newName));
		}

		public override string GetDropText(IOptionGroup options)
		{
			return "DROP EVENT " + FullName + ";";
		}

		public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
		{
			return GetSqlText(false, (MySqlEvent) originalObject, options);
		}

		public override string GetDdlText(IOptionGroup options)
		{
			return GetSqlText(true, null, options);
		}

		/// <summary>
		/// Writes the time to the second inside single quotes; fractional seconds are dropped.
		/// </summary>
		private static string ToSql(DateTime value) 
		{
			return "'" + value.ToString("yyyy-MM-dd HH:mm:ss") + "'";
		}

		/// <summary>
		/// With create true, srcEvent may be null, because every comparison with srcEvent sits
		/// behind a short-circuited create test. In alter mode each clause is written only when it
		/// differs from srcEvent, and an empty string means there is nothing to change.
		/// </summary>
		private string GetSqlText(bool create, MySqlEvent srcEvent, IOptionGroup options) 
		{
			StringBuilder sb = new StringBuilder();

			int alterStart = 0;
			if (create) 
			{
				sb.Append("CREATE EVENT " + FullName);
			}
			else 
			{
				// A rename becomes its own ALTER EVENT ... RENAME TO statement, and alterStart
				// records where the later clauses begin.
				if (FullName != srcEvent.FullName) 
				{
					sb.Append("ALTER EVENT " + srcEvent.FullName).Append(Environment.NewLine);
					sb.Append("\tRENAME TO " + FullName + ";");
					alterStart = sb.Length;
				}
			}

			// Any change to the schedule forces the whole ON SCHEDULE clause to be rewritten.
			if (create || 
				recurrent != srcEvent.Recurrent || intervalValue != srcEvent.Interval || intervalField != srcEvent.IntervalQuantity || 
				executeAt != srcEvent.ExecuteAt || starts != srcEvent.Starts || ends != srcEvent.Ends || 
				endsInterval.Intervals != srcEvent.EndsInterval.Intervals || 
				executeAtImmediately != srcEvent.ExecuteAtImmediately || startsImmediately != srcEvent.StartsImmediately || endsImmediately != srcEvent.EndsImmediately)
			{
				sb.Append(Environment.NewLine);
				if (!Recurrent)
					sb.Append("\tON SCHEDULE AT " + (executeAtImmediately ? "CURRENT_TIMESTAMP" : ToSql(executeAt)));
				else 
				{
					sb.Append("\tON SCHEDULE EVERY " + Interval + " " + IntervalQuantity);
				
					// On create, STARTS is written only for a fixed start time. On alter, it is
					// written whenever the start flag or start time differs.
					if (create && !startsImmediately || 
						!create && (startsImmediately != srcEvent.StartsImmediately || starts != srcEvent.Starts))
						sb.Append(" STARTS " + (startsImmediately ? "CURRENT_TIMESTAMP" : ToSql(starts)));
				
					// On create, ENDS is written for a fixed end time, or for an immediate end
					// that has a non-empty endsInterval.
					if (create && (!endsImmediately || endsImmediately && endsInterval.ToString() != string.Empty) ||
						!create && (endsImmediately != srcEvent.EndsImmediately || endsInterval.Intervals != srcEvent.EndsInterval.Intervals || ends != srcEvent.Ends))
						sb.Append(" ENDS " + (endsImmediately ? "CURRENT_TIMESTAMP" + endsInterval.Intervals : ToSql(ends)));
				}
			}

			if (create && !dropOnCompletion || 
				!create && dropOnCompletion != srcEvent.DropOnCompletion)
			{
				sb.Append(Environment.NewLine);
				if (dropOnCompletion)
					sb.Append("\tON COMPLETION NOT PRESERVE");
				else
					sb.Append("\tON COMPLETION PRESERVE");
			}

			if (create && !Enabled || 
				!create && enabled != srcEvent.Enabled)
			{
				sb.Append(Environment.NewLine);
				if (Enabled)
					sb.Append("\tENABLE");
				else
					sb.Append("\tDISABLE");
			}

			if (create && Comment != string.Empty || 
				!create && Comment != srcEvent.Comment)
			{
				sb.Append(Environment.NewLine);
				sb.Append("\tCOMMENT '" + MySqlNameConverter.Instance.DoubleStringQuote(comment) + "'");
			}

			if (create || Body != srcEvent.Body)
			{
				sb.Append(Environment.NewLine);
				sb.Append("\tDO " + Environment.NewLine + Body);
			}

			// This puts "ALTER EVENT <new name>" in front of the changed clauses. For example,
			// after a rename the text is the rename statement, then a second ALTER EVENT with the
			// clauses. With no rename, alterStart is 0 and the header goes at the front. If no
			// clause was added, nothing is inserted.
			if (!create && sb.Length > alterStart) 
				sb.Insert(alterStart > 0 ? alterStart : 0, Environment.NewLine + "ALTER EVENT " + FullName);

			return sb.ToString();
		}

		public override object Clone()
		{
			MySqlEvent lDestEvent = new MySqlEvent(Name, Owner, ConnectionSupport);
			CopyTo(lDestEvent);

			return lDestEvent;
		}

	}
}
