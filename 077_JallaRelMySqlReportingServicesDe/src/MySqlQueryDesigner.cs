/*
 * Picks the query designer setup from the command type: text uses InitQueryDesigner, while stored
 * procedures and table-direct share the stored-procedure designer.
 */
using Microsoft.ReportingServices.QueryDesigners;
using Microsoft.ReportingServices.DataProcessing;

namespace JallaRel.MySql.ReportingServices.Design
{
	public class MySqlQueryDesigner : VDTQueryDesigner
	{
		#region Methods

		public override bool InitializeQueryDesigner()
		{
			// With no command, setup fails at once.
			if (m_command == null)
			{
				return false;
			}
			switch (m_command.CommandType)
			{
				case CommandType.Text:
					return (this.InitQueryDesigner());
				case CommandType.StoredProcedure:
				case CommandType.TableDirect:
					return base.InitializeStoredProcQueryDesigner();
			}
			// Any other command type also reports failure.
			return false;
		}

		#endregion
	}
}
