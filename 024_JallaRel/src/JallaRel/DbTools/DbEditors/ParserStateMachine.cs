using System.Diagnostics.CodeAnalysis;

namespace JallaRel.DbTools.DbEditors
{
}
