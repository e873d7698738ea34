using System;
using System.Collections;
using System.Data.Common;

namespace JallaRel.Common
{
	/// <summary>
	/// The parameter list of a command: parameters in order, found by name without regard to case
	/// (with or without their ':' or '@' prefix). Every change tells the command (RefreshCommand).
	/// </summary>
	public abstract class DbParameterBaseCollection : DbParameterCollection
	{
		private readonly ArrayList items = new ArrayList();

		protected abstract Type ItemType();

		protected abstract DbCommandBase GetCommandBase();

		protected virtual void RefreshCommand()
		{
		}

		protected virtual void ValidateParameter(object value)
		{
			if (!ItemType().IsInstanceOfType(value))
				throw new ArgumentException(ErrorMessages.GetString("InvalidParameterType", ItemType()));
		}

		/// <summary>The index of the named parameter; throws when there is none.</summary>
		protected int CheckName(string parameterName)
		{
			int index = IndexOf(parameterName);
			if (index < 0)
				throw new IndexOutOfRangeException(ErrorMessages.GetString("ParameterNotFound", parameterName));
			return index;
		}

		private static string BareName(string name)
		{
			return name != null && name.Length > 0 && (name[0] == ':' || name[0] == '@') ? name.Substring(1) : name;
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override object SyncRoot
		{
			get { return items.SyncRoot; }
		}

		public override int Add(object value)
		{
			ValidateParameter(value);
			int index = items.Add(value);
			RefreshCommand();
			return index;
		}

		public override void AddRange(Array values)
		{
			foreach (object value in values)
				ValidateParameter(value);
			items.AddRange(values);
			RefreshCommand();
		}

		public override void Clear()
		{
			items.Clear();
			RefreshCommand();
		}

		public override bool Contains(object value)
		{
			return items.Contains(value);
		}

		public override bool Contains(string value)
		{
			return IndexOf(value) >= 0;
		}

		public override void CopyTo(Array array, int index)
		{
			items.CopyTo(array, index);
		}

		public override IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}

		protected override DbParameter GetParameter(int index)
		{
			return (DbParameter)items[index];
		}

		protected override DbParameter GetParameter(string parameterName)
		{
			return (DbParameter)items[CheckName(parameterName)];
		}

		public override int IndexOf(object value)
		{
			return items.IndexOf(value);
		}

		public override int IndexOf(string parameterName)
		{
			string name = BareName(parameterName);
			for (int i = 0; i < items.Count; i++)
				if (string.Compare(BareName(((DbParameter)items[i]).ParameterName), name, StringComparison.OrdinalIgnoreCase) == 0)
					return i;
			return -1;
		}

		public override void Insert(int index, object value)
		{
			ValidateParameter(value);
			items.Insert(index, value);
			RefreshCommand();
		}

		public override void Remove(object value)
		{
			items.Remove(value);
			RefreshCommand();
		}

		public override void RemoveAt(int index)
		{
			items.RemoveAt(index);
			RefreshCommand();
		}

		public override void RemoveAt(string parameterName)
		{
			RemoveAt(CheckName(parameterName));
		}

		protected override void SetParameter(int index, DbParameter value)
		{
			ValidateParameter(value);
			items[index] = value;
			RefreshCommand();
		}

		protected override void SetParameter(string parameterName, DbParameter value)
		{
			SetParameter(CheckName(parameterName), value);
		}
	}

	/// <summary>The command base of the provider.</summary>
	public abstract class DbCommandBase : DbCommand
	{
		/// <summary>Called when the text or the parameters change: a prepared form no longer holds.</summary>
		internal virtual void ChangeCommand()
		{
		}
	}
}
