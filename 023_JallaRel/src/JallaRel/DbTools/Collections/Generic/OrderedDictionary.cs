namespace JallaRel.DbTools.Collections.Generic
{
}
