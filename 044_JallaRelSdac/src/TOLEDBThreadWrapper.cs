/*
 * Wraps the CR thread for OLE DB work. It copies an EOLEDBError into the stored exception with its
 * code and details, and sends every other exception to the base class.
 */
using System;
using Borland.Vcl;
using Borland.Delphi.Units;
using Borland.Delphi;

namespace JallaRel.Sdac {
	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBAccess")]
	public class TOLEDBThreadWrapper : TCRThreadWrapper {
		protected internal override void DoException(System.Exception E) {
			if (E is EOLEDBError) {
				if (FException != null) {
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\OLEDBAccess.pas", 2376);
				}
				
				// The copy is a new EOLEDBError object that takes the code and message first, then
				// everything else through Assign.
				this.FException = new EOLEDBError(((EOLEDBError)E).ErrorCode, ((System.Exception)((EOLEDBError)E)).Message);
				
				((EOLEDBError)FException).Assign(((EOLEDBError)E));
			} else {
				base.DoException(E);
			}
		}

		/// <summary>
		/// Forces the OLEDBAccess unit's static initialization to run before this type is used.
		/// </summary>
		static TOLEDBThreadWrapper() {
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.OLEDBAccess).TypeHandle);
		}

		public TOLEDBThreadWrapper(TCRThread.al ThreadClass, bool CreateSuspended) : base(ThreadClass, CreateSuspended) {
		}
	}
}
