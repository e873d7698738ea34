// Stands in for the property editors of the Borland VCL for .NET design-time assembly (DesignEditors):
// TPropertyEditor and the string, integer, Int64, component, value-list and field-link editors the
// design parts derive from. Each editor reads and writes its property on the selected objects by reflection.
using System;
using System.ComponentModel;
using System.Reflection;
using Borland.Delphi;

namespace Borland.Vcl.Design
{
    /// <summary>Edits one property of the objects selected in a designer.</summary>
    public class TPropertyEditor : MarshalByRefObject
    {
        /// <summary>Class reference of TPropertyEditor; its virtual constructor is (ADesigner, APropCount).</summary>
        public class __n669fd21aba9707c2e809415d : __na21253d601aa31a4612b438b
        {
            public static __na21253d601aa31a4612b438b ClassInstance;
            static readonly __n669fd21aba9707c2e809415d FInstance = new __n669fd21aba9707c2e809415d();
            public static __n669fd21aba9707c2e809415d __nb235c1e93c71e7796b98d39c => FInstance;
            public __n669fd21aba9707c2e809415d() { FInstanceTypeHandle = typeof(TPropertyEditor).TypeHandle; }
            public virtual object __n44d8890f883820620ec58307(IDesigner ADesigner, int APropCount) =>
                Activator.CreateInstance(TObjectHelper.ClassInfo(this), ADesigner, APropCount);
        }

        readonly IDesigner FDesigner;
        readonly MarshalByRefObject[] FInstances;
        readonly PropertyInfo[] FProps;

        public TPropertyEditor(IDesigner ADesigner, int APropCount)
        {
            FDesigner = ADesigner;
            FInstances = new MarshalByRefObject[APropCount];
            FProps = new PropertyInfo[APropCount];
        }
        /// <summary>For editor classes that declare no constructor: one entry, no designer.</summary>
        protected TPropertyEditor() : this(null, 1) { }

        public IDesigner Designer => FDesigner;
        public int PropCount => FInstances.Length;
        /// <summary>Sets the object and property that entry Index edits; the host calls it before Initialize.</summary>
        public void SetPropEntry(int Index, MarshalByRefObject AInstance, PropertyInfo APropInfo)
        {
            FInstances[Index] = AInstance;
            FProps[Index] = APropInfo;
        }
        protected internal virtual void Initialize() { }

        public MarshalByRefObject GetComponent(int Index) => FInstances[Index];
        public PropertyInfo GetPropInfo() => FProps[0];
        public Type GetPropType() => FProps[0]?.PropertyType;
        public virtual string GetName() => FProps[0]?.Name;

        object Read(int i) => FProps[i]?.GetValue(FInstances[i], null);
        void WriteAll(object Value)
        {
            for (int i = 0; i < PropCount; i++)
                FProps[i]?.SetValue(FInstances[i], Value, null);
            Modified();
        }
        public string GetStrValue() => Convert.ToString(Read(0));
        public void SetStrValue(string Value) => WriteAll(Value);
        public int GetOrdValue() => Convert.ToInt32(Read(0));
        /// <summary>Writes the ordinal's bits, as the VCL does (an unsigned property takes a negative value's bit pattern).</summary>
        public void SetOrdValue(int Value) => WriteAll(GetPropType() == typeof(uint) ? unchecked((uint)Value) : Convert.ChangeType(Value, GetPropType()));
        public long GetInt64Value() => Convert.ToInt64(Read(0));
        public void SetInt64Value(long Value) => WriteAll(Value);
        public object GetObjectValue() => Read(0);
        public object GetVarValue() => Read(0);
        public void SetVarValue(object Value) => WriteAll(Value);
        public void SetObjectValue(object Value) => WriteAll(Value);

        public virtual TPropertyAttributes GetAttributes() => TPropertyAttributes.paMultiSelect | TPropertyAttributes.paRevertable;
        public virtual string GetValue() => "(unknown)";
        public virtual void SetValue(string Value) { }
        public virtual void GetValues(TGetStrProc Proc) { }
        public virtual void Edit() { }
        public virtual void Activate() { }
        public virtual bool AutoFill() => true;
        public void Modified() => FDesigner?.Modified();
    }

