/*
 * Holds three persisted global flags for DDL generation on top of OptionGroup. Each flag's
 * Description attribute names a resource key, and that key is resolved through the SR resources.
 * Clone rebuilds the group from its identity and then copies the option state across.
 */
using System;
using System.Resources;
using Microsoft.Win32;
using System.ComponentModel;
using JallaRel.DbTools;
using JallaRel.DbTools.Common;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbEditors.MySql;
using JallaRel.XData;
using JallaRel.XEditors;
using JallaRel.XBars;
using JallaRel.XDialogs;
using JallaRel.XGrid;
using JallaRel.XQueryBuilder;

namespace JallaRel.DbTools {
  /// <summary>
  ///   Класс, описывающий глобальные настройки генерации DDL.
  /// </summary>
  public class DdlGlobalOptionGroup : OptionGroup {
    #region Конструкторы

    public DdlGlobalOptionGroup(Guid moduleId, string id, string displayName)
      : base(moduleId, id, displayName) {
    }

    #endregion

    #region Перегруженные методы

    protected override string GetLocalizedDescription(string resourceName) {
      // A new ResourceManager is created on each call. The key is looked up for
      // ServiceManager.CultureInfo, not for the thread's current culture.
      ResourceManager res = new ResourceManager(typeof(SR));
      return res.GetString(resourceName, ServiceManager.CultureInfo);
    }

    public override object Clone() {
      // The constructor only passes the module id, id and display name. The flag values reach the
      // copy solely through CopyTo below.
      DdlGlobalOptionGroup group = new DdlGlobalOptionGroup(this.ModuleId, this.Id, this.DisplayName);
      this.CopyTo(group);
      return group;
    }
    #endregion

    #region Поля

    // Добавлять DDL в активный документ
    [Persistent]
    [Category("Global")]
    [Description("DdlOption_AppendDdlToActiveDocument")]
    [DefaultValue(false)]
    public bool AppendDdlToActiveDocument = false;

    // Использовать конструкцию CREATE OR REPLACE
    [Persistent]
    [Category("Global")]
    [Description("DdlOption_UseCreateOrReplace")]
    [DefaultValue(true)]
    public bool UseCreateOrReplace = true;

    // Отображать настройки генерации DDL
    [Persistent]
    [Category("Global")]
    [Description("DdlOption_ShowDdlOptions")]
    [DefaultValue(true)]
    public bool ShowDdlOptions = true;
    #endregion
  }
}
