using System;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac.Units {
    /// <summary>
    /// Helper class for throwing a variety of exception flavors.
    /// </summary>
    public sealed class IBCError {
        /// <summary>
        /// Integrity constraint violation.
        /// </summary>
        public const uint isc_integ_fail = 335544342;
        /// <summary>
        /// Duplicate key violation.
        /// </summary>
        public const uint isc_no_dup = 335544349;
        /// <summary>
        /// Unique key violation.
        /// </summary>
        public const uint isc_unique_key_violation = 335544665;
        /// <summary>
        /// Deadlock detected.
        /// </summary>
        public const uint isc_deadlock = 335544336;
        /// <summary>
        /// Lock conflict on no wait transaction.
        /// </summary>
        public const uint isc_lock_conflict = 335544345;
        /// <summary>
        /// Segment failure (usually BLOB width exceeded).
        /// </summary>
        public const uint isc_segment = 335544366;
        /// <summary>
        /// Network error.
        /// </summary>
        public const uint isc_network_error = 335544721;
        /// <summary>
        /// Connection lost in middle of operation.
        /// </summary>
        public const uint isc_lost_db_connection = 335544741;
        /// <summary>
        /// Operation attempted on broken connection.
        /// </summary>
        public const uint isc_conn_lost = 335544648;

        /// <summary>
        /// Static constructor.
        /// </summary>
        static IBCError() {
            // gf has an empty body, so this call only gives the type a static constructor; calling
            // gf from elsewhere forces that constructor to have run first.
            gf();
        }
        
        /// <summary>
        /// Raises a general exception.
        /// </summary>
        /// <param name="Msg">The exception message.</param>
        public static void RaiseError(String Msg) {
            // Always throws, so control never returns to the caller. The plain Exception carries
            // no server code, so callers can only tell it apart from EIBCError by type.
            throw new Exception(Borland.Delphi.Units.System.ResolveResString(Msg));
        }
        
        /// <summary>
        /// Raises a Interbase exception.
        /// </summary>
        /// <param name="ErrorCode">The primary error code (as returned by GetIBErrorCodes).</param>
        /// <param name="ErrorNumber">The error number (as returned by isc_sqlcode).</param>
        /// <param name="ErrorMsg">The error message (as returned by isc_interpret)</param>
        /// <param name="SQLErrorMsg">The SQL error message (as returned by isc_sql_interpret).</param>
        public static void RaiseIBCError(int ErrorCode, int ErrorNumber, String ErrorMsg, String SQLErrorMsg) {
            // Always throws. EIBCError keeps the code and number beside both messages, so callers
            // can compare ErrorCode with the constants above, such as isc_deadlock or
            // isc_lock_conflict, to choose a retry.
            throw new EIBCError(ErrorCode, ErrorNumber, ErrorMsg, SQLErrorMsg);
        }
        
        /// <summary>
        /// Static constructor invokation.
        /// </summary>
        public static void gf() {
        }
    }
}
