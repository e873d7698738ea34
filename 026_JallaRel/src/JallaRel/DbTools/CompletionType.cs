/*
 * Defines completion kinds as single-bit long flags, with composite masks made by OR-ing them, and
 * maps kind names to flags through Parse. An instance made by Iterator holds a kind set cut down
 * to an allowed mask. It visits one bit position per MoveNext and returns, for each position, the
 * part of that set found there. Callers therefore get kinds in a fixed order and must skip the
 * zero results.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools
{
 public class CompletionType: IEnumerable, IEnumerator
 {
  public const long None              = 0x0000L;
  public const long Root              = 0x0001L;

  public const long Variable          = 0x0002L; //(Oracle..., Lokalni, izlazni ...), identifikator 
  public const long Constant          = 0x0004L; //(IntL, StrL, FloatL, DateL, TimeL, BoolL, BinL, NullL)
  public const long Parameter         = 0x0008L; //(Normal, Out, InOut)
  public const long Alias             = 0x0010L; //(Table, Column, Func, Proc)
  public const long Column            = 0x0020L;
  public const long Keyword           = 0x0040L; //(SQL kljucna rijec)

  public const long Table             = 0x0080L; //{Simple, Object, Array, Temporary, Partitioned, ExternalType}, Type {organization index, heap, object}, kolone{tipovi...}
  public const long View              = 0x0100L; //,String
  public const long MaterializedView  = 0x0200L; //,String
  public const long Function          = 0x0400L; //, Aggregate , Code  
  public const long Procedure         = 0x0800L; //,Code
  public const long Package           = 0x1000L; //,Code
  public const long Sequence          = 0x2000L;
  public const long Schema            = 0x4000L;
  public const long Synonym           = 0x8000L;

  public const long ObjectType        =   0x010000L;
  public const long ArrayType         =   0x020000L;
  public const long TableType         =   0x040000L;
  public const long UserType          =   0x080000L; //UserType
  public const long BuiltInType       =   0x100000L;

  public const long Trigger           =   0x200000L;
  public const long ObjectTypeBody    =   0x400000L;
  public const long PackageBody       =   0x800000L;
  public const long Cluster           =  0x1000000L;
  public const long Context           =  0x2000000L;
  public const long Controlfile       =  0x4000000L;
  public const long Database          =  0x8000000L;
  public const long DbLink            = 0x10000000L;
  public const long Dimension         = 0x20000000L;
  public const long Directory         = 0x40000000L;
  public const long Diskgroup         = 0x80000000L;
  public const long Index             =0x100000000L;
  public const long Indextype         =0x200000000L;
  public const long Java              =0x400000000L;
  public const long Library           =0x800000000L;
  public const long Log               =0x1000000000L;
  public const long Operator          =0x2000000000L;
  public const long Outline           =0x4000000000L;
  public const long Profile           =0x8000000000L;
  public const long Role              =0x10000000000L;
  public const long Segment           =0x20000000000L;
  public const long Tablespace        =0x40000000000L;
  public const long User              =0x80000000000L;
  public const long MaterializedViewLog =0x100000000000L;

  public const long Cursor            =0x200000000000L;
  public const long Udf               =0x400000000000L;
  public const long Event             =0x800000000000L;

  /// <summary>
  /// All covers the 48 low bits, Root through Event, and MoveNext stops at the first shift beyond
  /// it.
  /// </summary>
  public const long All               =0xffffffffffffL;
  /// <summary>
  /// Covers the bits from Variable through BuiltInType, so None and Root are left out.
  /// </summary>
  public const long Completion        = 0x1ffffeL;
  /// <summary>
  /// Besides the catalogue objects, it also keeps ObjectType, ArrayType, TableType, Cursor, Udf and
  /// Event.
  /// </summary>
  public const long DbObject          = All & ~(None | Root | Variable | Constant | Parameter | Alias | Column | Keyword | UserType | BuiltInType);
  public const long Bodies            = ObjectTypeBody | PackageBody;

  public const long DbCompletion      = Table | View | MaterializedView | Function | Procedure | Package | Sequence | Schema | Synonym | ObjectType | ArrayType | TableType;
  public const long ParameterOwners   = Function | Procedure;
  public const long StatementScope    = Variable | Constant | Parameter | Alias | Column | Function | Procedure | ArrayType | TableType | UserType | Cursor;
  public const long TableMembers      = Table | View | MaterializedView;
  public const long Types             = ObjectType | ArrayType | TableType | UserType;
  // Names the MySQL part's completion (023) gives: no kind in particular, a keyword, every kind, a name standing for
  // another object (its RealCompletion), the objects only a script declares, and the code templates' kind (the
  // value its CompletionHelper registers their image under).
  public const long Any               = None;
  public const long SqlKeyword        = Keyword;
  public const long AllObjectsMask    = All;
  public const long Command           = Synonym;
  public const long ScriptObjectsMask = Variable | Constant | Parameter | Alias | Cursor;
  /// <summary>
  /// Unlike the flags above, it has many bits set and lies above All, so MoveNext never visits it
  /// and Parse never returns it.
  /// </summary>
  public const long SqlTemplate       = 8387230210669507685L;

  /// <summary>
  /// _current is the bit being visited (None before the first MoveNext), and _types is the set
  /// being iterated.
  /// </summary>
  private long _current;
  private long _types;
  private long _allowedTypes;
  private CompletionType(long type)
  {
   _types = type;
  }

  /// <summary>
  /// Reset must run after _allowedTypes is set, because it ANDs _types with that mask. For example,
  /// Table|Schema|Trigger with allowed DbCompletion leaves Table|Schema.
  /// </summary>
  public static CompletionType Iterator(long type, long allowedTypes)
  {
   var iterator = new CompletionType(type);
   iterator._allowedTypes = allowedTypes;
   iterator.Reset();
   return iterator;
  }
 
  /// <summary>
  /// Any non-zero value with the sign bit clear counts as valid, and it is not checked against All.
  /// </summary>
  public static bool IsValidType(long type)
  {
   return type > None;
  }

  /// <summary>
  /// Surrounding whitespace and letter case are ignored, so " Table " gives Table. Several
  /// spellings share one flag, and any unmatched name returns None. A null name throws
  /// NullReferenceException at Trim.
  /// </summary>
  public static long Parse(string name)
  {
   switch (name.Trim().ToLower())
   {
    case "root"   : return Root;
    case "variable" : return Variable;
    case "parameter" : return Parameter;
    case "alias" : return Alias;
    case "column" : return Column;
    case "keyword" : return Keyword;
    case "table" : return Table;
    case "view" : return View;
    case "materializedview" : return MaterializedView;
    case "function" : return Function;
    case "procedure" : return Procedure;
    case "package" : return Package;
    case "sequence" : return Sequence;
    case "schema" : return Schema;
    case "synonym" : return Synonym;
    case "objecttype" : return ObjectType;
    case "arraytype" : return ArrayType;
    case "tabletype" : return TableType;
    case "subtype" : case "type" : case "usertype" : return UserType;
    case "builtintype" : return BuiltInType;
    case "trigger" : return Trigger;
    case "objecttypebody" : case "typebody": return ObjectTypeBody;
    case "packagebody" : return PackageBody;
    case "cluster" : return Cluster;
    case "context" : return Context;
    case "controlfile" : return Controlfile;
    case "database" : return Database;
    case "dblink" : return DbLink;
    case "dimension" : return Dimension;
    case "directory" : return Directory;
    case "diskgroup" : return Diskgroup;
    case "index" : return Index;
    case "indextype" : return Indextype;
    case "java" : return Java;
    case "library" : return Library;
    case "log" : return Log;
    case "operator" : return Operator;
    case "outline" : return Outline;
    case "profile" : return Profile;
    case "role" : return Role;
    case "segment" : return Segment;
    case "tablespace" : return Tablespace;
    case "user" : return User;
    case "materializedviewlog" : return MaterializedViewLog;
    case "cursor" : return Cursor;
    case "udf" : return Udf; // User def function
    case "event" : return Event;
    case "constant" : return Constant;
   }
   return None;
  }

  /// <summary>
  /// Returns the instance itself, so foreach advances this object's own cursor without rewinding
  /// it; a new pass needs Reset first.
  /// </summary>
  public IEnumerator GetEnumerator()
  { 
   return this;
  }

  /// <summary>
  /// Intersecting again with the same mask changes nothing more, so repeated Resets only rewind the
  /// cursor.
  /// </summary>
  public void Reset()
  {
   _current = None;
   _types &= _allowedTypes;
  }

  /// <summary>
  /// At the Root position it reports the set's Schema bit, so schemas come first. At every other
  /// position it gives the set's bit there, or 0 when that kind is absent, as a boxed long.
  /// </summary>
  public object Current
  {
   get
   { 
    if (_current == Root)
     return _types & CompletionType.Schema;
    else
     return _types & _current;
   }
  }

  /// <summary>
  /// Moves to Root first, then shifts left one bit per call. Schema is skipped because Current
  /// already reported it at Root. After Event, 0x800000000000 &lt;&lt; 1 exceeds All, so 47
  /// positions are visited.
  /// </summary>
  public bool MoveNext()
  {
   if (_current == None)
    _current = Root;
   else
    _current <<= 1;
   if (_current == Schema) return MoveNext();
   return _current < All && _current > None;
  }
 }
}
