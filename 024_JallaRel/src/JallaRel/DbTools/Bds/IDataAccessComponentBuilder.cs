/*
 * Declares a builder that serializes a database object into a Windows Forms IDataObject.
 */
using System.Windows.Forms;

namespace JallaRel.DbTools.Bds
{
	internal interface IDataAccessComponentBuilder
	{
		bool IsCurrentDesignerVclDesigner { get; }

		void Serialize(string connectionString, string objectType, string objectName, ref IDataObject dataObject);
	}
}
