/*
 * Tells the shared design-time connection list which connection class to use for Oracle.
 * GetConnectionType returns the TOraSession metaclass instance, and the base TDAConnectionList
 * works with that class. The static constructor forces the OraDesign unit's type initializer to
 * run before this class is used.
 */
using global::System.ComponentModel;
using global::System;
using global::Borland.Delphi;
using global::Borland.Vcl;
using global::Borland.Delphi.Units;
using global::JallaRel.Odac;
using global::JallaRel.Dac.Design.Units;
using global::JallaRel.Dac.Design;
namespace JallaRel.Odac{
	namespace Design
	{
			[Borland.Delphi.TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
			public class TOraConnectionList : JallaRel.Dac.Design.TDAConnectionList {/* JallaRel.Odac.Design.OraDesign.TOraConnectionList */
				[return: Borland.Delphi.TAliasTypeAttribute(typeof(JallaRel.Dac.TCustomDAConnection.TCustomDAConnectionClass))]
				protected internal override JallaRel.Dac.TCustomDAConnection.TCustomDAConnectionClass GetConnectionType() {
					JallaRel.Dac.TCustomDAConnection.TCustomDAConnectionClass Result = TOraSession.MetaTOraSession.Instance;
					return Result;
				}
				static TOraConnectionList(){
					// RunClassConstructor runs the OraDesign unit's type initializer once, before
					// any member of this class is reached.
					System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraDesign).TypeHandle);
				}
			} /* TOraConnectionList */
	} // namespace Design
} // namespace JallaRel.Odac
