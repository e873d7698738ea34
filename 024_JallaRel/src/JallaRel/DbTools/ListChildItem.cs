using System.ComponentModel.Design;

namespace JallaRel.DbTools
{
}
