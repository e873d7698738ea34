/*
 * Pairs each listed class with a nested MetaClass that stands for that class at run time. Each
 * metaclass holds one shared Instance, the class's type handle, a link to the parent metaclass,
 * and a factory method __n44d8890f883820620ec58307 that builds a new object from the class's
 * constructor arguments. Each metaclass's static constructor first creates Instance and then
 * forces the described class's own static constructor to run, so touching MetaClass.Instance also
 * readies that class. Most parent links are read from static members of base metaclasses, which
 * initializes those types first. TMSLoader's metaclass also hands out TMSColumn's metaclass as its
 * column class.
 */
namespace JallaRel.Sdac
{
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;

[TUnitName("JallaRel.Sdac.MSAccess")]
public partial class TMSAccessUtils
{
    /// <summary>
    /// Derives directly from Borland.Delphi.__na21253d601aa31a4612b438b and sets no FClassParent,
    /// as do the metaclasses of TDBIDAccessor, TMSMessage and TMSConversation.
    /// </summary>
    [CLSCompliant(false)]
    [ComVisible(false)]
    public class MetaClass : Borland.Delphi.__na21253d601aa31a4612b438b
    {
        /// <summary>
        /// The single shared metaclass object, assigned by the static constructor before the
        /// described class's static constructor is forced to run.
        /// </summary>
        public static MetaClass Instance;

        public MetaClass()
        {
            // Records which runtime type this metaclass describes; each metaclass in this document
            // stores its own enclosing class here.
            FInstanceTypeHandle = typeof(TMSAccessUtils).TypeHandle;
        }

        static MetaClass()
        {
            Instance = new TMSAccessUtils.MetaClass();
            // Runs TMSAccessUtils's static constructor now if it has not run yet. Instance is
            // already assigned on the line above, so code in that constructor that reads
            // MetaClass.Instance finds it set.
            RuntimeHelpers.RunClassConstructor(typeof(TMSAccessUtils).TypeHandle);
        }

        /// <summary>
        /// Builds a fresh TMSAccessUtils. It is declared virtual rather than override, so it starts
        /// a new overridable method that derived metaclasses can replace.
        /// </summary>
        public virtual object __n44d8890f883820620ec58307()
        {
            return new TMSAccessUtils();
        }
    }
}

[TUnitName("JallaRel.Sdac.MSAccess")]
public partial class TMSSQLGenerator : TDASQLGenerator
{
    [ComVisible(false)]
    [CLSCompliant(false)]
    public class MetaClass : TDASQLGenerator.__ne5a5b877914b313367575425
    {
        public static MetaClass Instance;

        public MetaClass()
        {
            FInstanceTypeHandle = typeof(TMSSQLGenerator).TypeHandle;
            // The parent link is read from a static member of TDASQLGenerator's metaclass type,
            // which initializes that type before the value is stored.
            FClassParent = TDASQLGenerator.__ne5a5b877914b313367575425.__nb235c1e93c71e7796b98d39c;
        }

        static MetaClass()
        {
            Instance = new TMSSQLGenerator.MetaClass();
            RuntimeHelpers.RunClassConstructor(typeof(TMSSQLGenerator).TypeHandle);
        }

        /// <summary>
        /// Takes a TCustomDADataSet owner rather than a Component and passes it straight to the
        /// TMSSQLGenerator constructor.
        /// </summary>
        public virtual object __n44d8890f883820620ec58307(TCustomDADataSet Owner)
        {
            return new TMSSQLGenerator(Owner);
        }
    }
}

[TUnitName("JallaRel.Sdac.MSAccess")]
public partial class TCustomMSStoredProc : TCustomMSDataSet
{
    [ComVisible(false)]
    [CLSCompliant(false)]
    public class MetaClass : TCustomMSDataSet.bq
    {
        public static MetaClass Instance;

        public MetaClass()
        {
            FInstanceTypeHandle = typeof(TCustomMSStoredProc).TypeHandle;
            // Takes the parent link from TCustomMSDataSet.bq.hs, the same value TMSQuery's
            // metaclass stores.
            FClassParent = TCustomMSDataSet.bq.hs;
        }

