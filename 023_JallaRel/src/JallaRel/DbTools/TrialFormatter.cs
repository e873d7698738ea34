/*
 * Formats any value as the trial-days message. It ignores the format and argument, filling
 * TrialDaysLeftText with DaysLeft and TrialPeriod.
 */
using System;
using System.Windows.Forms;
using JallaRel.DbTools.Export;
using JallaRel.DbTools.Common;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.DbObjects;
using JallaRel.XUtils;

namespace JallaRel.DbTools 
{
  internal class TrialFormatter : IFormatProvider, ICustomFormatter
  {
    public object GetFormat(Type type)
    {
      // Returning itself for every requested type routes all formatting through Format below.
      return this;
    }

    public string Format(string format, object arg, IFormatProvider formatProvider)
    {
      return string.Format(TrialForm.TrialDaysLeftText, TrialForm.DaysLeft, TrialForm.TrialPeriod);
    }
  }

}
