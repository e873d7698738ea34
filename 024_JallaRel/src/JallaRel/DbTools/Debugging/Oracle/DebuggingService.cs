using JallaRel.DbTools.Data;
using JallaRel.Oracle;
using System.Diagnostics.CodeAnalysis;

namespace JallaRel.DbTools.Debugging.Oracle
{
}
