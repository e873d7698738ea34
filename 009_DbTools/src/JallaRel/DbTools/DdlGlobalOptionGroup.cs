/*
 * Holds the three persisted global DDL options. Each option's Description attribute is a resource
 * key that GetLocalizedDescription resolves in the current ServiceManager culture.
 */
using System;
using System.ComponentModel;

namespace JallaRel.DbTools
{
   
      public class DdlGlobalOptionGroup : OptionGroup
      {
         [Description("DdlOption_AppendDdlToActiveDocument")]
         [Category("Global")]
         [DefaultValue(false)]
         [Persistent]
         public bool AppendDdlToActiveDocument = false;
         [Description("DdlOption_UseCreateOrReplace")]
         [DefaultValue(true)]
         [Category("Global")]
         [Persistent]
         public bool UseCreateOrReplace = true;
         [Description("DdlOption_ShowDdlOptions")]
         [DefaultValue(true)]
         [Category("Global")]
         [Persistent]
         public bool ShowDdlOptions = true;
			
         public DdlGlobalOptionGroup(Guid moduleId, string id, string displayName) : 
               base(moduleId, id, displayName)
         {
         }
	
		

         /// <summary>
         /// A new ResourceManager over ResourceStrings is created on each call, and the key is
         /// looked up in ServiceManager.CultureInfo.
         /// </summary>
         protected override string GetLocalizedDescription(string resourceName)
         {
            System.Resources.ResourceManager resMan = 
               new System.Resources.ResourceManager(typeof(global::ResourceStrings)); 
            return resMan.GetString(resourceName, ServiceManager.CultureInfo);
         }

         /// <summary>
         /// Builds a group with the same module id, id and display name, then lets base CopyTo copy
         /// the remaining state across.
         /// </summary>
         public override object Clone()
         {
            DdlGlobalOptionGroup group = new DdlGlobalOptionGroup(this.ModuleId, this.Id, this.DisplayName);
            base.CopyTo(group);
            return group;
         }

      }
}
