/*
 * Gives each data-access type here a class-object singleton, so code can pass a type around as a
 * value, find its runtime type and parent, and create instances from it. Every nested …Class type
 * follows one pattern. The static Instance field is built first. Its constructor stores the outer
 * type's TypeHandle in FInstanceTypeHandle and, where the base is another type's class object,
 * that parent class object in FClassParent. The static constructor then forces the outer type's
 * own static constructor. Instances come from __n44d8890f883820620ec58307, whose parameters mirror
 * the outer constructor. TCRTableInfoClass also normalizes dotted identifiers, quoting or
 * unquoting each part.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Vcl;


namespace JallaRel.Dac
{
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.CRConnectionPool")]
	public partial class TValidateThread : TThread
{
    /// <summary>
    /// Class object for TValidateThread. Like every class object here it is marked not
    /// CLS-compliant and not COM-visible, which keeps its unusual member names and public Instance
    /// field out of CLS checks and hidden from COM. Its base is TThread's class object
    /// __n91075248e8f09c5a3bfe1d5a, so it can be used wherever that class object is expected.
    /// </summary>
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class TValidateThreadClass : TThread.__n91075248e8f09c5a3bfe1d5a
    {static public TValidateThreadClass Instance = new TValidateThreadClass();
    /// <summary>
    /// Runs once, during initialization of the static Instance field. Field initializers run before
    /// the static constructor body, so both fields are set on the singleton before the outer type's
    /// class constructor is forced.
    /// </summary>
    public TValidateThreadClass()
      {
        // Ties this class object to TValidateThread by its RuntimeTypeHandle; each class object
        // here sets this field to its own outer type.
        FInstanceTypeHandle = typeof(TValidateThread).TypeHandle;
        // Sets TThread's class object __nb235c1e93c71e7796b98d39c as the parent, so walking
        // FClassParent from here reaches the TThread level next.
        FClassParent = Borland.Vcl.TThread.__n91075248e8f09c5a3bfe1d5a.__nb235c1e93c71e7796b98d39c;
    	}
    /// <summary>
    /// RunClassConstructor runs TValidateThread's type initializer if it has not run yet and does
    /// nothing otherwise. Touching the class object therefore also readies the instance type's
    /// static state.
    /// </summary>
    static TValidateThreadClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TValidateThread).TypeHandle);
    }
    /// <summary>
    /// Creates a TValidateThread by calling its constructor directly, passing Manager through
    /// unchanged.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307(TCRConnectionPoolManager Manager)
    {return new TValidateThread(Manager);}
}
} // JallaRel.Dac.CRConnectionPool

}



namespace JallaRel.Dac
{


	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.CRConnectionPool")]
	public abstract partial class TCRLocalConnectionPool : TCRConnectionPool
{
    /// <summary>
    /// Class object for the abstract TCRLocalConnectionPool, derived from TCRConnectionPool's class
    /// object cj.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TCRLocalConnectionPoolClass : TCRConnectionPool.cj
    {static public TCRLocalConnectionPoolClass Instance = new TCRLocalConnectionPoolClass();
    /// <summary>
    /// Sets the type handle to TCRLocalConnectionPool and the parent to TCRConnectionPool.cj.ks
    /// while the static Instance is being created.
    /// </summary>
    public TCRLocalConnectionPoolClass()
      {
        FInstanceTypeHandle = typeof(TCRLocalConnectionPool).TypeHandle;
        FClassParent = TCRConnectionPool.cj.ks;
    	}
    /// <summary>
    /// Forces TCRLocalConnectionPool's type initializer; a type initializer can run even though the
    /// type is abstract.
    /// </summary>
    static TCRLocalConnectionPoolClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCRLocalConnectionPool).TypeHandle);
    }
    /// <summary>
    /// Overrides the parent class object's two-argument factory, so a caller holding a
    /// TCRConnectionPool.cj reference to this singleton reaches this version.
    /// Activator.CreateInstance chooses the constructor at run time by matching the runtime types
    /// of Manager and ConnectionParameters, instead of binding it at compile time.
    /// </summary>
    public override object __n44d8890f883820620ec58307(TCRConnectionPoolManager Manager, TCRConnectionParameters ConnectionParameters)
    {return System.Activator.CreateInstance(typeof(TCRLocalConnectionPool), Manager, ConnectionParameters);}
}
} // JallaRel.Dac.CRConnectionPool

}

namespace JallaRel.Dac
{

using Borland.Delphi;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.CRAccess")]
	public abstract partial class TCRCommand : System.IDisposable
{
    /// <summary>
    /// Class object for TCRCommand. Besides the factory, it reports which table-info class object
    /// and which parser class object the command type uses. Both methods are virtual, so a derived
    /// class object can return other classes.
    /// </summary>
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class TCRCommandClass : Borland.Delphi.__na21253d601aa31a4612b438b
    {static public TCRCommandClass Instance = new TCRCommandClass();
    /// <summary>
    /// Only the type handle is set here. Unlike the class objects whose base is another type's
    /// class object, this one assigns no FClassParent.
    /// </summary>
    public TCRCommandClass()
      {
        FInstanceTypeHandle = typeof(TCRCommand).TypeHandle;
    	}
    static TCRCommandClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCRCommand).TypeHandle);
    }
    /// <summary>
    /// Parameterless factory that goes through Activator.CreateInstance, resolving TCRCommand's
    /// constructor at run time.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307()
    {return System.Activator.CreateInstance(typeof(TCRCommand));}
    /// <summary>
    /// Calls __na9e2653a6652c9751c5e0669 with the text "Assertion failure", a source path and a
    /// number, then returns the TCRTableInfoClass singleton. The call comes first, so whatever it
    /// does happens before any result is returned. An override that returns another table-info
    /// class does not make this call.
    /// </summary>
    public virtual TCRTableInfo.TCRTableInfoClass GetTableInfoClass()
    {Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\Dac\Source\CRAccess.pas", 1084);TCRTableInfo.TCRTableInfoClass result = TCRTableInfo.TCRTableInfoClass.Instance;return result;}
    /// <summary>
    /// Same shape as GetTableInfoClass: the same assertion call with its own number, then
    /// TParser.ay.ji is returned, typed as TParser.__n73a5d83052b67db37e7d5dc5.
    /// </summary>
    public virtual TParser.__n73a5d83052b67db37e7d5dc5 GetParserClass()
    {Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\Dac\Source\CRAccess.pas", 1090);TParser.__n73a5d83052b67db37e7d5dc5 result = TParser.ay.ji;return result;}
}
} // JallaRel.Dac.CRAccess

}

namespace JallaRel.Dac
{

using Borland.Delphi;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.CRAccess")]
	public partial class TCRTableInfo
{
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public partial class TCRTableInfoClass : Borland.Delphi.__na21253d601aa31a4612b438b
    {static public TCRTableInfoClass Instance = new TCRTableInfoClass();
    /// <summary>
    /// Built with the static Instance; it sets only the type handle, to TCRTableInfo.
    /// </summary>
    public TCRTableInfoClass()
      {
        FInstanceTypeHandle = typeof(TCRTableInfo).TypeHandle;
    	}
    static TCRTableInfoClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCRTableInfo).TypeHandle);
    }
    /// <summary>
    /// Creates a TCRTableInfo owned by the given TCRTablesInfo. TCRTablesInfoClass's factory takes
    /// a TCRTableInfoClass, so each of the two types is created from a reference to the other.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307(TCRTablesInfo Owner)
    {return new TCRTableInfo(Owner);}
    /// <summary>
    /// Convenience overload that takes its quote characters from the virtual LeftQuote and
    /// RightQuote. A derived class object that overrides them changes the quoting for every caller
    /// of this overload. With QuoteNames false, a dotted part is quoted only when QuotesNeeded says
    /// so.
    /// </summary>
    public virtual string NormalizeName(string Value,
                                bool QuoteNames = false)
    {string result = NormalizeName(Value, LeftQuote(), RightQuote(), QuoteNames);return result;}
    /// <summary>
    /// Normalizes a possibly dotted name one part at a time, using the quote characters given. It
    /// recurses on the text after the first dot, so any number of dots is handled, and the dots are
    /// kept as plain '.' separators. A part without dots goes to Quote with LeftQ and RightQ when
    /// QuoteNames is true or QuotesNeeded reports a character outside letters, digits and
    /// underscore. Otherwise it goes to UnQuote.
    /// </summary>
    public virtual string NormalizeName(string Value,
                                char LeftQ,
                                char RightQ,
                                bool QuoteNames = false)
    {string result;int I;
      if ((Value??"")=="")
      {result = "";return result;}
      else
      if ((I = Value.IndexOf(@"."[0])+1) != 0)
      result =
        NormalizeName(Value.Substring(0, I - 1), LeftQ, RightQ, QuoteNames)
        + @"."
        + NormalizeName(Value.Substring(I, (Value?.Length??0)-I), LeftQ, RightQ, QuoteNames);
      else if(QuoteNames || QuotesNeeded(Value))
      result = Quote(this,Value,LeftQ,RightQ);
      else
      result = UnQuote(this,Value);
      // Edge cases of the split: ".x" has an empty left part, so the result starts with "."; "x."
      // has an empty right part, so the result ends with "."; "a..b" keeps both dots with an empty
      // part between them. The split looks only for '.', so a dot inside quote characters also
      // separates parts.
      return result;
    }
    /// <summary>
    /// Opening quote character used by the two-argument NormalizeName and by IsQuoted; this class
    /// returns a double quote. It is virtual, so a derived class object can return another
    /// character.
    /// </summary>
    public virtual char LeftQuote()
    {char result = @""""[0];return result;}
    /// <summary>
    /// Closing counterpart of LeftQuote, also a double quote here. The two are queried separately,
    /// so a derived class object may use different opening and closing characters.
    /// </summary>
    public virtual char RightQuote()
    {char result = @""""[0];return result;}
    /// <summary>
    /// Compares only the first and last characters with LeftQuote and RightQuote, without looking
    /// at the characters between them. Example: "ab" wrapped in double quotes (length 4) is quoted,
    /// while ab followed by a single double quote is not.
    /// </summary>
    public virtual bool IsQuoted(/* const */ string Value)
    {bool result; int L;
      // A null Value counts as length 0.
      L = Value?.Length??0;
      // At least two characters are needed, so a lone quote character is not quoted. Exactly two
      // matching quotes, an empty quoted name, does count as quoted.
      if (L > 1)
      result = Value[0] == LeftQuote() && Value[L - 1] == RightQuote();
      else
      result = false;
      return result;
    }
    /// <summary>
    /// Returns true as soon as one character falls outside ASCII digits, ASCII letters and
    /// underscore. UnQuote runs first, so a name already in quotes is judged by its content. Only
    /// characters are checked: a leading digit, as in "1abc", does not by itself make the result
    /// true, and neither does any particular word.
    /// </summary>
    public virtual bool QuotesNeeded(string Value)
    {bool result; int I, L;
      // Reassigns only the local parameter, so the caller's string stays as it was.
      Value = UnQuote(this, Value);
      // Default for null or empty input: the loop never runs when the length is 0, so the result
      // stays false.
      result = false;
       I = 1;
      L = Value?.Length??0;
      // Guards the do-while, which would otherwise read Value[0] of an empty string before
      // reaching its exit test.
      if (L >= I)
       do
       {

        char C = Value[I-1];
        // Accepted characters are '0'-'9', 'A'-'Z', 'a'-'z' and '_'. Anything else needs quoting,
        // including a space, '-', '$' or a non-ASCII letter such as 'é'. Example: "Order Date"
        // fails at I = 6, on the space.
        if (
          !
          (
            (C >= '0' && C <= '9') ||
            (
              (C >= 'A' && C <= 'Z') ||
              (C == @"_"[0])
            ) ||
            (C >= 'a' && C <= 'z')
          )
        )
        {
          // The first character that fails decides the result, so the rest of the string is not
          // scanned.
          result = true;
          break;
        }
        I++;
       }
       while(!(I == L+1));
      // False here means every character passed the check, or the text was empty.
      return result;
    }
}
} // JallaRel.Dac.CRAccess

}

