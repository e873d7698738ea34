using JallaRel.DbTools.CommonRes;
using JallaRel.DbTools.Security;
using System.Windows.Forms;
using VelneNo.Syntax;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.DbObjects
{
}
