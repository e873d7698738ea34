using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Commands;
using JallaRel.Oracle;
using JallaRel.XEditors;
using JallaRel.XData;
using JallaRel.DbTools.Base;

namespace JallaRel.DbTools.Commands
{
}