namespace JallaRel.Dac
{

using Borland.Delphi;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.CRAccess")]
	public partial class TCRTablesInfo : System.IDisposable
{
    /// <summary>
    /// Class object for TCRTablesInfo; it sets only the type handle.
    /// </summary>
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class TCRTablesInfoClass : Borland.Delphi.__na21253d601aa31a4612b438b
    {static public TCRTablesInfoClass Instance = new TCRTablesInfoClass();
    public TCRTablesInfoClass()
      {
        FInstanceTypeHandle = typeof(TCRTablesInfo).TypeHandle;
    	}
    static TCRTablesInfoClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCRTablesInfo).TypeHandle);
    }
    /// <summary>
    /// Builds a TCRTablesInfo from a table-info class object, the same type that
    /// TCRCommandClass.GetTableInfoClass returns, passing it straight to the constructor.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307(TCRTableInfo.TCRTableInfoClass TableInfoClass)
    {return new TCRTablesInfo(TableInfoClass);}
}
} // JallaRel.Dac.CRAccess

}

namespace JallaRel.Dac
{


	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.CRAccess")]
	public partial class TParamDescs : TDAList
{
    /// <summary>
    /// Class object for TParamDescs, derived from TDAList's class object ax with jh as its parent,
    /// as are TDATransactionsClass and TDAConnectionsClass.
    /// </summary>
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class TParamDescsClass : TDAList.ax
    {static public TParamDescsClass Instance = new TParamDescsClass();
    public TParamDescsClass()
      {
        FInstanceTypeHandle = typeof(TParamDescs).TypeHandle;
        FClassParent = TDAList.ax.jh;
    	}
    static TParamDescsClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TParamDescs).TypeHandle);
    }
    /// <summary>
    /// Returns a TParamDescs built with its parameterless constructor.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307()
    {return new TParamDescs();}
}
} // JallaRel.Dac.CRAccess

}