        static MetaClass()
        {
            Instance = new TCustomMSStoredProc.MetaClass();
            RuntimeHelpers.RunClassConstructor(typeof(TCustomMSStoredProc).TypeHandle);
        }

        /// <summary>
        /// Overrides the inherited factory with a Component owner, so a caller holding this object
        /// through its base metaclass type still gets a TCustomMSStoredProc.
        /// </summary>
        public override object __n44d8890f883820620ec58307(Component Owner)
        {
            return new TCustomMSStoredProc(Owner);
        }
    }
}

[TUnitName("JallaRel.Sdac.MSAccess")]
public partial class TMSQuery : TCustomMSDataSet
{
    [ComVisible(false)]
    [CLSCompliant(false)]
    public class MetaClass : TCustomMSDataSet.bq
    {
        public static MetaClass Instance;

        public MetaClass()
        {
            FInstanceTypeHandle = typeof(TMSQuery).TypeHandle;
            FClassParent = TCustomMSDataSet.bq.hs;
        }

        static MetaClass()
        {
            Instance = new TMSQuery.MetaClass();
            RuntimeHelpers.RunClassConstructor(typeof(TMSQuery).TypeHandle);
        }

        /// <summary>
        /// Same override pattern as the stored procedure factory; the Component owner goes to the
        /// TMSQuery constructor unchanged.
        /// </summary>
        public override object __n44d8890f883820620ec58307(Component Owner)
        {
            return new TMSQuery(Owner);
        }
    }
}

[TUnitName("JallaRel.Sdac.MSAccess")]
public partial class TMSTable : TCustomMSTable
{
    [CLSCompliant(false)]
    [ComVisible(false)]
    public class MetaClass : TCustomMSTable.bt
    {
        public static MetaClass Instance;

        public MetaClass()
        {
            FInstanceTypeHandle = typeof(TMSTable).TypeHandle;
            // Takes the parent link from TCustomMSTable.bt.hv, a member of the base type this
            // metaclass derives from.
            FClassParent = TCustomMSTable.bt.hv;
        }

        static MetaClass()
        {
            Instance = new TMSTable.MetaClass();
            RuntimeHelpers.RunClassConstructor(typeof(TMSTable).TypeHandle);
        }

        public override object __n44d8890f883820620ec58307(Component Owner)
        {
            return new TMSTable(Owner);
        }
    }
}

[TUnitName("JallaRel.Sdac.MSAccess")]
public partial class TMSStoredProc : TCustomMSStoredProc
{
    [CLSCompliant(false)]
    [ComVisible(false)]
    public new class MetaClass : TCustomMSStoredProc.MetaClass
    {
        public static new MetaClass Instance;

        public MetaClass()
        {
            // The base constructor has already run and set FInstanceTypeHandle to
            // TCustomMSStoredProc and FClassParent to TCustomMSDataSet.bq.hs. This line and the
            // next overwrite both, leaving TMSStoredProc and the base metaclass's Instance.
            FInstanceTypeHandle = typeof(TMSStoredProc).TypeHandle;
            // Reading TCustomMSStoredProc.MetaClass.Instance triggers that metaclass's static
            // constructor first if it has not yet run.
            FClassParent = TCustomMSStoredProc.MetaClass.Instance;
        }

        static MetaClass()
        {
            Instance = new TMSStoredProc.MetaClass();
            RuntimeHelpers.RunClassConstructor(typeof(TMSStoredProc).TypeHandle);
        }

        /// <summary>
        /// Overrides the base metaclass's factory, so calling it through a
        /// TCustomMSStoredProc.MetaClass reference that holds this object yields a TMSStoredProc.
        /// </summary>
        public override object __n44d8890f883820620ec58307(Component Owner)
        {
            return new TMSStoredProc(Owner);
        }
    }
}

[TUnitName("JallaRel.Sdac.MSAccess")]
public partial class TMSDataSource : TCRDataSource
{
    [ComVisible(false)]
    [CLSCompliant(false)]
    public class MetaClass : TCRDataSource.__n7bc49f11b196065db38b22c7
    {
        public static MetaClass Instance;

