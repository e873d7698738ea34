/*
 * Represents one statement of a script by its span in the script text: start and end positions,
 * lines and offsets, none of which this class sets. The owning TDAScript cuts the SQL from that
 * span on demand, and the script is reached through the owning TDAStatements collection, so an
 * item only works while it is in such a collection. Parameters are built on the first read of
 * Params by parsing that SQL against the script's command, then cached. Execute makes sure the
 * script's processor exists and hands it the statement text, type and omit flag.
 */
using JallaRel.Dac.Units;
using Borland.Delphi;
using Borland.Vcl;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JallaRel.Dac
{
  [TUnitName("JallaRel.Dac.DAScript")]
  public partial class TDAStatement : TCollectionItem
  {
    protected internal bool FOmit = false;
    protected internal int FStatementType = 0;
    protected internal int FStartPos = 0;
    protected internal int FEndPos = 0;
    protected internal int FStartLine = 0;
    protected internal int FEndLine = 0;
    protected internal int FStartOffset = 0;
    protected internal int FEndOffset = 0;
    protected internal TDAParams FParams = default(TDAParams);
    
    static TDAStatement()
    {
      RuntimeHelpers.RunClassConstructor(typeof(DAScript).TypeHandle);
    }
    
    protected internal string GetSQL()
    {
      // The length argument is the character span; for example, StartPos 10 and EndPos 25 give 15.
      // The lines and offsets locate the start and end within the text.
      return Script.GetSQLText(FStartLine, FEndLine, FStartOffset, FEndOffset, FEndPos - FStartPos);
    }
    
    protected internal TDAScript GetScript()
    {
      // Requires the item's collection to be a TDAStatements; with any other collection the as
      // cast yields null and reading FScript throws.
      return (this.Collection as TDAStatements).FScript;
    }
    
    protected internal TDAParams GetParams()
    {
      // Built only on first access; later calls return the same object, so SQL text that changes
      // afterwards is not parsed again.
      if (FParams == null)
      {
        FParams = CreateParams();
        TDBAccessUtils.ParseSQL(TDBAccessUtils.MetaClass.Instance, Script.FCommand, this.SQL, FParams, "");
      }
      TDAParams result = FParams;
      return result;
    }
    
    protected internal TDAParams CreateParams()
    {
      return TDBAccessUtils.CreateParamsObject(TDBAccessUtils.MetaClass.Instance, Script.FCommand);
    }
    
    public override void Destroy()
    {
      // Disposed_ makes every Destroy call after the first do nothing.
      if (!Disposed_)
      {
        FParams.Free();
        base.Destroy();
        Disposed_ = true;
      }
    }
    
    [Browsable(false)]
    public TDAScript Script
    {
      get
      {
        TDAScript result;
        result = GetScript();
        return result;
      }
    }
    
    [Browsable(false)]
    public string SQL
    {
      get
      {
        string result;
        result = GetSQL();
        return result;
      }
    }
    
    [Browsable(false)]
    public bool Omit
    {
      get
      {
        bool result;
        result = FOmit;
        return result;
      }
      set
      {
        FOmit = value;
      }
    }
    
    [Browsable(false)]
    public int StartPos
    {
      get
      {
        int result;
        result = FStartPos;
        return result;
      }
    }
    
    [Browsable(false)]
    public int EndPos
    {
      get
      {
        int result;
        result = FEndPos;
        return result;
      }
    }
    
    [Browsable(false)]
    public int StartLine
    {
      get
      {
        int result;
        result = FStartLine;
        return result;
      }
    }
    
    [Browsable(false)]
    public int EndLine
    {
      get
      {
        int result;
        result = FEndLine;
        return result;
      }
    }
    
    [Browsable(false)]
    public int StartOffset
    {
      get
      {
        int result;
        result = FStartOffset;
        return result;
      }
    }
    
    [Browsable(false)]
    public int EndOffset
    {
      get
      {
        int result;
        result = FEndOffset;
        return result;
      }
    }
    
    [Browsable(false)]
    public TDAParams Params
    {
      get
      {
        TDAParams result;
        result = GetParams();
        return result;
      }
    }
    
    public void Execute()
    {
      // CheckProcessor must come first, because the next line dereferences FProcessor.
      Script.CheckProcessor();
      bool incomplete_;
      // FOmit is passed by ref, so the processor can change Omit, and the incomplete flag it
      // returns is discarded. FParams is passed as stored, so only parameters built by an earlier
      // Params read reach the processor.
      Script.FProcessor.ExecuteStatement(GetSQL(), FStatementType, ref FOmit, out incomplete_, FParams);
    }
    
    public TDAStatement(TCollection Collection) : base(Collection)
    {
    }
  }
}
