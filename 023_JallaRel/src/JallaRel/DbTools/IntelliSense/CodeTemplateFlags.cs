using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Xml;
using System.Xml.Schema;

using VelneNo.Syntax;


namespace JallaRel.DbTools.IntelliSense
{
}