        public MetaClass()
        {
            FInstanceTypeHandle = typeof(TMSDataSource).TypeHandle;
            // The parent link is read from a static member of TCRDataSource's metaclass type,
            // initializing that type first.
            FClassParent = TCRDataSource.__n7bc49f11b196065db38b22c7.__nb235c1e93c71e7796b98d39c;
        }

        static MetaClass()
        {
            Instance = new TMSDataSource.MetaClass();
            RuntimeHelpers.RunClassConstructor(typeof(TMSDataSource).TypeHandle);
        }

        public override object __n44d8890f883820620ec58307(Component Owner)
        {
            return new TMSDataSource(Owner);
        }
    }
}

[TUnitName("JallaRel.Sdac.MSConnectForm")]
public partial class TMSConnectForm : TForm
{
    [ComVisible(false)]
    [CLSCompliant(false)]
    public class MetaClass : TForm.__n5b1e0a34e8ae09a62a0eb5a3
    {
        public static MetaClass Instance;

        public MetaClass()
        {
            FInstanceTypeHandle = typeof(TMSConnectForm).TypeHandle;
            // Parent link for the connect form is read from the TForm metaclass type in the same
            // way as the other VCL-based classes here.
            FClassParent = TForm.__n5b1e0a34e8ae09a62a0eb5a3.__nb235c1e93c71e7796b98d39c;
        }

        static MetaClass()
        {
            Instance = new TMSConnectForm.MetaClass();
            RuntimeHelpers.RunClassConstructor(typeof(TMSConnectForm).TypeHandle);
        }

        public override object __n44d8890f883820620ec58307(Component AOwner)
        {
            return new TMSConnectForm(AOwner);
        }

        /// <summary>
        /// The second factory accepts Dummy and CreateMode but uses neither; it builds the form
        /// exactly as the one-argument factory above does.
        /// </summary>
        public override object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In] [DefaultParameterValue(default(TCustomForm.__n42ae3995bb5a27f8201ec102))] TCustomForm.__n42ae3995bb5a27f8201ec102 CreateMode)
        {
            return new TMSConnectForm(AOwner);
        }
    }
}

[TUnitName("JallaRel.Sdac.SdacVcl")]
public partial class TMSConnectDialog : TCustomConnectDialog
{
    [ComVisible(false)]
    [CLSCompliant(false)]
    public class MetaClass : TCustomConnectDialog.__n431dd71a9935110f98a6faec
    {
        public static MetaClass Instance;

        public MetaClass()
        {
            FInstanceTypeHandle = typeof(TMSConnectDialog).TypeHandle;
            FClassParent = TCustomConnectDialog.__n431dd71a9935110f98a6faec.__nb235c1e93c71e7796b98d39c;
        }

        static MetaClass()
        {
            Instance = new TMSConnectDialog.MetaClass();
            RuntimeHelpers.RunClassConstructor(typeof(TMSConnectDialog).TypeHandle);
        }

        public override object __n44d8890f883820620ec58307(Component Owner)
        {
            // Forwards the owner to the TMSConnectDialog constructor; the parent link above comes
            // from TCustomConnectDialog's metaclass type.
            return new TMSConnectDialog(Owner);
        }
    }
}

[TUnitName("JallaRel.Sdac.MSLoader")]
public partial class TMSColumn : TDAColumn
{
    [ComVisible(false)]
    [CLSCompliant(false)]
    public class MetaClass : TDAColumn.__n4cb6f185edfc411127b6b35a
    {
        public static MetaClass Instance;

        public MetaClass()
        {
            FInstanceTypeHandle = typeof(TMSColumn).TypeHandle;
            FClassParent = TDAColumn.__n4cb6f185edfc411127b6b35a.__nb235c1e93c71e7796b98d39c;
        }

