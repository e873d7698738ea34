/*
 * Stores named values in an in-memory hashtable that the program shares. Nothing is persisted, and
 * asking to persist a variable throws.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools
{
	public class GlobalsService : IGlobalsService
	{
        private Hashtable _globals;

        #region Constructors

        public GlobalsService()
        {
            _globals = new Hashtable();
        }
        #endregion

        #region IGlobalsService Members

        public object this[string variableName]
        {
            get
            {
                // Reading an unset name throws ArgumentException instead of returning null, so
                // callers can check GetVariableExists first. Setting a value never throws and
                // overwrites any existing value.
                if (!_globals.ContainsKey(variableName))
                    throw new ArgumentException(
                        string.Format("Variable {0} does not exist.",
                        variableName));

                return _globals[variableName];
            }
            set
            {
                _globals[variableName] = value;
            }
        }
        
        public bool GetVariableExists(string variableName)
        {
            return _globals.ContainsKey(variableName);
        }

        public string[] GetVariableNames()
        {
            // Returns a copy of the key names in hashtable order, so later changes do not alter
            // the array.
            string[] variableNames = new string[_globals.Count];
            _globals.Keys.CopyTo(variableNames, 0);
            return variableNames;
        }

        public virtual bool GetVariablePersists(string variableName)
        {
            return false;
        }

        public virtual void SetVariablePersists(string variableName, bool value)
        {
            throw new NotSupportedException();
        }

        public virtual void Unload()
        {
        }

        #endregion
    }
}
