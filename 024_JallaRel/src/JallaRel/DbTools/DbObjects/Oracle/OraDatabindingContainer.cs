using JallaRel.Oracle;

using System.ComponentModel.Design;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.HtmlRendering;

namespace JallaRel.DbTools.DbObjects.Oracle
{
}