namespace JallaRel.Dac
{

using Borland.Delphi;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.CRAccess")]
	public partial class TParamDesc : System.IDisposable
{
    /// <summary>
    /// Class object for TParamDesc; only the type handle is set.
    /// </summary>
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class TParamDescClass : Borland.Delphi.__na21253d601aa31a4612b438b
    {static public TParamDescClass Instance = new TParamDescClass();
    public TParamDescClass()
      {
        FInstanceTypeHandle = typeof(TParamDesc).TypeHandle;
    	}
    static TParamDescClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TParamDesc).TypeHandle);
    }
    /// <summary>
    /// Creates a TParamDesc with its parameterless constructor.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307()
    {return new TParamDesc();}
}
} // JallaRel.Dac.CRAccess

}

namespace JallaRel.Dac
{


	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.CRAccess")]
	public abstract partial class TCRCursor : TSharedObject
{
    /// <summary>
    /// Class object for the abstract TCRCursor, derived from TSharedObject's class object bd, with
    /// jn as its parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TCRCursorClass : TSharedObject.bd
    {static public TCRCursorClass Instance = new TCRCursorClass();
    public TCRCursorClass()
      {
        FInstanceTypeHandle = typeof(TCRCursor).TypeHandle;
        FClassParent = TSharedObject.bd.jn;
    	}
    static TCRCursorClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCRCursor).TypeHandle);
    }
    /// <summary>
    /// Uses Activator.CreateInstance for TCRCursor, so the constructor is looked up at run time
    /// rather than bound here.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307()
    {return System.Activator.CreateInstance(typeof(TCRCursor));}
}
} // JallaRel.Dac.CRAccess

}

