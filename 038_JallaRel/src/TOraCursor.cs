/*
 * Manages one Oracle cursor handle in one of two call styles: an OCI 7.3 cursor data area, which
 * is a zeroed 64-byte unmanaged block, or an OCI 8 statement handle. The statement handle is kept
 * in a pointer-sized unmanaged cell that the constructor allocates and Destroy frees, and every
 * read or write of hOCIStmt goes through that cell. The CDA and OCIStmt getters create handles on
 * first use through AllocCursor, and FreeCursor releases them. Changing the call style frees the
 * existing cursor first, and storing a statement handle reapplies the remembered prefetch row
 * count.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Runtime.InteropServices;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Odac.Units;

namespace
   JallaRel.Odac
{

public partial class TOraCursor: TCRCursor
{
  internal PCDA FCDA;
  internal TCursorState FState;
  internal TOCICallStyle FOCICallStyle;
  internal bool FScrollable;
  internal bool FStatementCache;
  /// <summary>
  /// Remembered prefetch count, reapplied by SethOCIStmt each time a statement handle is stored; 0
  /// turns prefetching off.
  /// </summary>
  internal int FPrefetchRows;
  internal void DisablePrefetching()
  {
    SetPrefetchRows( 0);
  }

// Public
  public TOraCursor()
  {
    FState = TCursorState.csInactive;
    this.FOCICallStyle = OraCall.OCICallStyle;
    // Allocates the handle cell and zeroes it, so hOCIStmt reads as no handle until one is
    // allocated.
    phOCIStmt = Marshal.AllocHGlobal(Marshal.SizeOf(IntPtr.Zero));
    Marshal.WriteIntPtr(phOCIStmt, IntPtr.Zero);
  }

  public override void
  Destroy()
  {
    // Disposed_ makes repeated calls harmless; FreeCursor must run before the cell is freed
    // because it reads and clears the handle through phOCIStmt.
    if( Disposed_ == false)
    {
      FreeCursor();
      Marshal.FreeHGlobal(phOCIStmt);
      base.Destroy();
      Disposed_= true;
    }
  }

  // Public
  public void
  AllocCursor( [DefaultParameterValue(false)] bool StatementCache)
  {
    IntPtr hStmt = IntPtr.Zero;

    // A zero call style means none was chosen, so the global OraCall style is taken instead.
    if( FOCICallStyle == 0)
      FOCICallStyle = OraCall.OCICallStyle;

    if( FOCICallStyle == TOCICallStyle.OCI73)
    {
      if( (IntPtr)FCDA == IntPtr.Zero)
      {
        FCDA = (PCDA)Marshal.AllocHGlobal(64);
        MemUtils.FillChar((IntPtr)FCDA, 64, 0);
      }
    }
    else
      if( FOCICallStyle == TOCICallStyle.OCI80)
      {
        if( hOCIStmt == IntPtr.Zero)
        {
          // Error and environment handles fall back to OraCall's; hOCIError must be set before
          // hOCIStmt, because storing the handle applies prefetch attributes using it.
          if( hOCIEnv == IntPtr.Zero)
            hOCIEnv = OraCall.hOCIEnv;
          if( hOCIError == IntPtr.Zero)
            hOCIError = OraCall.hOCIError;

          FStatementCache = StatementCache;
          // With statement caching no handle is allocated here, and FreeCursor later returns a
          // nonzero handle with OCIStmtRelease instead of OCIHandleFree.
          if( FStatementCache == false)
          {
            OraCall.Check(OraCall.OCIHandleAlloc(hOCIEnv, ref hStmt,
              OraCall.OCI_HTYPE_STMT, 0, IntPtr.Zero), IntPtr.Zero);
            hOCIStmt = hStmt;
          }
        }
      }
      else
        CheckOCI();
  }


  public void
  FreeCursor()
  {
    // Each branch first checks that the current call style matches the handle being freed and
    // raises an error otherwise.
    if( (IntPtr)FCDA != IntPtr.Zero)
    {
      CheckOCI73();

      Marshal.FreeHGlobal((IntPtr)FCDA);
      FCDA = (PCDA)IntPtr.Zero;
    }
    if( hOCIStmt != IntPtr.Zero)
    {
      CheckOCI80();

      if( FStatementCache)
        OraCall.Check(OraCall.OCIStmtRelease(hOCIStmt, hOCIError, null, 0, 0), IntPtr.Zero);
      else
        if( hOCIEnv != IntPtr.Zero || OraCall.PossibleOCICallStyles == TOCICallStyleSet.OCI80)
          OraCall.Check(OraCall.OCIHandleFree(hOCIStmt, OraCall.OCI_HTYPE_STMT), IntPtr.Zero);

      // Clearing the handle through the setter sets no prefetch attributes, since SetPrefetchRows
      // skips a zero handle.
      hOCIStmt = IntPtr.Zero;
      hOCIError = IntPtr.Zero;
      hOCIEnv = IntPtr.Zero;
    }
  }

  public override void
  Disconnect()
  {
    FreeCursor();
  }

  internal PCDA
  GetCDA()
  {
    // Raises unless the call style is OCI73, then allocates the data area on first use.
    CheckOCI73();

    if( (IntPtr)FCDA == IntPtr.Zero)
      AllocCursor(false);

    return FCDA;
  }

  internal IntPtr
  GethOCIStmt()
  {
    return Marshal.ReadIntPtr(phOCIStmt);
  }

  internal void
  SethOCIStmt( IntPtr Value)
  {
    Marshal.WriteIntPtr(phOCIStmt, Value);
    // Prefetching is switched off when no count was set or OCIVersion is below 9000, for example
    // 8174; otherwise the stored count is applied to the new handle.
    if( FPrefetchRows == 0 || OraCall.OCIVersion < 9000)
      DisablePrefetching();
    else
      SetPrefetchRows(FPrefetchRows);
  }

  // Public
  [Browsable(false)]
  public PCDA
  CDA
  {
    get{
        return GetCDA();
       }
  }

  internal IntPtr
  GetOCIStmt()
  {
    CheckOCI80();

    if( hOCIStmt == IntPtr.Zero)
      AllocCursor(false);

    return hOCIStmt;
  }

  internal IntPtr
  GetOCIStmtPtr()
  {
    CheckOCI80();

    if( hOCIStmt == IntPtr.Zero)
      AllocCursor(false);

    // Returns the address of the cell holding the handle, not the handle itself, after making sure
    // a handle exists.
    return phOCIStmt;
  }

  // Public
  [Browsable(false)]
  public IntPtr
  OCIStmt
  {
    get{
        return GetOCIStmt();
       }
  }

  [Browsable(false)]
  public IntPtr
  OCIStmtPtr
  {
    get{
        return GetOCIStmtPtr();
       }
  }

  internal IntPtr hOCIStmt
  {
    get{
      return GethOCIStmt();
    }
    set{
      SethOCIStmt(value);
    }
  }

  internal IntPtr phOCIStmt = IntPtr.Zero;

  internal IntPtr hOCIError = IntPtr.Zero;
  internal IntPtr hOCIEnv = IntPtr.Zero;

  // Public
  [Browsable(false)]
  public TCursorState
  State
  {
    get{
        return FState;
       }
    set{
        FState = value;
       }
  }

  public override bool
  CanFetch()
  {
    // This relies on the order of TCursorState: a cursor can fetch from csExecuted up to, but not
    // including, csFetched.
    return FState >= TCursorState.csExecuted && FState < TCursorState.csFetched;
  }

  [Browsable(false)]
  public TOCICallStyle
  OCICallStyle
  {
    get{
        return FOCICallStyle;
       }
    set{
        SetOCICallStyle(value);
       }
  }

  internal void
  SetOCICallStyle(TOCICallStyle Value)
  {
    if( Value != FOCICallStyle)
    {
      // The old cursor is freed while the old style is still current, because FreeCursor's style
      // checks would raise an error once the style changed.
      FreeCursor();
      FOCICallStyle = Value;
    }
  }


  protected internal void
  CheckOCI()
  {
    // Only OCI73 and OCI80 count as an initialized call style; any other value raises an error.
    if( OCICallStyle != TOCICallStyle.OCI73 && OCICallStyle != TOCICallStyle.OCI80)
      OraError.RaiseError(@"OCI is not inizialized");
  }

  protected internal void
  CheckOCI73()
  {
    if( OCICallStyle != TOCICallStyle.OCI73)
      OraError.RaiseError(@"Need Oracle 7.3 Call Interface");
  }

  protected internal void
  CheckOCI80()
  {
    if( OCICallStyle != TOCICallStyle.OCI80)
      OraError.RaiseError(@"Need Oracle 8 Call Interface");
  }

  [Browsable(false)]
  public int
  PrefetchRows
  {
    get{
      return FPrefetchRows;
    }
    set{
      FPrefetchRows = value;
      // The value is stored before it is applied, so a count set before any handle exists still
      // takes effect when one is stored.
      SetPrefetchRows(value);
    }
  }

  internal void
  SetPrefetchRows( int Value)
  {
    if( this.FOCICallStyle == TOCICallStyle.OCI80)
    {
      // Nothing is set without a handle or when OCIVersion divided by 10 is 816: 8163 gives 816
      // and is skipped, while 9201 gives 920 and is applied.
      if( hOCIStmt != IntPtr.Zero && (OraCall.OCIVersion / 10) != 816)
      {
        OraCall.Check(OraCall.OCIAttrSet2(hOCIStmt, OraCall.OCI_HTYPE_STMT,
          ref Value, 0, OraCall.OCI_ATTR_PREFETCH_ROWS, hOCIError), IntPtr.Zero);
        // A zero count also writes 0 to the prefetch memory attribute; nonzero counts leave that
        // attribute unchanged.
        if( Value == 0)
        {
          OraCall.Check(OraCall.OCIAttrSet2(hOCIStmt, OraCall.OCI_HTYPE_STMT,
            ref Value, 0, OraCall.OCI_ATTR_PREFETCH_MEMORY, hOCIError), IntPtr.Zero);
        }
      }
    }
  }

}; // TOraCursor

}
