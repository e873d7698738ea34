/*
 * Holds the string constants for the PostgreSQL provider. They cover error identifiers, SQL
 * command keywords, server severity and state strings, format patterns for point, path and circle
 * values, and the type names used to spell data types in SQL.
 */
using System.Resources;
namespace JallaRel.PostgreSql
{
	using JallaRel.Common;
	/// <summary>
	/// Derives from ErrorMessages, so its inherited members and the constants below are reached
	/// through one type. The class itself adds only constants.
	/// </summary>
	internal class PgSqlConstants : ErrorMessages
	{
		/// <summary>
		/// These are identifiers passed on as error names, not display text.
		/// </summary>
		internal const string InvalidProtocolError = "InvalidProtocol";
		internal const string InvalidProtocolValueError = "InvalidProtocolValue";
		internal const string InvalidUpdateStatusError = "Invald_Update_Status";
		/// <summary>
		/// Upper-case SQL command keywords.
		/// </summary>
		internal const string InsertCommand = "INSERT";
		internal const string DeleteCommand = "DELETE";
		internal const string UpdateCommand = "UPDATE";
		internal const string MoveCommand = "MOVE";
		/// <summary>
		/// Fixed English wording for the two FetchAll checks, kept side by side.
		/// </summary>
		internal const string FetchAllMustBeFalseMessage = "FetchAll must be False";
		internal const string FetchAllMustBeTrueMessage = "FetchAll must be True";
		/// <summary>
		/// This is a key name prefixed with the command class name, not a size value.
		/// </summary>
		internal const string FetchSizeKey = "PgSqlCommand_FetchSize";
		internal const string ConnectionFailureState = "CONNECTION FAILURE";
		internal const string ConnectionBusyState = "CONNECTION BUSY";
		/// <summary>
		/// A five-character SQLSTATE code kept as a string, because SQLSTATE codes are alphanumeric
		/// and the leading zero must survive.
		/// </summary>
		internal const string ConnectionFailureSqlState = "08006";
		/// <summary>
		/// Severity words as servers report them in error and notice messages. ERROR, FATAL and
		/// PANIC mark errors, and the rest mark informational messages.
		/// </summary>
		internal const string SeverityError = "ERROR";
		internal const string SeverityFatal = "FATAL";
		internal const string SeverityPanic = "PANIC";
		internal const string SeverityWarning = "WARNING";
		internal const string SeverityNotice = "NOTICE";
		internal const string SeverityDebug = "DEBUG";
		internal const string SeverityInfo = "INFO";
		internal const string SeverityLog = "LOG";
		internal const string InfinityLiteral = "infinity";
		internal const string PeriodSeparator = ".";
		/// <summary>
		/// Patterns for string.Format, where {0} and {1} take the two halves. For example,
		/// PointFormat with 1 and 2 gives "(1,2)" and CircleFormat gives "&lt;1,2&gt;".
		/// </summary>
		internal const string ClosedPathFormat = "({0},{1})";
		internal const string PointFormat = "({0},{1})";
		internal const string CoordinatePairFormat = "{0},{1}";
		internal const string CircleFormat = "<{0},{1}>";
		/// <summary>
		/// Type names as written in SQL. Multi-word names such as "double precision" keep their
		/// spaces, so they cannot be matched word by word.
		/// </summary>
		internal const string BigIntTypeName = "bigint";
		internal const string BitTypeName = "bit";
		internal const string BooleanTypeName = "boolean";
		internal const string BoxTypeName = "box";
		internal const string ByteaTypeName = "bytea";
		internal const string CharTypeName = "char";
		internal const string CidrTypeName = "cidr";
		internal const string CircleTypeName = "circle";
		internal const string DateTypeName = "date";
		internal const string DoublePrecisionTypeName = "double precision";
		internal const string InetTypeName = "inet";
		internal const string IntegerTypeName = "integer";
		internal const string IntervalTypeName = "interval";
		internal const string LineTypeName = "line";
		internal const string LsegTypeName = "lseg";
		internal const string MacAddrTypeName = "macaddr";
		internal const string MoneyTypeName = "money";
		internal const string NumericTypeName = "numeric";
		internal const string PathTypeName = "path";
		internal const string PointTypeName = "point";
		internal const string PolygonTypeName = "polygon";
		internal const string RealTypeName = "real";
		internal const string SmallIntTypeName = "smallint";
		internal const string TextTypeName = "text";
		internal const string TimeTypeName = "time";
		internal const string TimestampTypeName = "timestamp";
		internal const string TimestampTzTypeName = "timestamp with time zone";
		internal const string TimeTzTypeName = "time with time zone";
		internal const string BitVaryingTypeName = "bit varying";
		internal const string VarCharTypeName = "varchar";
		internal const string CompositeTypeName = "composite";
		internal const string ParameterMissingMessage = "ParameterMissing";
		internal const string ReturnValueName = "returnvalue";
		internal const string NotifyMessageName = "NotifyMessage";
	}
}
