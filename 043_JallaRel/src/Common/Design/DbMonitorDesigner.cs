/*
 * Adds a verb that launches an external monitor program when its path is found under a fixed key
 * in the current user's registry. The path is read on first use and cached in a static field.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.ComponentModel.Design;
using Microsoft.Win32;

namespace JallaRel.Common.Design
{
  public class DbMonitorDesigner : CRComponentDesigner
  {
    private static string monitorLocation = null;
    private const string DB_MONITOR_REG_KEY = @"Software\JallaRel\DBMonitor";
    private const string LOCATION_VALUE_NAME = "Self";

    public static bool IsDbMonitorInstalled()
    {
      return !Utils.IsEmpty(MonitorLocation);
    }

    public static string MonitorLocation
    {
      get
      {
        // The registry is read again on each access until a path is cached. After that, later
        // changes to the key are not picked up.
        if (Utils.IsEmpty(monitorLocation))
        {
          RegistryKey key = Registry.CurrentUser.OpenSubKey(DB_MONITOR_REG_KEY);

          if (key != null)
            monitorLocation = (string) key.GetValue(LOCATION_VALUE_NAME);
        }

        return monitorLocation;
      }
    }

    #region Verbs

    private const string RUN_DB_MONITOR = "Run DBMonitor";
    
    protected override void CreateVerbs(DesignerVerbCollection verbs)
    {
      if (IsDbMonitorInstalled())
        verbs.Add(new DesignerVerb(RUN_DB_MONITOR, new EventHandler(OnRunDbMonitor)));
    }

    private void OnRunDbMonitor(object sender, EventArgs e)
    {
      // The verb is added only after MonitorLocation has filled the field, so the cached path is
      // used directly.
      Process.Start(monitorLocation);
    }

    #endregion
  }
}
