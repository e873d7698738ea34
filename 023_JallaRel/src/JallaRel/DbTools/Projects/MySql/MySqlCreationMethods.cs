namespace JallaRel.DbTools.Projects.MySql
{
}
