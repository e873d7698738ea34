/*
 * Splits an Oracle server string of the form host:port:service into its three parts, and joins the
 * three parts back into such a string. Both methods are static and take the metaclass as Self
 * without using it. Splitting a string that MakeConnStr produced gives back the same parts; for
 * example "h::ORCL" yields host "h", an empty port and service "ORCL".
 */
using global::System.Collections;
using global::System;
using global::Borland.Delphi;
using global::JallaRel.Odac;
using global::Borland.Delphi.Units;
using global::Borland.Vcl.Units;
using global::Borland.Vcl;
using global::JallaRel.Dac;
using global::JallaRel.Dac.Design;
using global::JallaRel.Odac.Design.Units;
using global::System.Resources;
using global::JallaRel.Dac.Design.Units;
namespace JallaRel.Odac{
	namespace Design
	{
			[Borland.Delphi.TUnitNameAttribute("JallaRel.Odac.Design.OraDesignUtils")]
			public partial class TOraDesignUtilsAlias : JallaRel.Dac.Design.TDADesignUtilsAlias {/* JallaRel.Odac.Design.OraDesignUtils.TOraDesignUtilsAlias */
				
				[Borland.Delphi.TMethodAttribute(4u)]
				public static void DivConnStr(TOraDesignUtilsAlias.MetaTOraDesignUtilsAlias Self, string Server, ref string Service, ref string Port, ref string Host) {
					string TempServer = "";
					int Pos = 0;
					// All three outputs are cleared first, so an empty or null Server returns
					// three empty strings.
					Host = "";
					Port = "";
					Service = "";
					TempServer = Server;
					if (!string.IsNullOrEmpty(TempServer)) {
						Pos = Borland.Delphi.Units.System.Pos(":", TempServer);
						if (Pos > 0) {
							if (Pos > 1) {
								Host = TempServer.Substring(0, Pos - 1);
							}
							TempServer = TempServer.Substring(Pos);
							Pos = Borland.Delphi.Units.System.Pos(":", TempServer);
							string PortString = "";
							if (Pos > 0) {
								PortString = TempServer.Substring(0, Pos - 1);
								TempServer = TempServer.Substring(Pos);
								if (!string.IsNullOrEmpty(TempServer)) {
									Service = TempServer;
								}
							}
							else {
								PortString = TempServer;
							}
							if (!string.IsNullOrEmpty(PortString)) {
								try {
									// Converting to an integer and back normalizes the port, so
									// "01521" becomes "1521". Text that is not an integer raises
									// "Invalid port" in place of the conversion error.
									Port = Borland.Vcl.Units.SysUtils.IntToStr(Borland.Vcl.Units.SysUtils.StrToInt(PortString));
								} catch (System.Exception){
									throw new System.Exception("Invalid port");
								}
							}
						}
						else {
							if (!string.IsNullOrEmpty(TempServer)) {
								Host = TempServer;
							}
						}
					}
				}
				[Borland.Delphi.TMethodAttribute(4u)]
				public static string MakeConnStr(TOraDesignUtilsAlias.MetaTOraDesignUtilsAlias Self, [System.Runtime.InteropServices.In] string Service, [System.Runtime.InteropServices.In] string Port, [System.Runtime.InteropServices.In] string Host) {
					string Result = "";
					Result = Service;
					if (!string.IsNullOrEmpty(Result)) {
						Result = ":" + Result;
					}
					Result = Port + Result;
					if (!string.IsNullOrEmpty(Result)) {
						Result = ":" + Result;
					}
					Result = Host + Result;
					return Result;
				}
				static TOraDesignUtilsAlias(){
					System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraDesignUtils).TypeHandle);
				}
				public TOraDesignUtilsAlias() : base() {
				}
			} /* TOraDesignUtilsAlias */
	} // namespace Design
} // namespace JallaRel.Odac
