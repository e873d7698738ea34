using System;
using System.Collections;
using JallaRel.XBars;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Generic implementation of <see cref="IGlobalsService"/>.
	/// </summary>
	public class GlobalsService
		: IGlobalsService
	{
		/// <summary>
		/// Keys are case-sensitive variable names; a null name makes Hashtable throw
		/// ArgumentNullException.
		/// </summary>
		Hashtable _variables;
		
		/// <summary>
		/// Creates a new instance of <see cref="GlobalsService"/>.
		/// </summary>
		public GlobalsService()
		{
			_variables = new Hashtable();
		}
		
		#region IGlobalsService members

		/// <summary>
		///  Retrieves the global variable with the specified name.
		/// </summary>
		/// <value>The value of global variable.</value>
		/// <exception cref="ArgumentException">Variable with the specified name does not exists.</exception>
		public object this[string variableName]
		{
			// Reading a missing name throws instead of returning null, so callers check
			// GetVariableExists first.
			get
			{
				if (_variables.ContainsKey(variableName))
					return _variables[variableName];
				else
					throw new ArgumentException(String.Format("Variable {0} does not exist.", variableName));
			}
			// Setting a name either adds a variable or replaces the existing value; storing null
			// keeps the name present.
			set
			{
				_variables[variableName] = value;
			}
		}

		/// <summary>
		/// Retrieves whether a variable with the specified name exists.
		/// </summary>
		/// <param name="variableName">Variable's name.</param>
		/// <returns><b>true</b> if variable with the given name exists; otherwise <b>false</b>.</returns>
		public bool GetVariableExists(string variableName)
		{
			return _variables.ContainsKey(variableName);
		}

		/// <summary>
		/// Retrieves an array of variable names.
		/// </summary>
		/// <returns>An array of variable names.</returns>
		public string[] GetVariableNames()
		{
			
			// The order of the returned names follows the Hashtable and is not sorted or stable
			// between calls.
			string[] names=new string[_variables.Count];
			_variables.Keys.CopyTo(names,0);
			return names;
		}

		/// <summary>
		/// Retrieves whether a variable value is persisted in the VS Solution.
		/// </summary>
		/// <param name="variableName">Variable's name.</param>
		/// <returns><b>true</b> if the variable is persisted; otherwise <b>false</b>.</returns>
		public virtual bool GetVariablePersists(string variableName)
		{
			// This base store keeps values in memory only, so nothing is reported as persisted.
			return false;
		}

		/// <summary>
		/// Sets whether a variable should be persisted on the VS Solution.
		/// </summary>
		/// <param name="variableName">Variable's name.</param>
		/// <param name="value"><b>true</b> if the variable should persisted; otherwise <b>false</b>.</param>
		public virtual void SetVariablePersists(string variableName, bool value)
		{
			throw new NotImplementedException();
		}

		public virtual void Unload()
		{
		}

		#endregion
	}
}
