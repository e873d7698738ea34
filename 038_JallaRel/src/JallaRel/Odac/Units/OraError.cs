/*
 * Holds error constants and two helpers that always throw. RaiseError throws a plain exception
 * whose message is resolved first, while RaiseOraError throws EOraError carrying a numeric code.
 * The static constructor initializes the units this class depends on, then calls Initialize.
 */
namespace JallaRel.Odac.Units
{
    public sealed class OraError
    {
        /// <summary>
        /// The constants use different types: the first three fit in byte, while the negative
        /// values need sbyte or short.
        /// </summary>
        public const byte erKeyViol = 0;
        public const byte erRequiredFieldMissing = 1;
        public const byte erCheck = 2;
        public const sbyte erLockRecord = -54;
        public const short erParentKeyNotFound = -2291;
        public const short erChildRecordCount = -2292;

        /// <summary>
        /// Runs each listed unit's class constructor in this order, then Initialize, before any
        /// static method here executes.
        /// </summary>
        static OraError()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Borland.Delphi.Units.System).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Borland.Vcl.Units.SysUtils).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Borland.Vcl.Units.Classes).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Borland.Vcl.Units.Db).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.Dac.Units.DBAccess).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraCall).TypeHandle);
            Initialize();
        }

        /// <summary>
        /// Always throws a plain exception that carries no error code. Callers may hand a resource key ("Unit:Name")
        /// as the message: the exception carries the key's text.
        /// </summary>
        public static void RaiseError(string Msg)
        {
            throw new System.Exception(global::Borland.Delphi.Units.System.ResolveResString(Msg));
        }

        /// <summary>
        /// Unlike RaiseError, the message is passed unresolved, the exception keeps ErrorCode for
        /// handlers, and the third argument is null.
        /// </summary>
        public static void RaiseOraError(int ErrorCode, string Msg)
        {
            throw new EOraError(ErrorCode, Msg, null);
        }

        /// <summary>
        /// Empty; the static constructor calls it last, so code added here runs after the units
        /// above are initialized.
        /// </summary>
        public static void Initialize()
        {
        }
    }
}
