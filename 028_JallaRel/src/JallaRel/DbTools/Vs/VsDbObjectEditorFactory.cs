using System;
using JallaRel.DbTools.Designer;

namespace JallaRel.DbTools.Vs {
	/// <summary>
	/// Fábrica de editores de entidades da base de dados
	/// </summary>
	[System.Runtime.InteropServices.Guid("0CE289DA-75B1-429c-8FB7-EC46015C2CFE")]
	internal class VsDbObjectEditorFactory : VsBaseEditorFactory {
		/// <summary>
		/// Construtor
		/// </summary>
		public VsDbObjectEditorFactory() {
		}
	}
}
