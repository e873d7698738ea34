using JallaRel.DbTools;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Security.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Data.Oracle;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;


namespace JallaRel.DbTools.DbObjects.Oracle
{
	// Делегат сообщения об изменении колонки
	public delegate void ColumnChangedEventHandler(DbColumn column);
}
