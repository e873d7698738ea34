/*
 * Hands a System.Data DataSet to handlers for display, without any sender argument.
 */
namespace JallaRel.DbTools
{
	using System.Data;

	public delegate void ShowDataEventHandler(DataSet dataSet);
}
