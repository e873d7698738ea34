/*
 * Declares four delegate signatures: a parameterless notification, a string-to-string name
 * mapping, a bool-returning exception handler, and one taking a fatal flag.
 */
using System;
using System.Data.Odbc;
using System.Windows.Forms;
using JallaRel.DbTools.CommonRes;
using JallaRel.DbTools.DbObjects;
using JallaRel.XEditors;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
  internal delegate void ConnectionOpenDelegate();

  internal delegate string ColumnNameHandler(string fieldName);

  internal delegate bool ExceptionHandlerDelegate(Exception e);

  internal delegate void UnlockIDbConnectionHandler(bool isFatal);
}
