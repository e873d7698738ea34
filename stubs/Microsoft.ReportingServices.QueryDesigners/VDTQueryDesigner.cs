// Stands in for the Report Designer's VDTQueryDesigner (Microsoft.ReportingServices.QueryDesigners): the query designer a
// data extension's designer derives from. The designer host sets the command; here the designers start without a window.
using Microsoft.ReportingServices.DataProcessing;

namespace Microsoft.ReportingServices.QueryDesigners
{
    public class VDTQueryDesigner
    {
        /// <summary>The query's command, set by the designer host.</summary>
        protected IDbCommand m_command;

        public virtual bool InitializeQueryDesigner()
        {
            return InitQueryDesigner();
        }

        /// <summary>Starts the text query designer.</summary>
        protected bool InitQueryDesigner()
        {
            return true;
        }

        /// <summary>Starts the stored procedure designer.</summary>
        protected bool InitializeStoredProcQueryDesigner()
        {
            return true;
        }
    }
}