namespace JallaRel.Dac
{

using Borland.Vcl;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.CRAccess")]
	public abstract partial class TCRRecordSet : TMemData
{
    /// <summary>
    /// Class object for the abstract TCRRecordSet, derived from TMemData's class object br, with kb
    /// as its parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TCRRecordSetClass : TMemData.br
    {static public TCRRecordSetClass Instance = new TCRRecordSetClass();
    public TCRRecordSetClass()
      {
        FInstanceTypeHandle = typeof(TCRRecordSet).TypeHandle;
        FClassParent = TMemData.br.kb;
    	}
    static TCRRecordSetClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCRRecordSet).TypeHandle);
    }
    /// <summary>
    /// Overrides the parent's parameterless factory, so a caller that reaches this singleton
    /// through a TMemData.br reference still runs this version, which builds through
    /// Activator.CreateInstance.
    /// </summary>
    public override object __n44d8890f883820620ec58307()
    {return System.Activator.CreateInstance(typeof(TCRRecordSet));}
}
} // JallaRel.Dac.CRAccess

}

namespace JallaRel.Dac
{


	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.CRAccess")]
	public partial class TCRFieldDesc : TFieldDesc
{
    /// <summary>
    /// Class object for TCRFieldDesc, derived from TFieldDesc's class object bb, with jl as its
    /// parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TCRFieldDescClass : TFieldDesc.bb
    {static public TCRFieldDescClass Instance = new TCRFieldDescClass();
    public TCRFieldDescClass()
      {
        FInstanceTypeHandle = typeof(TCRFieldDesc).TypeHandle;
        FClassParent = TFieldDesc.bb.jl;
    	}
    static TCRFieldDescClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCRFieldDesc).TypeHandle);
    }
    /// <summary>
    /// Overrides the parameterless factory, so field descriptors created through a TFieldDesc.bb
    /// reference to this singleton are TCRFieldDesc instances.
    /// </summary>
    public override object __n44d8890f883820620ec58307()
    {return new TCRFieldDesc();}
}
} // JallaRel.Dac.CRAccess

}

namespace JallaRel.Dac
{

using Borland.Delphi;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.CRAccess")]
	public abstract partial class TCRMetaData : System.IDisposable
{
    /// <summary>
    /// Class object for the abstract TCRMetaData; only the type handle is set.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TCRMetaDataClass : Borland.Delphi.__na21253d601aa31a4612b438b
    {static public TCRMetaDataClass Instance = new TCRMetaDataClass();
    public TCRMetaDataClass()
      {
        FInstanceTypeHandle = typeof(TCRMetaData).TypeHandle;
    	}
    static TCRMetaDataClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCRMetaData).TypeHandle);
    }
    /// <summary>
    /// Parameterless factory that resolves TCRMetaData's constructor through
    /// Activator.CreateInstance at run time.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307()
    {return System.Activator.CreateInstance(typeof(TCRMetaData));}
}
} // JallaRel.Dac.CRAccess

}

namespace JallaRel.Dac
{

using Borland.Delphi;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.CRAccess")]
	public partial class TDataHelper : System.IDisposable
{
    /// <summary>
    /// Class object for TDataHelper; only the type handle is set.
    /// </summary>
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class TDataHelperClass : Borland.Delphi.__na21253d601aa31a4612b438b
    {static public TDataHelperClass Instance = new TDataHelperClass();
    public TDataHelperClass()
      {
        FInstanceTypeHandle = typeof(TDataHelper).TypeHandle;
    	}
    static TDataHelperClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDataHelper).TypeHandle);
    }
    /// <summary>
    /// Wraps the given TData in a new TDataHelper, passing Data to the constructor unchanged.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307(TData Data)
    {return new TDataHelper(Data);}
}
} // JallaRel.Dac.CRAccess

}

namespace JallaRel.Dac
{

using Borland.Delphi;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBMonitorIntf")]
	public partial class DbMonitorClass
{
    /// <summary>
    /// Class object for DbMonitorClass. The nested type is named DbMonitorMetaClass, not the outer
    /// name plus Class as everywhere else.
    /// </summary>
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class DbMonitorMetaClass : Borland.Delphi.__na21253d601aa31a4612b438b
    {static public DbMonitorMetaClass Instance = new DbMonitorMetaClass();
    public DbMonitorMetaClass()
      {
        FInstanceTypeHandle = typeof(DbMonitorClass).TypeHandle;
    	}
    static DbMonitorMetaClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DbMonitorClass).TypeHandle);
    }
    /// <summary>
    /// Creates a DbMonitorClass with its parameterless constructor.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307()
    {return new DbMonitorClass();}
}
} // JallaRel.Dac.DBMonitorIntf

}

