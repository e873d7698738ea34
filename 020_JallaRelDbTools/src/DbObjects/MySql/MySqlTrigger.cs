/*
 * Represents a MySQL trigger that is read from information_schema.triggers and written back as
 * CREATE TRIGGER text. The Owner setter keeps the table owner equal to the trigger's schema,
 * because the trigger always sits in the same schema as its table. When the stored body contains
 * debug trace calls, the Body getter returns a parsed version of it. Any difference from an
 * original trigger is handled by dropping the original and creating this one again.
 */
using System;
using System.Data;
using System.ComponentModel;

using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;

namespace JallaRel.DbTools.DbObjects.MySql
{
	public class MySqlTrigger : DbTrigger
	{
		private const string DefaultBody = "BEGIN\r\nEND";

		private string sqlMode = string.Empty;
		private string definer = string.Empty;
		private bool loaded;

		public MySqlTrigger(string triggerName, string table, string owner, IDataConnectionSupport connectionSupport) :
			base(triggerName, table, owner, connectionSupport)
		{
			this.Body = DefaultBody;
		}

		public MySqlTrigger(IDataReader reader, IDataConnectionSupport connectionSupport) :
			this(string.Empty, string.Empty, string.Empty, connectionSupport)
		{
			InitializeFromReader(reader);
		}

		/// <summary>
		/// The raw text stays in base.Body. When trace calls are present, the getter returns the
		/// syntax parser's compiled source for that text instead, so comparisons and DDL both use
		/// the processed body.
		/// </summary>
		public override string Body
		{
			get
			{
				if (ContainsDebugInfo)
				{
					ICodeSyntaxParser syntaxParser = (ICodeSyntaxParser) ConnectionSupport.Factory.CreateObject("SyntaxParser");
					string result;

					try
					{
						result = syntaxParser.GetCompiledSource(base.Body, false);
					}
					catch (ArgumentException e)
					{
						// The parser's message is used as a format string, filled with the trigger
						// label and this trigger's full name.
						throw new DbToolsException(String.Format(e.Message, GlossaryRes.Trigger, this.FullName));
					}

					return result;
				}

				return base.Body;
			}
		}

		public bool ContainsDebugInfo
		{
			get
			{
				// The search is case-insensitive because the body is lowered first. A match only
				// counts when it starts after the first character.
				return base.Body.ToLower().IndexOf("call cr_debug.trace") > 0;
			}
		}

		[ReadOnly(true)]
		public string SqlMode
		{
			get
			{
				return this.sqlMode;
			}
			set
			{
				this.sqlMode = value;				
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

		[ReadOnly(true)]
		public override string Owner
		{
			get
			{
				return base.Owner;
			}
			// The table owner is set together with Owner, so GetDdlText's ON clause always names a
			// table in the trigger's own schema.
			set
			{
				base.Owner = value;
				base.TableOwner = value;
			}
		}

		[Browsable(false)]
		public override bool CanRename
		{
			get
			{
				return true;
			}
		}

		public override void CopyTo(DbObject o)
		{
			base.CopyTo(o);

			MySqlTrigger trigger = (MySqlTrigger) o;

			trigger.loaded = loaded;
		}

		/// <summary>
		/// Unlike the other readers, this method does not set loaded itself; InitializeFromReader
		/// sets it.
		/// </summary>
		protected override void DoDescribe(bool force)
		{
			if (!force && loaded)
				return;
			
			ServiceManager.Wait.Start();
			IDataReader reader = null;
			try
			{
				string sqlText = string.Format("SELECT * FROM information_schema.triggers WHERE {0} ORDER BY trigger_name",
					string.Format("LOWER(trigger_schema) = LOWER('{0}') AND LOWER(trigger_name) = LOWER('{1}')",
						MySqlNameConverter.Instance.DoubleStringQuote(Owner),
						MySqlNameConverter.Instance.DoubleStringQuote(Name)
						));

				reader = QueryHelper.ExecuteReader(ConnectionSupport, sqlText);
				if (reader.Read())
					InitializeFromReader(reader);
				else
					throw new NotExistedException(Name);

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
				string sqlText = string.Format("SELECT * FROM information_schema.triggers WHERE {0} ORDER BY trigger_name",
					string.Format("LOWER(trigger_schema) = LOWER('{0}') AND LOWER(trigger_name) = LOWER('{1}')",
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

				if (result != DbObjectState.Exists)
					loaded = false;
			}

			return result;
		}

		public override void InitializeFromReader(IDataReader reader)
		{
			base.InitializeFromReader(reader);

			Owner = reader.GetString(reader.GetOrdinal("TRIGGER_SCHEMA"));
			Name = reader.GetString(reader.GetOrdinal("TRIGGER_NAME"));
			Event = reader.GetString(reader.GetOrdinal("EVENT_MANIPULATION"));
			TableName = reader.GetString(reader.GetOrdinal("EVENT_OBJECT_TABLE"));
			TableOwner = Owner;
			// Leading whitespace is trimmed, and the value is assigned to base.Body so it bypasses
			// the debug-processing getter.
			base.Body = reader.GetString(reader.GetOrdinal("ACTION_STATEMENT")).TrimStart();
			Type = reader.GetString(reader.GetOrdinal("ACTION_TIMING"));
			SqlMode = reader.GetString(reader.GetOrdinal("SQL_MODE"));

			// DEFINER is read only when the server version number is at least 50017; otherwise the
			// previous value is kept.
			if (ConnectionSupport.ServerVersionNumber >= 50017)
				this.Definer = reader.GetString(reader.GetOrdinal("DEFINER"));
			
			loaded = true;
		}

		/// <summary>
		/// Full name and table name are compared through MySqlNameConverter.IsEqual, while event,
		/// body, definer and timing must match exactly. Any difference, or an original that is not
		/// a MySqlTrigger, produces the original's drop text followed by full DDL for this trigger.
		/// </summary>
		public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
		{
			MySqlTrigger lSourceTrigger = originalObject as MySqlTrigger;
			if (null == lSourceTrigger ||
				!MySqlNameConverter.Instance.IsEqual(lSourceTrigger.FullName, FullName) ||
				!MySqlNameConverter.Instance.IsEqual(lSourceTrigger.TableName, TableName) ||
				lSourceTrigger.Event != Event ||
				lSourceTrigger.Body != Body ||
				lSourceTrigger.Definer != Definer ||
				lSourceTrigger.Type != Type
				)
				return originalObject.GetDropText(options) + Environment.NewLine + GetDdlText(options);

			return string.Empty;
		}

		public override string GetDdlText(IOptionGroup options)
		{
			// This produces, for example, "CREATE TRIGGER <name> BEFORE INSERT", a newline, then
			// "ON <schema>.<table> FOR EACH ROW BEGIN ... END". Type holds the ACTION_TIMING value
			// and Event holds EVENT_MANIPULATION.
			string sqlText = "CREATE TRIGGER " + FullName + " " + Type + " " + Event + Environment.NewLine +
				"ON " + MySqlNameConverter.Instance.Validate(Owner) + "." + MySqlNameConverter.Instance.Validate(TableName) +
				" FOR EACH ROW " + Body.TrimStart();

			return sqlText;
		}

		public override object Clone()
		{
			MySqlTrigger trigger = new MySqlTrigger(Name, TableName, Owner, ConnectionSupport);
			CopyTo(trigger);

			return trigger;
		}

	}
}
