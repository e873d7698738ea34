/*
 * Class-reference alias that reports the nested SqlMonitorFactory type as its original type, not
 * TOraSQLMonitor itself.
 */
using System;
using Borland.Delphi;

namespace JallaRel.Odac {
	[TClassRef(typeof(TOraSQLMonitor))]
	public class TOraSQLMonitorClass : TAliasTypeBase {
		public TOraSQLMonitorClass() : base() {
		}

		public Type GetOriginalType() {
			Type __result;
			__result = typeof(TOraSQLMonitor.SqlMonitorFactory);
			return __result;
		}
	}
}