        static MetaClass()
        {
            Instance = new TMSColumn.MetaClass();
            RuntimeHelpers.RunClassConstructor(typeof(TMSColumn).TypeHandle);
        }

        /// <summary>
        /// Takes a TCollection instead of a Component owner and passes it to the TMSColumn
        /// constructor.
        /// </summary>
        public override object __n44d8890f883820620ec58307(TCollection Collection)
        {
            return new TMSColumn(Collection);
        }
    }
}

[TUnitName("JallaRel.Sdac.MSLoader")]
public partial class TMSLoader : TDALoader
{
    [CLSCompliant(false)]
    [ComVisible(false)]
    public class MetaClass : TDALoader.__n5dbb8e863f3217926cb77ed6
    {
        public static MetaClass Instance;

        public MetaClass()
        {
            FInstanceTypeHandle = typeof(TMSLoader).TypeHandle;
            FClassParent = TDALoader.__n5dbb8e863f3217926cb77ed6.__nb235c1e93c71e7796b98d39c;
        }

        static MetaClass()
        {
            Instance = new TMSLoader.MetaClass();
            RuntimeHelpers.RunClassConstructor(typeof(TMSLoader).TypeHandle);
        }

        /// <summary>
        /// Overrides the loader's column-class hook to answer with TMSColumn's metaclass. The
        /// TAliasType attribute on the return value ties the ColumnClassKind result to the
        /// TDAColumn metaclass type that the local below is declared as.
        /// </summary>
        [return: TAliasType(typeof(TDAColumn.__n4cb6f185edfc411127b6b35a))]
        protected override TDAColumn.ColumnClassKind DAColumnClass()
        {
            // On first use, reading TMSColumn.MetaClass.Instance runs that metaclass's static
            // constructor and, through it, TMSColumn's.
            TDAColumn.__n4cb6f185edfc411127b6b35a s = TMSColumn.MetaClass.Instance;
            return s;
        }

        public override object __n44d8890f883820620ec58307(Component Owner)
        {
            return new TMSLoader(Owner);
        }
    }
}

[TUnitName("JallaRel.Sdac.MSLoader")]
public partial class TDBIDAccessor
{
    [CLSCompliant(false)]
    [ComVisible(false)]
    public class MetaClass : Borland.Delphi.__na21253d601aa31a4612b438b
    {
        public static MetaClass Instance;

        public MetaClass()
        {
            FInstanceTypeHandle = typeof(TDBIDAccessor).TypeHandle;
        }

        static MetaClass()
        {
            Instance = new TDBIDAccessor.MetaClass();
            RuntimeHelpers.RunClassConstructor(typeof(TDBIDAccessor).TypeHandle);
        }

        /// <summary>
        /// Builds the accessor from an IntPtr rather than an owner. The pointer is passed on
        /// without any check, so a zero pointer reaches the constructor as is.
        /// </summary>
        public virtual object __n44d8890f883820620ec58307(IntPtr APDBID)
        {
            return new TDBIDAccessor(APDBID);
        }
    }
}

[TUnitName("JallaRel.Sdac.MSScript")]
public partial class TMSScript : TDAScript
{
    [CLSCompliant(false)]
    [ComVisible(false)]
    public class MetaClass : TDAScript.__nf841cd29179e54e5cce3856a
    {
        public static MetaClass Instance;

        public MetaClass()
        {
            FInstanceTypeHandle = typeof(TMSScript).TypeHandle;
            // Parent link read from a static member of TDAScript's metaclass type.
            FClassParent = TDAScript.__nf841cd29179e54e5cce3856a.__nb235c1e93c71e7796b98d39c;
        }

        static MetaClass()
        {
            Instance = new TMSScript.MetaClass();
            RuntimeHelpers.RunClassConstructor(typeof(TMSScript).TypeHandle);
        }

        public override object __n44d8890f883820620ec58307(Component Owner)
        {
            return new TMSScript(Owner);
        }
    }
}

