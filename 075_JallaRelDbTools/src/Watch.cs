using System;

namespace JallaRel.DbTools 
{
	/// <summary>
	/// Informace o jednom watchi
	/// </summary>
	[Serializable]
	public class Watch 
	{
		private string expression;
		private string val;
		/// <summary>
		/// Defaults to true, so a new watch counts as valid until marked otherwise.
		/// </summary>
		private bool isCorrect = true;

		/// <summary>
		/// Vytvoří nový watch
		/// </summary>
		/// <param name="expression">Programovací výraz</param>
		public Watch(string expression)
		{
			// Value stays null until set.
			this.expression = expression;
		}

		/// <summary>
		/// Hodnota watche
		/// </summary>
		public string Value 
		{
			get { return val; }
			set { val = value; }
		}

		/// <summary>
		/// Výraz watche
		/// </summary>
		public string Expression 
		{
			get { return expression; }
			set { expression = value; }
		}
		/// <summary>
		/// If watch expression is valid PL/SQL.
		/// </summary>
		public bool IsCorrect 
		{
			get { return isCorrect; }
			set { isCorrect = value; }
		}
	}
}
