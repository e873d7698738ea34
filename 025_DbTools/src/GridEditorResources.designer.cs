#pragma warning disable 1591


[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
internal class GridEditorResources {
    private static global::System.Resources.ResourceManager resourceManager;
    private static global::System.Globalization.CultureInfo resourceCulture;

    static GridEditorResources() {
        resourceCulture = JallaRel.DbTools.ServiceManager.CultureInfo;
    }
    
    internal static global::System.Resources.ResourceManager GetResourceManager() {
        if (object.ReferenceEquals(resourceManager, null)) {
            global::System.Resources.ResourceManager manager = new global::System.Resources.ResourceManager(typeof(GridEditorResources));
            resourceManager = manager;
        }
        return resourceManager;
    }
    
    internal static global::System.Globalization.CultureInfo GetResourceCulture() {
        return resourceCulture;
    }

    /// <summary>
    ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
    ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
    /// </summary>
    internal static void SetResourceCulture(global::System.Globalization.CultureInfo culture) {
        resourceCulture = culture;
    }
    
    internal static string GetDataGridCriterionColumnHeader() {
        return GetResourceManager().GetString("DataGridCriterionColumn_HeaderString", resourceCulture);
    }
    
    internal static string GetGroupByLabel() {
        return GetResourceManager().GetString("GroupEditorGroupBy", resourceCulture);
    }
    
    internal static string GetOrderByLabel() {
        return GetResourceManager().GetString("GroupEditorOrderBy", resourceCulture);
    }
}
#pragma warning restore 1591
