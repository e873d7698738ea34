using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// An entry of the error list: where the error stands and which provider reported it.
	/// </summary>
	public class Error : IError
	{
		private IErrorProvider errorProvider;
		private ErrorCategory category;
		private string description;
		private string moniker;
		private int line;
		private int column;
		private int character;
		private Guid provider;
		private object tag;

		public Error(IErrorProvider errorProvider, ErrorCategory category, string description, string moniker,
			int line, int column, int character)
		{
			this.errorProvider = errorProvider;
			this.category = category;
			this.description = description;
			this.moniker = moniker;
			this.line = line;
			this.column = column;
			this.character = character;
		}

		public ErrorCategory Category { get { return category; } }
		public int Character { get { return character; } }
		public int Column { get { return column; } }
		public IErrorProvider ErrorProvider { get { return errorProvider; } set { errorProvider = value; } }
		public string Description { get { return description; } }
		public int Line { get { return line; } }
		public string Moniker { get { return moniker; } set { moniker = value; } }
		public Guid Provider { get { return provider; } set { provider = value; } }
		public object Tag { get { return tag; } set { tag = value; } }
	}
}
