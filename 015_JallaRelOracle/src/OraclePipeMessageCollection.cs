/*
 * Holds a typed list of OraclePipeMessage objects on top of CollectionBase. The typed members pass
 * calls through to the inner List, and the protected hooks throw ArgumentException for any value
 * that is not an OraclePipeMessage. This lets the indexer and ToString cast elements without a
 * type check.
 */
using System;
using System.Collections;
using System.Text;

namespace JallaRel.Oracle
{
	public class OraclePipeMessageCollection : CollectionBase
	{
		public override string ToString()
		{
			// Writes each message's text followed by a newline, so the result ends with a newline,
			// and an empty collection gives an empty string.
			StringBuilder str = new StringBuilder();
			foreach (OraclePipeMessage msg in this)
			{
				if (msg != null)
				{
					str.Append(msg.ToString()).Append(Environment.NewLine);
				}
			}
			return str.ToString();
		}
		public OraclePipeMessage this[int index]
		{
			get { return (OraclePipeMessage)List[index]; }
			set { List[index] = value; }
		}

		public int Add(OraclePipeMessage value)
		{
			return List.Add(value);
		}

		public int IndexOf(OraclePipeMessage value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, OraclePipeMessage value)
		{
			List.Insert(index, value);
		}

		public void Remove(OraclePipeMessage value)
		{
			List.Remove(value);
		}

		public bool Contains(OraclePipeMessage value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Each hook repeats the type test for its own operation: insert, remove or replace.
		/// </summary>
		protected override void OnInsert(int index, Object value)
		{
			if (!(value is OraclePipeMessage))
			{
				throw new ArgumentException("value must be of type OraclePipeMessage.", "value");
			}
		}

		protected override void OnRemove(int index, Object value)
		{
			if (!(value is OraclePipeMessage))
			{
				throw new ArgumentException("value must be of type OraclePipeMessage.", "value");
			}
		}

		protected override void OnSet(int index, Object oldValue, Object newValue)
		{
			if (!(newValue is OraclePipeMessage))
			{
				throw new ArgumentException("newValue must be of type OraclePipeMessage.", "newValue");
			}
		}

		/// <summary>
		/// A null value fails the "is" test, so this also rejects null entries.
		/// </summary>
		protected override void OnValidate(Object value)
		{
			if (!(value is OraclePipeMessage))
			{
				throw new ArgumentException("value must be of type OraclePipeMessage.");
			}
		}
	}
}
