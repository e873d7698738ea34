/*
 * Plain holder pairing a module's Guid with its name; both fields are public.
 */
using System;

   internal class ModuleOptionGroup
   {
      public Guid ModuleId;
      public string ModuleName;

      public ModuleOptionGroup(Guid moduleId, string moduleName)
      {
         this.ModuleId = moduleId;
         this.ModuleName = moduleName;
      }
   }