[TUnitName("JallaRel.Sdac.MSDump")]
public partial class TMSDumpOptions : TDADumpOptions
{
    [CLSCompliant(false)]
    [ComVisible(false)]
    public class MetaClass : TDADumpOptions.__n95d0c8347d0e69fc1d4a906f
    {
        public static MetaClass Instance;

        public MetaClass()
        {
            FInstanceTypeHandle = typeof(TMSDumpOptions).TypeHandle;
            FClassParent = TDADumpOptions.__n95d0c8347d0e69fc1d4a906f.__nb235c1e93c71e7796b98d39c;
        }

        static MetaClass()
        {
            Instance = new TMSDumpOptions.MetaClass();
            RuntimeHelpers.RunClassConstructor(typeof(TMSDumpOptions).TypeHandle);
        }

        /// <summary>
        /// Creates dump options for a TMSDump owner. Like TMSDump's own factory at 435, it is
        /// declared virtual rather than override.
        /// </summary>
        public virtual object __n44d8890f883820620ec58307(TMSDump Owner)
        {
            return new TMSDumpOptions(Owner);
        }
    }
}

[TUnitName("JallaRel.Sdac.MSDump")]
public partial class TMSDump : TDADump
{
    [CLSCompliant(false)]
    [ComVisible(false)]
    public class MetaClass : TDADump.__n35c4460182afd86819269a53
    {
        public static MetaClass Instance;

        public MetaClass()
        {
            FInstanceTypeHandle = typeof(TMSDump).TypeHandle;
            FClassParent = TDADump.__n35c4460182afd86819269a53.__nb235c1e93c71e7796b98d39c;
        }

        static MetaClass()
        {
            Instance = new TMSDump.MetaClass();
            RuntimeHelpers.RunClassConstructor(typeof(TMSDump).TypeHandle);
        }

        /// <summary>
        /// Forwards the Component owner to the TMSDump constructor; declared virtual, so it starts
        /// a new overridable method.
        /// </summary>
        public virtual object __n44d8890f883820620ec58307(Component Owner)
        {
            return new TMSDump(Owner);
        }
    }
}

[TUnitName("JallaRel.Sdac.MSServiceBroker")]
public partial class TMSMessage : IDisposable
{
    [CLSCompliant(false)]
    [ComVisible(false)]
    public class MetaClass : Borland.Delphi.__na21253d601aa31a4612b438b
    {
        public static MetaClass Instance;

        public MetaClass()
        {
            FInstanceTypeHandle = typeof(TMSMessage).TypeHandle;
        }

        static MetaClass()
        {
            Instance = new TMSMessage.MetaClass();
            RuntimeHelpers.RunClassConstructor(typeof(TMSMessage).TypeHandle);
        }

        /// <summary>
        /// Returns a new TMSMessage, which implements IDisposable. Disposing it is left to whoever
        /// calls this factory.
        /// </summary>
        public virtual object __n44d8890f883820620ec58307()
        {
            return new TMSMessage();
        }
    }
}

[TUnitName("JallaRel.Sdac.MSServiceBroker")]
public partial class TMSConversation
{
    [ComVisible(false)]
    [CLSCompliant(false)]
    public class MetaClass : Borland.Delphi.__na21253d601aa31a4612b438b
    {
        public static MetaClass Instance;

        public MetaClass()
        {
            FInstanceTypeHandle = typeof(TMSConversation).TypeHandle;
        }

        static MetaClass()
        {
            Instance = new TMSConversation.MetaClass();
            RuntimeHelpers.RunClassConstructor(typeof(TMSConversation).TypeHandle);
        }

        /// <summary>
        /// Passes the service broker, the Guid handle, the initiator flag and the far service name
        /// to the TMSConversation constructor in that order.
        /// </summary>
        public virtual object __n44d8890f883820620ec58307(TMSServiceBroker ServiceBroker, [In] Guid Handle, [In] bool IsInitiator, [In] [DefaultParameterValue("")] string FarService)
        {
            return new TMSConversation(ServiceBroker, Handle, IsInitiator, FarService);
        }
    }
}
}