namespace JallaRel.Dac
{

using Borland.Delphi;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TCRNetManager : System.IDisposable
{
    /// <summary>
    /// Class object for TCRNetManager; only the type handle is set.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TCRNetManagerClass : Borland.Delphi.__na21253d601aa31a4612b438b
    {static public TCRNetManagerClass Instance = new TCRNetManagerClass();
    public TCRNetManagerClass()
      {
        FInstanceTypeHandle = typeof(TCRNetManager).TypeHandle;
    	}
    static TCRNetManagerClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCRNetManager).TypeHandle);
    }
    /// <summary>
    /// Creates a TCRNetManager with its parameterless constructor.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307()
    {return new TCRNetManager();}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{

using Borland.Vcl;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TCRServicesThread : TThread
{
    /// <summary>
    /// Class object for TCRServicesThread, derived from TThread's class object in the same way as
    /// TValidateThreadClass.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TCRServicesThreadClass : TThread.__n91075248e8f09c5a3bfe1d5a
    {static public TCRServicesThreadClass Instance = new TCRServicesThreadClass();
    public TCRServicesThreadClass()
      {
        FInstanceTypeHandle = typeof(TCRServicesThread).TypeHandle;
        FClassParent = Borland.Vcl.TThread.__n91075248e8f09c5a3bfe1d5a.__nb235c1e93c71e7796b98d39c;
    	}
    static TCRServicesThreadClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCRServicesThread).TypeHandle);
    }
    /// <summary>
    /// Passes the string list and the Keywords text to the constructor.
    /// TCRServiceNamesThreadClass's factory takes a TCRServicesThread, so an instance built here
    /// can be handed to it.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307(TStrings List,
              string Keywords)
    {return new TCRServicesThread(List, Keywords);}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{

using Borland.Vcl;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TCRServiceNamesThread : TThread
{
    /// <summary>
    /// Class object for TCRServiceNamesThread, also parented to TThread's class object.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TCRServiceNamesThreadClass : TThread.__n91075248e8f09c5a3bfe1d5a
    {static public TCRServiceNamesThreadClass Instance = new TCRServiceNamesThreadClass();
    public TCRServiceNamesThreadClass()
      {
        FInstanceTypeHandle = typeof(TCRServiceNamesThread).TypeHandle;
        FClassParent = Borland.Vcl.TThread.__n91075248e8f09c5a3bfe1d5a.__nb235c1e93c71e7796b98d39c;
    	}
    static TCRServiceNamesThreadClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCRServiceNamesThread).TypeHandle);
    }
    /// <summary>
    /// Builds the thread from a server name, an existing TCRServicesThread and Keywords, in that
    /// order.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307(string Server,
                       TCRServicesThread Services,
                       string Keywords)
    {return new TCRServiceNamesThread(Server, Services, Keywords);}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{

using Borland.Vcl;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TCustomDAConnection : Borland.Vcl.TCustomConnection
{
    /// <summary>
    /// Class object for TCustomDAConnection, derived from TCustomConnection's class object
    /// __n74278777c85babf43a4772c2.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TCustomDAConnectionClass : Borland.Vcl.TCustomConnection.__n74278777c85babf43a4772c2
    {static public TCustomDAConnectionClass Instance = new TCustomDAConnectionClass();
    public TCustomDAConnectionClass()
      {
        FInstanceTypeHandle = typeof(TCustomDAConnection).TypeHandle;
        FClassParent = Borland.Vcl.TCustomConnection.__n74278777c85babf43a4772c2.__nb235c1e93c71e7796b98d39c;
    	}
    static TCustomDAConnectionClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomDAConnection).TypeHandle);
    }
    /// <summary>
    /// Overrides the owner-taking factory, so creating through a TCustomConnection class-object
    /// reference to this singleton yields a TCustomDAConnection owned by Owner.
    /// </summary>
    public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner)
    {return new TCustomDAConnection(Owner);}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{


	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TDATransactions : TDAList
{
    /// <summary>
    /// Class object for TDATransactions, with the same TDAList ax base and jh parent as
    /// TParamDescsClass.
    /// </summary>
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class TDATransactionsClass : TDAList.ax
    {static public TDATransactionsClass Instance = new TDATransactionsClass();
    public TDATransactionsClass()
      {
        FInstanceTypeHandle = typeof(TDATransactions).TypeHandle;
        FClassParent = TDAList.ax.jh;
    	}
    static TDATransactionsClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDATransactions).TypeHandle);
    }
    /// <summary>
    /// Creates an empty-constructed TDATransactions.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307()
    {return new TDATransactions();}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{


	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TDAConnections : TDAList
{
    /// <summary>
    /// Class object for TDAConnections, with the same TDAList base and parent.
    /// </summary>
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class TDAConnectionsClass : TDAList.ax
    {static public TDAConnectionsClass Instance = new TDAConnectionsClass();
    public TDAConnectionsClass()
      {
        FInstanceTypeHandle = typeof(TDAConnections).TypeHandle;
        FClassParent = TDAList.ax.jh;
    	}
    static TDAConnectionsClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDAConnections).TypeHandle);
    }
    /// <summary>
    /// Creates an empty-constructed TDAConnections.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307()
    {return new TDAConnections();}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{

using Borland.Vcl;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class EDAError : Borland.Vcl.EDatabaseError
{
    /// <summary>
    /// Class object for EDAError, derived from EDatabaseError's class object, so this exception
    /// type can also be created from a class reference.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class EDAErrorClass : Borland.Vcl.EDatabaseError.__n39a486dc23cae4b577812dc3
    {static public EDAErrorClass Instance = new EDAErrorClass();
    public EDAErrorClass()
      {
        FInstanceTypeHandle = typeof(EDAError).TypeHandle;
        FClassParent = Borland.Vcl.EDatabaseError.__n39a486dc23cae4b577812dc3.__nb235c1e93c71e7796b98d39c;
    	}
    static EDAErrorClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EDAError).TypeHandle);
    }
    /// <summary>
    /// Creates the exception from ErrorCode and Msg; it is returned, not thrown, so raising it is
    /// left to the caller.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307(int ErrorCode,
                 string Msg)
    {return new EDAError(ErrorCode, Msg);}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{

using Borland.Vcl;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TCustomDADataSet : TMemDataSet
{
    /// <summary>
    /// Class object for TCustomDADataSet, derived from TMemDataSet's class object bt with kd as its
    /// parent; TDAMetaDataClass uses the same base and parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TCustomDADataSetClass : TMemDataSet.bt
    {static public TCustomDADataSetClass Instance = new TCustomDADataSetClass();
    public TCustomDADataSetClass()
      {
        FInstanceTypeHandle = typeof(TCustomDADataSet).TypeHandle;
        FClassParent = TMemDataSet.bt.kd;
    	}
    static TCustomDADataSetClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomDADataSet).TypeHandle);
    }
    /// <summary>
    /// Overrides the owner-taking factory, so a TMemDataSet.bt reference to this singleton produces
    /// a TCustomDADataSet.
    /// </summary>
    public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner)
    {return new TCustomDADataSet(Owner);}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{

using Borland.Delphi;
using Borland.Vcl;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TDAParams : Borland.Vcl.TParams
{
    /// <summary>
    /// Class object for TDAParams, derived from TParams' class object __nff109ea374f47fe15c5e7cf9.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TDAParamsClass : Borland.Vcl.TParams.__nff109ea374f47fe15c5e7cf9
    {static public TDAParamsClass Instance = new TDAParamsClass();
    public TDAParamsClass()
      {
        FInstanceTypeHandle = typeof(TDAParams).TypeHandle;
        FClassParent = Borland.Vcl.TParams.__nff109ea374f47fe15c5e7cf9.__nb235c1e93c71e7796b98d39c;
    	}
    static TDAParamsClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDAParams).TypeHandle);
    }
    /// <summary>
    /// Owner overload; the MarshalByRefObject owner goes straight to the TDAParams constructor.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307(System.MarshalByRefObject Owner)
    {return new TDAParams(Owner);}
    /// <summary>
    /// Overload with no owner.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307()
    {return new TDAParams();}
    /// <summary>
    /// Overload taking a TCollectionItem class object, passed to the constructor as is. The three
    /// overloads differ only in their parameters, so the argument types choose among them at
    /// compile time.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307([Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Vcl.TCollectionItem.__n60825413b35711fca7359582))] Borland.Vcl.TCollectionItem.__n60825413b35711fca7359582 ItemClass)
    {return new TDAParams(ItemClass);}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{

using Borland.Delphi;
using Borland.Vcl;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TDAParam : Borland.Vcl.TParam
{
    /// <summary>
    /// Class object for TDAParam, derived from TParam's class object __n7dd7d0c07f08a73581677f31.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TDAParamClass : Borland.Vcl.TParam.__n7dd7d0c07f08a73581677f31
    {static public TDAParamClass Instance = new TDAParamClass();
    public TDAParamClass()
      {
        FInstanceTypeHandle = typeof(TDAParam).TypeHandle;
        FClassParent = Borland.Vcl.TParam.__n7dd7d0c07f08a73581677f31.__nb235c1e93c71e7796b98d39c;
    	}
    static TDAParamClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDAParam).TypeHandle);
    }
    /// <summary>
    /// Overrides the collection-taking factory, so a TParam class-object reference to this
    /// singleton yields a TDAParam placed in Collection.
    /// </summary>
    public override object __n44d8890f883820620ec58307(TCollection Collection)
    {return new TDAParam(Collection);}
    /// <summary>
    /// Second factory, building a TDAParam from its TParams and a TParamType.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307(TParams AParams, TParamType AParamType)
    {return new TDAParam(AParams, AParamType);}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{

using Borland.Delphi;
using Borland.Vcl;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TMacros : Borland.Vcl.TCollection
{
    /// <summary>
    /// Class object for TMacros, derived from TCollection's class object.
    /// </summary>
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class TMacrosClass : Borland.Vcl.TCollection.__n9b6f30f05d18bef4c68d63d9
    {static public TMacrosClass Instance = new TMacrosClass();
    public TMacrosClass()
      {
        FInstanceTypeHandle = typeof(TMacros).TypeHandle;
        FClassParent = Borland.Vcl.TCollection.__n9b6f30f05d18bef4c68d63d9.__nb235c1e93c71e7796b98d39c;
    	}
    static TMacrosClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMacros).TypeHandle);
    }
    /// <summary>
    /// Creates a TMacros for the given owner.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307(System.MarshalByRefObject Owner)
    {return new TMacros(Owner);}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{

using Borland.Delphi;
using Borland.Vcl;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TMacro : Borland.Vcl.TCollectionItem
{
    /// <summary>
    /// Class object for TMacro, derived from TCollectionItem's class object, as TDAParamInfoClass
    /// is.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TMacroClass : Borland.Vcl.TCollectionItem.__n60825413b35711fca7359582
    {static public TMacroClass Instance = new TMacroClass();
    public TMacroClass()
      {
        FInstanceTypeHandle = typeof(TMacro).TypeHandle;
        FClassParent = Borland.Vcl.TCollectionItem.__n60825413b35711fca7359582.__nb235c1e93c71e7796b98d39c;
    	}
    static TMacroClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMacro).TypeHandle);
    }
    /// <summary>
    /// Overrides the collection-taking factory, so items created through a TCollectionItem
    /// class-object reference to this singleton are TMacro instances.
    /// </summary>
    public override object __n44d8890f883820620ec58307(TCollection Collection)
    {return new TMacro(Collection);}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{

using Borland.Vcl;
using Borland.Delphi;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TDADetailDataLink : Borland.Vcl.TDetailDataLink
{
    /// <summary>
    /// Class object for TDADetailDataLink, derived from TDetailDataLink's class object.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TDADetailDataLinkClass : Borland.Vcl.TDetailDataLink.__n60cab40befaf5ba428c9b3a3
    {static public TDADetailDataLinkClass Instance = new TDADetailDataLinkClass();
    public TDADetailDataLinkClass()
      {
        FInstanceTypeHandle = typeof(TDADetailDataLink).TypeHandle;
        FClassParent = Borland.Vcl.TDetailDataLink.__n60cab40befaf5ba428c9b3a3.__nb235c1e93c71e7796b98d39c;
    	}
    static TDADetailDataLinkClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDADetailDataLink).TypeHandle);
    }
    /// <summary>
    /// Creates the link for the given TCustomDADataSet, the type TCustomDADataSetClass produces.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307(TCustomDADataSet DataSet)
    {return new TDADetailDataLink(DataSet);}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{


	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TDADataSetService : TDataSetService
{
    /// <summary>
    /// Class object for TDADataSetService, derived from TDataSetService's class object bs with kc
    /// as its parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TDADataSetServiceClass : TDataSetService.bs
    {static public TDADataSetServiceClass Instance = new TDADataSetServiceClass();
    public TDADataSetServiceClass()
      {
        FInstanceTypeHandle = typeof(TDADataSetService).TypeHandle;
        FClassParent = TDataSetService.bs.kc;
    	}
    static TDADataSetServiceClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDADataSetService).TypeHandle);
    }
    /// <summary>
    /// Overrides the factory that takes a TMemDataSet owner and returns a TDADataSetService for it.
    /// </summary>
    public override object __n44d8890f883820620ec58307(TMemDataSet AOwner)
    {return new TDADataSetService(AOwner);}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{

using Borland.Vcl;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TDADataSetUpdater : TDataSetUpdater, System.IDisposable
{
    /// <summary>
    /// Class object for TDADataSetUpdater, derived from TDataSetUpdater's class object bu with ke
    /// as its parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TDADataSetUpdaterClass : TDataSetUpdater.bu
    {static public TDADataSetUpdaterClass Instance = new TDADataSetUpdaterClass();
    public TDADataSetUpdaterClass()
      {
        FInstanceTypeHandle = typeof(TDADataSetUpdater).TypeHandle;
        FClassParent = TDataSetUpdater.bu.ke;
    	}
    static TDADataSetUpdaterClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDADataSetUpdater).TypeHandle);
    }
    /// <summary>
    /// Overrides the factory that takes a TDataSetService owner; TDADataSetServiceClass produces
    /// such owners.
    /// </summary>
    public override object __n44d8890f883820620ec58307(TDataSetService AOwner)
    {return new TDADataSetUpdater(AOwner);}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{


	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TDBAccessUtils
{
    /// <summary>
    /// Class object for TDBAccessUtils; only the type handle is set.
    /// </summary>
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class TDBAccessUtilsClass : Borland.Delphi.__na21253d601aa31a4612b438b
    {static public TDBAccessUtilsClass Instance = new TDBAccessUtilsClass();
    public TDBAccessUtilsClass()
      {
        FInstanceTypeHandle = typeof(TDBAccessUtils).TypeHandle;
    	}
    static TDBAccessUtilsClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDBAccessUtils).TypeHandle);
    }
    /// <summary>
    /// Creates a TDBAccessUtils with its parameterless constructor.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307()
    {return new TDBAccessUtils();}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{


	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TDAMetaData : TMemDataSet
{
    /// <summary>
    /// Class object for TDAMetaData, with the same TMemDataSet base and parent as
    /// TCustomDADataSetClass.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TDAMetaDataClass : TMemDataSet.bt
    {static public TDAMetaDataClass Instance = new TDAMetaDataClass();
    public TDAMetaDataClass()
      {
        FInstanceTypeHandle = typeof(TDAMetaData).TypeHandle;
        FClassParent = TMemDataSet.bt.kd;
    	}
    static TDAMetaDataClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDAMetaData).TypeHandle);
    }
    /// <summary>
    /// Overrides the component-owner factory and returns a TDAMetaData owned by AOwner.
    /// </summary>
    public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner)
    {return new TDAMetaData(AOwner);}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{


	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TCRDataSource : Borland.Vcl.TDataSource
{
    /// <summary>
    /// Class object for TCRDataSource, derived from TDataSource's class object.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TCRDataSourceClass : Borland.Vcl.TDataSource.__n7012d6909ba91cf464bbdab9
    {static public TCRDataSourceClass Instance = new TCRDataSourceClass();
    public TCRDataSourceClass()
      {
        FInstanceTypeHandle = typeof(TCRDataSource).TypeHandle;
        FClassParent = Borland.Vcl.TDataSource.__n7012d6909ba91cf464bbdab9.__nb235c1e93c71e7796b98d39c;
    	}
    static TCRDataSourceClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCRDataSource).TypeHandle);
    }
    /// <summary>
    /// Overrides the owner factory and returns a TCRDataSource owned by Owner.
    /// </summary>
    public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner)
    {return new TCRDataSource(Owner);}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{

using Borland.Delphi;
using Borland.Vcl;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TDASQLGenerator : System.IDisposable
{
    /// <summary>
    /// Class object for TDASQLGenerator; only the type handle is set.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TDASQLGeneratorClass : Borland.Delphi.__na21253d601aa31a4612b438b
    {static public TDASQLGeneratorClass Instance = new TDASQLGeneratorClass();
    public TDASQLGeneratorClass()
      {
        FInstanceTypeHandle = typeof(TDASQLGenerator).TypeHandle;
    	}
    static TDASQLGeneratorClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDASQLGenerator).TypeHandle);
    }
    /// <summary>
    /// Creates a generator for a TDADataSetService, the type TDADataSetServiceClass builds.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307(TDADataSetService AOwner)
    {return new TDASQLGenerator(AOwner);}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{

using Borland.Delphi;
using Borland.Vcl;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TDAParamInfo : Borland.Vcl.TCollectionItem
{
    /// <summary>
    /// Class object for TDAParamInfo, derived from TCollectionItem's class object.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.CLSCompliantAttribute(false)]
    public class TDAParamInfoClass : Borland.Vcl.TCollectionItem.__n60825413b35711fca7359582
    {static public TDAParamInfoClass Instance = new TDAParamInfoClass();
    public TDAParamInfoClass()
      {
        FInstanceTypeHandle = typeof(TDAParamInfo).TypeHandle;
        FClassParent = Borland.Vcl.TCollectionItem.__n60825413b35711fca7359582.__nb235c1e93c71e7796b98d39c;
    	}
    static TDAParamInfoClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDAParamInfo).TypeHandle);
    }
    /// <summary>
    /// Overrides the collection-taking factory and returns a TDAParamInfo placed in Collection.
    /// </summary>
    public override object __n44d8890f883820620ec58307(TCollection Collection)
    {return new TDAParamInfo(Collection);}
}
} // JallaRel.Dac.DBAccess

}

namespace JallaRel.Dac
{

using Borland.Delphi;
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TCRServerEnumerator
{
    /// <summary>
    /// Class object for TCRServerEnumerator; only the type handle is set.
    /// </summary>
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class TCRServerEnumeratorClass : Borland.Delphi.__na21253d601aa31a4612b438b
    {static public TCRServerEnumeratorClass Instance = new TCRServerEnumeratorClass();
    public TCRServerEnumeratorClass()
      {
        FInstanceTypeHandle = typeof(TCRServerEnumerator).TypeHandle;
    	}
    static TCRServerEnumeratorClass()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCRServerEnumerator).TypeHandle);
    }
    /// <summary>
    /// Creates a TCRServerEnumerator with its parameterless constructor.
    /// </summary>
    public virtual object __n44d8890f883820620ec58307()
    {return new TCRServerEnumerator();}
}
} // JallaRel.Dac.DBAccess

}
