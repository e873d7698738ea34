// Stands in for the dataset fields designer of the Borland VCL for .NET design-time assembly (DSDesign unit):
// TDSDesigner, the designer the IDE attaches to a dataset while its fields editor is open, and ShowFieldsEditor.
// The fields editor window belongs to the IDE host; here it is whatever form the host sets.
using System;
using System.ComponentModel;
using Borland.Delphi;

namespace Borland.Vcl.Design
{
    public class TDSDesigner : TDataSetDesigner
    {
        public class __n27af530a5eeedc8e99588b88 : __na21253d601aa31a4612b438b
        {
            static readonly __n27af530a5eeedc8e99588b88 FInstance = new __n27af530a5eeedc8e99588b88();
            public static __n27af530a5eeedc8e99588b88 __nb235c1e93c71e7796b98d39c => FInstance;
            public __n27af530a5eeedc8e99588b88() { FInstanceTypeHandle = typeof(TDSDesigner).TypeHandle; }
        }
        public TDSDesigner(TDataSet DataSet) : base(DataSet) { }
        /// <summary>The fields editor form the host shows for the dataset.</summary>
        public object FieldsEditor { get; set; }
    }
}

namespace Borland.Vcl.Design.Units
{
    public static class DSDesign
    {
        /// <summary>Attaches a designer of DesignerClass to the dataset (its fields editor, in the IDE).</summary>
        public static TDSDesigner ShowFieldsEditor(IDesigner Designer, TDataSet ADataSet, TClass DesignerClass) =>
            (TDSDesigner)Activator.CreateInstance(DesignerClass.InstanceType(), ADataSet);
    }
}