    public class TStringProperty : TPropertyEditor
    {
        public class __n6641fd3fad43f804001c9f63 : TPropertyEditor.__n669fd21aba9707c2e809415d
        {
            static readonly __n6641fd3fad43f804001c9f63 FInstance = new __n6641fd3fad43f804001c9f63();
            public static new __n6641fd3fad43f804001c9f63 __nb235c1e93c71e7796b98d39c => FInstance;
            public __n6641fd3fad43f804001c9f63()
            {
                FInstanceTypeHandle = typeof(TStringProperty).TypeHandle;
                FClassParent = TPropertyEditor.__n669fd21aba9707c2e809415d.__nb235c1e93c71e7796b98d39c;
            }
        }
        public TStringProperty(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
        protected TStringProperty() { }
        public override TPropertyAttributes GetAttributes() => base.GetAttributes();
        public override string GetValue() => GetStrValue();
        public override void SetValue(string Value) => SetStrValue(Value);
    }

    public class TIntegerProperty : TPropertyEditor
    {
        public class __nf758f2b1a95f4261a56d12e7 : TPropertyEditor.__n669fd21aba9707c2e809415d
        {
            static readonly __nf758f2b1a95f4261a56d12e7 FInstance = new __nf758f2b1a95f4261a56d12e7();
            public static new __nf758f2b1a95f4261a56d12e7 __nb235c1e93c71e7796b98d39c => FInstance;
            public __nf758f2b1a95f4261a56d12e7()
            {
                FInstanceTypeHandle = typeof(TIntegerProperty).TypeHandle;
                FClassParent = TPropertyEditor.__n669fd21aba9707c2e809415d.__nb235c1e93c71e7796b98d39c;
            }
        }
        public TIntegerProperty(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
        protected TIntegerProperty() { }
        public override string GetValue() => GetOrdValue().ToString();
        public override void SetValue(string Value) => SetOrdValue(int.Parse(Value.Trim()));
    }

    public class TInt64Property : TPropertyEditor
    {
        public TInt64Property(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
        protected TInt64Property() { }
        public override string GetValue() => GetInt64Value().ToString();
        public override void SetValue(string Value) => SetInt64Value(long.Parse(Value.Trim()));
    }

    /// <summary>Edits a property that refers to a component: offers the designer's components of the property's type.</summary>
    public class TComponentProperty : TPropertyEditor
    {
        public class __ncc4651bb5b82fe1977a8be62 : TPropertyEditor.__n669fd21aba9707c2e809415d
        {
            static readonly __ncc4651bb5b82fe1977a8be62 FInstance = new __ncc4651bb5b82fe1977a8be62();
            public static new __ncc4651bb5b82fe1977a8be62 __nb235c1e93c71e7796b98d39c => FInstance;
            public __ncc4651bb5b82fe1977a8be62()
            {
                FInstanceTypeHandle = typeof(TComponentProperty).TypeHandle;
                FClassParent = TPropertyEditor.__n669fd21aba9707c2e809415d.__nb235c1e93c71e7796b98d39c;
            }
        }
        public TComponentProperty(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
        protected TComponentProperty() { }
        public override TPropertyAttributes GetAttributes() =>
            TPropertyAttributes.paMultiSelect | TPropertyAttributes.paValueList | TPropertyAttributes.paSortList | TPropertyAttributes.paRevertable;
        public override string GetValue() => GetObjectValue() is Component c ? TComponentHelper.get_Name(c) : "";
        public override void SetValue(string Value) =>
            SetObjectValue(string.IsNullOrEmpty(Value) ? null : Designer?.GetComponent(Value));
        public override void GetValues(TGetStrProc Proc) => Designer?.GetComponentNames(GetPropType(), Proc);
    }

    /// <summary>Edits a property whose values come from a fixed list of names (GetValueList).</summary>
    public class TValueListProperty : TStringProperty
    {
        public TValueListProperty(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
        protected TValueListProperty() { }
        public override TPropertyAttributes GetAttributes() => base.GetAttributes() | TPropertyAttributes.paValueList;
        protected internal virtual void GetValueList(TStrings List) { }
        public override void GetValues(TGetStrProc Proc)
        {
            var list = new TStringList();
            GetValueList(list);
            for (int i = 0; i < list.Count; i++) Proc(list[i]);
        }
    }

    /// <summary>Edits the MasterFields of a detail dataset: the host shows its field-link dialog.</summary>
    public class TFieldLinkProperty : TStringProperty
    {
        public TFieldLinkProperty(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
        protected TFieldLinkProperty() { }
        public override TPropertyAttributes GetAttributes() => TPropertyAttributes.paDialog | TPropertyAttributes.paRevertable;
        /// <summary>The detail dataset whose property is edited.</summary>
        public TDataSet DataSet => GetComponent(0) as TDataSet;
        protected internal virtual string GetMasterFields() => GetValue();
        protected internal virtual void SetMasterFields(string Value) => SetValue(Value);
        protected internal virtual string GetIndexFieldNames() => "";
        protected internal virtual void SetIndexFieldNames(string Value) { }
    }
}
