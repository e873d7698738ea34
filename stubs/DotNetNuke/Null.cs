// Stands in for DotNetNuke's Null class (DotNetNuke.Common.Utilities): the "no value" marker of each type.
using System;

namespace DotNetNuke.Common.Utilities
{
    public class Null
    {
        public const int NullInteger = -1;
        public static readonly DateTime NullDate = DateTime.MinValue;
        public const string NullString = "";

        /// <summary>
        /// Returns dbNull when field is null or the marker of its type, else field itself.
        /// </summary>
        public static object GetNull(object field, object dbNull)
        {
            if (field == null || field is int && (int)field == NullInteger || field is DateTime && (DateTime)field == NullDate
                || field is string && (string)field == NullString)
                return dbNull;
            return field;
        }
    }
}
