/*
 * Registers TIBCConnectForm with the VCL class registry by name from the static constructor; the
 * GetClass check prevents a duplicate registration.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;

namespace JallaRel.IbDac.Units
{
    public sealed class IBCConnectForm
    {
        public static void Initialize()
        {
            if (Classes.GetClass("TIBCConnectForm") == null)
                Classes.RegisterClass(typeof(TIBCConnectForm));
        }
        static IBCConnectForm()
        {
            Initialize();
        }
    }
}
