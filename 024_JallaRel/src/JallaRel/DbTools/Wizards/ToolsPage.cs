using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using JallaRel.XUtils;
using JallaRel.XBars;
using JallaRel.DbTools;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Base;
using JallaRel.DbTools.UserObjects;
using JallaRel.DbTools.Vs;
using JallaRel.ComponentModel.Design;

namespace JallaRel.DbTools.Wizards
{
}
