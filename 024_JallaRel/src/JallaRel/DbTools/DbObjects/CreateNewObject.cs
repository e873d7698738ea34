/*
 * Declares a callback that receives the DDL text of a new object.
 */
namespace JallaRel.DbTools.DbObjects
{
	internal delegate void CreateNewObject(string ddlText);
}
