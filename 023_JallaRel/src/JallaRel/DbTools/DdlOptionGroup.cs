using System;
using System.Text;
using System.Data;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32;
using JallaRel.XEditors;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.DbEditors.MySql;
using JallaRel.DbTools.Data.MySql;
using JallaRel.XData;
using JallaRel.XBars;
using JallaRel.XDialogs;
using JallaRel.XGrid;
using JallaRel.DbTools.Data;
using JallaRel.XQueryBuilder;
using JallaRel.XUtils;
using JallaRel.DbTools.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools {
  /// <summary>
  ///   Класс, описывающий настройки генерации DDL для объектов
  /// </summary>
  public abstract class DdlOptionGroup : OptionGroup {
    #region Конструкторы

    /// <summary>
    /// Abstract, so only subclasses are created; each carries these shared fields under its own
    /// module id and id.
    /// </summary>
    public DdlOptionGroup(Guid moduleId, string id, string displayName)
      : base(moduleId, id, displayName) {
    }

    #endregion

    #region Перегруженные методы

    /// <summary>
    /// Resolves the resource keys in the Description attributes against SR, so each key named below
    /// must exist there or no description is shown.
    /// </summary>
    protected override string GetLocalizedDescription(string resourceName) {
      ResourceManager res = new ResourceManager(typeof(SR));
      return res.GetString(resourceName, ServiceManager.CultureInfo);
    }

    #endregion

    #region Свойства

    // Использовать полные имена объектов (с указанием схемы)
    [Persistent]
    [Category("General")]
    [Description("DdlOption_UseSchemaNamePrefix")]
    [DefaultValue(false)]
    public bool UseSchemaNamePrefix = false;

    // Включать в отчет операторы DROP
    [Persistent]
    [Category("General")]
    [Description("DdlOption_IncludeDrop")]
    [DefaultValue(false)]
    public bool IncludeDrop = false;

    // Include PURGE
    [Persistent]
    [Category("General")]
    [Description("DdlOption_IncludePurge")]
    [DefaultValue(false)]
    public bool IncludePurge = false;

    // Generate RESTRICT/CASCADE CONSTRAINTS when dropping objects
    [Persistent]
    [Category("General")]
    [Description("DdlOption_IncludeCascadeConstraints")]
    [DefaultValue(false)]
    public bool IncludeCascadeConstraints = false;

    // Генерировать комментарии
    [Persistent]
    [Category("General")]
    [Description("DdlOption_GenerateComments")]
    [DefaultValue(true)]
    public bool GenerateComments = true;

    // Включать в отчет создание ограничений
    [Persistent]
    [Category("Tables/Views")]
    [Description("DdlOption_IncludeConstraints")]
    [DefaultValue(true)]
    public bool IncludeConstraints = true;

    // Создавать ограничения в отключенном состоянии
    [Persistent]
    [Category("Tables/Views")]
    [Description("DdlOption_DisableConstraints")]
    [DefaultValue(false)]
    public bool DisableConstraints = false;

    // Включать в отчет создание триггеров
    [Persistent]
    [Category("Tables/Views")]
    [Description("DdlOption_IncludeTriggers")]
    [DefaultValue(true)]
    public bool IncludeTriggers = true;

    // Включать в отчет создание индексов
    [Persistent]
    [Category("Tables/Views")]
    [Description("DdlOption_IncludeIndexes")]
    [DefaultValue(true)]
    public bool IncludeIndexes = true;

    // Генерировать комментарии к объектам
    [Persistent]
    [Category("Tables/Views")]
    [Description("DdlOption_IncludeComments")]
    [DefaultValue(true)]
    public bool IncludeComments = true;

    // Exclude default values of columns
    [Persistent]
    [Category("Tables/Views")]
    [Description("DdlOption_ExcludeColumnDefaultValues")]
    [DefaultValue(false)]
    public bool ExcludeColumnDefaultValues = false;

    // По умолчанию включить/выключить свойство Encrypted для паролей
    [Persistent]
    [Category("Users")]
    [Description("DdlOption_IncludeEncryptedPassword")]
    [DefaultValue(true)]
    public bool IncludeEncryptedPassword = true;

    //  Включать в отчет блоки предоставления привилегий для пользовательских объектов
    [Persistent]
    [Category("Users")]
    [Description("DdlOption_IncludeGrants")]
    [DefaultValue(true)]
    public bool IncludeGrants = true;

    // Include object grants
    [Persistent]
    [Category("Users")]
    [Description("DdlOption_IncludeObjectGrants")]
    [DefaultValue(false)]
    public bool IncludeObjectGrants = false;

    #endregion
  }
}
