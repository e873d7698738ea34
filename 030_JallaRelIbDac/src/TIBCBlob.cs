/*
 * TIBCBlob keeps a database blob either cached in memory through the TCompressedBlob base or reads
 * it straight from the server through IBCCall's isc_* functions. The ID, blob handle, status
 * vector and both connection handles live in unmanaged cells allocated in the constructor and
 * released in Destroy, so their addresses can be handed to native calls that write results back
 * into them. AllocBlob opens an existing blob by ID or creates a new one, rebuilding the parameter
 * buffer through CreateBPB when subtype, charset or stream settings changed, and loads length and
 * segment info through GetBlobInfo on reads. Uncached reads need an open handle: segmented blobs
 * are pulled into the cache, stream blobs are sought and read in PieceSize pieces. Setting ID or
 * Handle frees the current blob first, and Check turns any positive status into an EIBCError.
 */
using System;
using System.Data.Common;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac
{
  public partial class TIBCBlob: TCompressedBlob
  {
  /// <summary>
  /// Each of these five fields points to an unmanaged cell owned by this object, not to the value
  /// itself; native calls receive the pointer and write through it, and the Get/Set helpers read or
  /// write the stored value.
  /// </summary>
  internal IntPtr  FID; // pointer for isc_blob_id_t FID;
  internal IntPtr  FHandle; // pointer for isc_blob_handle_t FHandle;
  internal IntPtr  FStatusVector; // pointer for IBCStatusArray FStatusVector;
  internal IntPtr  FDbHandle; // pointer for isc_db_handle_t FDbHandle;
  internal IntPtr  FTrHandle; // pointer for isc_tr_handle_t FTrHandle;
  /// <summary>
  /// True once GetBlobInfo has filled FBlobLength, FNumSegments, FMaxSegmentSize and FStreamed;
  /// FreeBlob (and so SetID) and SetStreamed clear it so the next CheckInfo asks the server again.
  /// </summary>
  internal bool FInfoReaded;
  internal UInt32 FBlobLength;
  internal UInt32 FNumSegments;
  internal UInt16 FMaxSegmentSize;
  /// <summary>
  /// True only for a handle opened or created by AllocBlob; only then does CloseBlob call
  /// isc_close_blob.
  /// </summary>
  internal bool FNativeHandle;
  internal bool FCached;
  /// <summary>
  /// Only the first FBPBLength bytes are passed to the native open and create calls; the rest is
  /// spare capacity.
  /// </summary>
  internal Byte[] FBPB;
  internal Int32 FBPBLength;
  /// <summary>
  /// Set in the constructor and by every setter that affects the BPB; AllocBlob rebuilds the BPB
  /// only while it is set.
  /// </summary>
  internal bool FParamsChanged;
  internal bool FStreamed;
  internal bool FSubTypeChanged;
  internal bool FConversionSubTypeChanged;
  internal Int32 FSubType;
  internal Int32 FCharsetID;
  internal Int32 FConversionSubType;
  internal Int32 FConversionCharsetID;

  /// <summary>
  /// While set, CheckValue loads the blob through ReadBlob and GetSize asks LengthBlob; LengthBlob,
  /// Clear and Truncate(0) clear it.
  /// </summary>
  protected internal bool FNeedReadBlob;

  internal long GetID()
  {
    return Marshal.ReadInt64(FID);
  }

  internal IntPtr GetHandle()
  {
    return Marshal.ReadIntPtr(FHandle);
  }

  internal IntPtr GetDbHandle()
  {
    return Marshal.ReadIntPtr(FDbHandle);
  }

  internal IntPtr GetTrHandle()
  {
    return Marshal.ReadIntPtr(FTrHandle);
  }

  /// <summary>
  /// FreeBlob closes any open handle and zeroes the ID before the new value is written, so no
  /// handle stays open on a blob the ID no longer names.
  /// </summary>
  internal void SetID(long Value)
  {
    FreeBlob();
    Marshal.WriteInt64(FID, Value);
  }

  internal void SetHandle(IntPtr Value)
  {
    FreeBlob();
    Marshal.WriteIntPtr(FHandle, Value);

    // A non-zero handle assigned here is treated as not opened by this object, so CloseBlob will
    // only forget it, never close it.
    if (Marshal.ReadIntPtr(FHandle) != IntPtr.Zero)
      FNativeHandle = false;
  }

  internal void SetDbHandle(IntPtr Value)
  {
    Marshal.WriteIntPtr(FDbHandle, Value);
  }

  internal void SetTrHandle(IntPtr Value)
  {
    Marshal.WriteIntPtr(FTrHandle, Value);
  }

  /// <summary>
  /// The Changed flag records an explicit assignment, so CreateBPB emits the subtype even when it
  /// is zero; charset IDs use -1 instead to mean unset.
  /// </summary>
  internal void SetSubType(Int32 Value)
  {
    FSubTypeChanged = true;
    FParamsChanged = true;
    FSubType = Value;
  }

  internal void SetCharsetID(Int32 Value)
  {
    FParamsChanged = true;
    FCharsetID = Value;
  }

  internal void SetConversionSubType(Int32 Value)
  {
    FConversionSubTypeChanged = true;
    FParamsChanged = true;
    FConversionSubType = Value;
  }

  internal void SetConversionCharsetID(Int32 Value)
  {
    FParamsChanged = true;
    FConversionCharsetID = Value;
  }

  internal void SetStreamed(bool Value)
  {
    if (FStreamed != Value)
    {
      // Turning streaming off is refused while a handle is open; otherwise the new mode is stored,
      // the BPB marked for rebuild and cached info dropped so type and length are read again.
      if (!Value && (GetHandle() != IntPtr.Zero))
        IBCError.RaiseError(IBCConsts.SCannotChangeStreamed);

      FStreamed = Value;
      FParamsChanged = true;
      FInfoReaded = false;
    }
  }

  internal void SetCached([In]bool Value)
  {
    if (FCached != Value)
    {
      // Caching can be disabled only while no piece of data is held in memory; enabling it first
      // reads the whole blob into memory through ReadBlob.
      if (!Value)
      {
        if ((IntPtr)FirstPiece() != IntPtr.Zero)
          IBCError.RaiseError(IBCConsts.SCannotDisableBlobCache);
      }
      else
        ReadBlob();

      FCached = Value;
    }
  }

  protected internal IntPtr GetIDPtr()
  {
    return FID;
  }

  /// <summary>
  /// A status above zero is an error: the SQL code is taken from the status vector, GetIBError
  /// fills database code, SQL state and message, and an EIBCError carrying them is thrown. Zero or
  /// negative status returns silently.
  /// </summary>
  protected internal void Check(Int32 Status)
  {
    Int32 SQLCode;
    string Message = null, SQLState = null;
    Int32 IBDatabaseCode = 0;

    if (Status > 0)
    {
      SQLCode = IBCCall.isc_sqlcode(FStatusVector);
      IBCCall.GetIBError(SQLCode, ref IBDatabaseCode, ref FStatusVector,  
        ref SQLState, ref Message);

      throw new EIBCError(
        SQLCode,
        IBDatabaseCode,
        SQLState,
        Message);
    }
  }

  /// <summary>
  /// Requests four info items for the open blob and parses the reply, a run of entries each made of
  /// a one-byte code, a two-byte length and that many value bytes, until isc_info_end or the end of
  /// the 32-byte buffer.
  /// </summary>
  protected internal void GetBlobInfo()
  {
    Int32 I, Len;
    Byte Code;
    const int bufLen = 32;
    IntPtr buf, blobItems;
    Int32 blobItemsLen;

    buf = Marshal.AllocHGlobal(bufLen);
    blobItemsLen = 4;
    blobItems = Marshal.AllocHGlobal(blobItemsLen);

    try
    {
      Marshal.WriteByte(blobItems, 0, IBCConsts.isc_info_blob_num_segments);
      Marshal.WriteByte(blobItems, 1, IBCConsts.isc_info_blob_max_segment);
      Marshal.WriteByte(blobItems, 2, IBCConsts.isc_info_blob_total_length);
      Marshal.WriteByte(blobItems, 3, IBCConsts.isc_info_blob_type);

      Check(IBCCall.isc_blob_info(FStatusVector, FHandle, (Int16)blobItemsLen, blobItems, (Int16)bufLen, 
        buf));

      I = 0;
      while ((I < bufLen) && (Marshal.ReadByte(buf, I) != IBCConsts.isc_info_end))
      {
        Code = Marshal.ReadByte(buf, I);
        Len = Marshal.ReadInt16(buf, I + 1);
        switch (Code)
        {
          case IBCConsts.isc_info_blob_num_segments:
            FNumSegments = (UInt32)GetInfoValue(buf, I + 3, Len);
            break;
          case IBCConsts.isc_info_blob_max_segment:
            FMaxSegmentSize = (UInt16)GetInfoValue(buf, I + 3, Len);
            break;
          case IBCConsts.isc_info_blob_total_length:
            FBlobLength = (UInt32)GetInfoValue(buf, I + 3, Len);
            break;
          case IBCConsts.isc_info_blob_type:
            // FStreamed becomes true only when the server reports the stream type.
            FStreamed = (GetInfoValue(buf, I + 3, Len) == IBCConsts.isc_bpb_type_stream);
            break;
        }
        // Example: an entry at I=0 with length 4 has its value in bytes 3 to 6, and the next entry
        // starts at I=7.
        I = I + 3 + Len;
      }
    }
    finally
    {
      Marshal.FreeHGlobal(buf);
      Marshal.FreeHGlobal(blobItems);
    }

    FInfoReaded = true;
  }

  protected override void CheckValue()
  {
    if (FNeedReadBlob)
      ReadBlob();
  }

  /// <summary>
  /// While the blob still has to be loaded, the size comes from the server instead of the in-memory
  /// pieces.
  /// </summary>
  protected override UInt32 GetSize()
  {
    UInt32 Result;

    if (FNeedReadBlob)
      Result = (UInt32)(LengthBlob());
    else
      Result = base.GetSize();

    return Result;
  }

  protected internal void CheckAlloc()
  {
    if (Marshal.ReadIntPtr(FHandle) == IntPtr.Zero)
      IBCError.RaiseError(IBCConsts.SBlobNotAllocatted);
  }

  protected internal void CheckDatabase()
  {
    if (FDbHandle == IntPtr.Zero)
      IBCError.RaiseError(IBCConsts.SConnectionNotAssigned);
  }

  protected internal void CheckTransaction()
  {
    if (FTrHandle == IntPtr.Zero)
      IBCError.RaiseError(IBCConsts.STransactionNotAssigned);
  }

  protected internal byte CharSize()
  {
    byte Result = 1;

    if (FIsUnicode)
      Result = 2;

    return Result;
  }

  /// <summary>
  /// Info is loaded by opening the blob for reading; with no handle and a zero ID, AllocBlob raises
  /// an error.
  /// </summary>
  protected internal void CheckInfo()
  {
    if (!FInfoReaded)
      AllocBlob(true);
  }

  /// <summary>
  /// Rebuilds the BPB from scratch in a 128-byte buffer: empty when nothing is set, otherwise a
  /// version byte followed by three-byte clumps (tag, length 1, value). Example: with only
  /// FCharsetID=3 set, the length is 4: version, source_interp, 1, 3.
  /// </summary>
  protected internal void CreateBPB()
  {
    Int32 RealSize = 128;
    Array.Resize<Byte>(ref this.FBPB, RealSize);
    
    FBPBLength = 0;

    if (FSubTypeChanged || (FCharsetID >= 0) || 
      FConversionSubTypeChanged || (FConversionCharsetID >= 0) || FStreamed)
    {
      FBPBLength = 1;
      FBPB[0] = IBCConsts.isc_bpb_version1;
      
      try
      {
        // At most five clumps follow the version byte, 15 bytes in all, so asking for
        // FBPBLength+19 stays within the 128 bytes already allocated.
        CheckAndExpandBPB(this, FBPBLength + 19, ref RealSize);

        if (FSubTypeChanged)
        {
          FBPB[FBPBLength] = IBCConsts.isc_bpb_source_type;
          FBPB[FBPBLength + 1] = 1;
          // The cast keeps only the low byte of subtype and charset values.
          FBPB[FBPBLength + 2] = (Byte)FSubType;
          FBPBLength = FBPBLength + 3;
        }

        if (FConversionSubTypeChanged)
        {
          FBPB[FBPBLength] = IBCConsts.isc_bpb_target_type;
          FBPB[FBPBLength + 1] = 1;
          FBPB[FBPBLength + 2] = (Byte)FConversionSubType;
          FBPBLength = FBPBLength + 3;
        }

        if (FCharsetID >= 0)
        {
          FBPB[FBPBLength] = IBCConsts.isc_bpb_source_interp;
          FBPB[FBPBLength + 1] = 1;
          FBPB[FBPBLength + 2] = (Byte)FCharsetID;
          FBPBLength = FBPBLength + 3;
        }

        if (FConversionCharsetID >= 0)
        {
          FBPB[FBPBLength] = IBCConsts.isc_bpb_target_interp;
          FBPB[FBPBLength + 1] = 1;
          FBPB[FBPBLength + 2] = (Byte)FConversionCharsetID;
          FBPBLength = FBPBLength + 3;
        }

        if (FStreamed)
        {
          FBPB[FBPBLength] = IBCConsts.isc_bpb_type;
          FBPB[FBPBLength + 1] = 1;
          FBPB[FBPBLength + 2] = IBCConsts.isc_bpb_type_stream;
          FBPBLength = FBPBLength + 3;
        }
      }
      catch
      {
        // On failure the buffer is emptied so no half-built BPB remains, and the exception is
        // rethrown.
        Array.Resize<Byte>(ref this.FBPB, 0);
        FBPBLength = 0;

        throw;
      }
    }
  }

  /// <summary>
  /// ID and blob handle start at zero, so the blob begins unopened with no ID; charsets start at -1
  /// (unset), caching is on and the BPB is marked for building.
  /// </summary>
  public unsafe TIBCBlob(IntPtr DbHandle, IntPtr TrHandle) : base(false)
  {
    FID = Marshal.AllocHGlobal(8);
    Marshal.WriteInt64(FID, 0);
    FHandle = Marshal.AllocHGlobal(sizeof(IntPtr));
    Marshal.WriteIntPtr(FHandle, IntPtr.Zero);
    // Status vector of 20 ISC_STATUS (pointer-sized) entries, read by Check and by the segment check in Read.
    FStatusVector = Marshal.AllocHGlobal(20 * IntPtr.Size);
    FDbHandle = Marshal.AllocHGlobal(sizeof(IntPtr));
    FTrHandle = Marshal.AllocHGlobal(sizeof(IntPtr));

    Marshal.WriteIntPtr(FDbHandle, DbHandle);
    Marshal.WriteIntPtr(FTrHandle, TrHandle);

    // 16384 fits the UInt16 segment length that Read passes to isc_get_segment.
    PieceSize = 16384;

    FCharsetID = -1;
    FConversionCharsetID = -1;
    FCached = true;
    FParamsChanged = true;
  }

  /// <summary>
  /// FreeBlob must run before the cells are released because it reads FHandle and writes FID;
  /// Disposed_ keeps the cells from being freed twice.
  /// </summary>
  public override void Destroy()
  {
    if (!Disposed_)
    {
      FreeBlob();
      Marshal.FreeHGlobal(this.FID);
      Marshal.FreeHGlobal(this.FHandle);
      Marshal.FreeHGlobal(this.FStatusVector);
      Marshal.FreeHGlobal(this.FDbHandle);
      Marshal.FreeHGlobal(this.FTrHandle);

      base.Destroy();
      Disposed_ = true;
    }
  }

  /// <summary>
  /// With Read true the blob named by FID is opened and a zero FID raises an error; with Read false
  /// FID is zeroed and a new blob created, the native call writing the new ID into FID. Nothing is
  /// opened when a handle already exists, and info is loaded only on reads.
  /// </summary>
  public void AllocBlob(bool Read = true)
  {
    if (Marshal.ReadIntPtr(FHandle) == IntPtr.Zero)
    {
      if (!IBCCall.GDSInited)
        IBCCall.InitGDS();

      if (FParamsChanged)
      {
        CreateBPB();
        FParamsChanged = false;
      }

      if (Read)
      {
        if (Marshal.ReadInt64(FID) != 0)
        {
          Check(IBCCall.isc_open_blob2(FStatusVector, FDbHandle, FTrHandle,
            FHandle, FID, (Int16)FBPBLength, FBPB));
        }
        else
          IBCError.RaiseError(IBCConsts.SCantReadEmptyBlobID);
      }
      else
      {
        Marshal.WriteInt64(FID, 0);

        Check(IBCCall.isc_create_blob2(FStatusVector, FDbHandle, FTrHandle,
          FHandle, FID, (Int16)FBPBLength, FBPB));
      }

      FNativeHandle = true;
    }

    if (Read && !FInfoReaded)
      GetBlobInfo();
  }

  /// <summary>
  /// The handle cell is cleared even for a handle not opened here, which is only forgotten.
  /// </summary>
  public void CloseBlob()
  {
    if (Marshal.ReadIntPtr(FHandle) != IntPtr.Zero)
    {
      if (FNativeHandle)
        Check(IBCCall.isc_close_blob(FStatusVector, FHandle));
      Marshal.WriteIntPtr(FHandle, IntPtr.Zero);
      FNativeHandle = false;
    }
  }

  public void FreeBlob()
  {
    CloseBlob();
    Marshal.WriteInt64(FID, 0);
    FInfoReaded = false;
  }

  public bool IsInit()
  {
    return (Marshal.ReadInt64(FID) != 0);
  }

  /// <summary>
  /// Needs both connection handles; a zero ID gives 0 without a server call. Both zero-length cases
  /// clear FNeedReadBlob so GetSize and CheckValue stop consulting the server.
  /// </summary>
  public Int32 LengthBlob()
  {
    CheckDatabase();
    CheckTransaction();

    Int32 Result;

    if (IsInit())
    {
      CheckInfo();
      Result = (Int32)FBlobLength;
      if (Result == 0)
      {
        // Åñëè äëèíà ïóñòîé áëîáû ðàâíà 0, òî ýòî ðåçóëüòàò äëÿ ðåàëüíî ïóñòîé áëîáû, à
        // íå äëÿ áëîáû ñ íåèíèöèàëèçèðîâàííûì ID, òî åñòü íóæíî îòêëþ÷èòü âûçîâû
        // LengthBlob
        FNeedReadBlob = false;
      }
    }
    else
    {
      Result = 0;
      // Åñëè áëîáà ñ íóëåâûì ID, òî íå ñ ÷åì çàãðóæàòü
      FNeedReadBlob = false;
    }

    return Result;
  }

  /// <summary>
  /// Cached blobs use the base class. Uncached, the handle must be open: a segmented blob is read
  /// fully into memory, caching switched on and the call repeated on the cached path, while a
  /// stream blob is read from the server. A zero ID returns 0.
  /// </summary>
  public override UInt32 Read(UInt32 Position, UInt32 Count, IntPtr Dest)
  { 
    UInt32 Result = 0;

    if (!Cached)
    {
      UInt32 VBytesNote;
      Int32 Status;
      UInt16 BytesToRead;

      CheckAlloc();
      CheckDatabase();
      CheckTransaction();

      if (IsInit())
      {
        if (!FStreamed)
        {
          ReadBlob();
          Cached = true;
          Result = Read(Position, Count, Dest);
        }
        else
        {
          IntPtr length = Marshal.AllocHGlobal(2);
          IntPtr pos = Marshal.AllocHGlobal(4);

          try
          {
            // Mode 0 seeks from the start; the server writes the reached position into pos, and
            // any mismatch raises SCantSetReadPosition.
            Check(IBCCall.isc_seek_blob(FStatusVector, FHandle, 0, (int)Position,
              pos));
            if (Marshal.ReadInt32(pos) != (Int32)Position)
              IBCError.RaiseError(IBCConsts.SCantSetReadPosition);
            
            VBytesNote = 0;
            // Example: Count=40000 with PieceSize 16384 asks for 16384, 16384, then 7232 bytes,
            // each written at Dest plus the bytes read so far.
            while (Count - VBytesNote > 0)
            {
              if (Count - VBytesNote > this.PieceSize)
                BytesToRead = (UInt16)this.PieceSize;
              else
                BytesToRead = (UInt16)(Count - VBytesNote);

              Status = IBCCall.isc_get_segment(FStatusVector, FHandle, length,
                BytesToRead, new IntPtr(Dest.ToInt64() + VBytesNote));

              VBytesNote += (UInt16)Marshal.ReadInt16(length);
              if (Status != 0)
              {
                // A non-zero status with that code at byte offset 4 of the status vector is
                // accepted and the loop continues; any other non-zero status goes through Check.
                if (Marshal.ReadInt32(FStatusVector, 4) != 335544366) // isc_segment
                  Check(Status);
              }
            }
            Result = VBytesNote;
          }
          finally
          {
            Marshal.FreeHGlobal(length);
            Marshal.FreeHGlobal(pos);
          }
        }
      }
    }
    else
      Result = base.Read(Position, Count, Dest);

    return Result;
  }

  public override void Write(UInt32 Position, UInt32 Count, IntPtr Source)
  {
    // Writes go to memory only, so an uncached blob is first loaded through SetCached.
    Cached = true;
    base.Write(Position, Count, Source);
  }

  public override void Clear()
  {
    FNeedReadBlob = false;
    base.Clear();
  }

  public override void Truncate(UInt32 NewSize)
  {
    // Truncating to zero drops the server data without loading it; any other size loads it first
    // so the kept bytes come from the blob.
    if (NewSize == 0)
      FNeedReadBlob = false;
    else
      CheckValue();
    base.Truncate(NewSize);
  }

  public override void LoadFromStream(TStream Stream)
  {
    Cached = true;
    base.LoadFromStream(Stream);
  }

  /// <summary>
  /// An uncached blob is copied to Stream in PieceSize chunks through Read, with LengthBlob as the
  /// total; a zero ID writes nothing.
  /// </summary>
  public override void SaveToStream(TStream Stream)
  {
    UInt32 BytesRead, ToRead, VRead;
    Byte[] Buffer = null;

    if (!Cached)
    {
      CheckAlloc();
      CheckDatabase();
      CheckTransaction();

      if (IsInit())
      {
        Buffer = new Byte[this.PieceSize];
        // Pinning keeps Buffer at a fixed address while native reads write into it; the handle is
        // released in finally.
        IntPtr pBuffer = MemUtils.AllocGCHandle(Buffer, true);

        try
        {
          VRead = 0;
          ToRead = (UInt32)LengthBlob();

          if (ToRead > 0)
          {
            do
            {
              BytesRead = Read(VRead, (ToRead < this.PieceSize) ? ToRead : this.PieceSize,
                MemUtils.GetAddrOfPinnedObject(pBuffer));
              Stream.Write(Buffer, (Int32)BytesRead);
              ToRead -= BytesRead;
              VRead += BytesRead;
            } while (ToRead > 0);
          }
        }
        finally
        {
          MemUtils.FreeGCHandle(pBuffer);
        }
      }
    }
    else
      base.SaveToStream(Stream);
  }

  [Browsable(false)]
  public long ID
  {
    get 
    {
      return GetID();
    }
    set 
    {
      SetID(value);
    }
  }

  [Browsable(false)]
  public IntPtr Handle
  {
    get 
    {
      return GetHandle();
    }
    set 
    {
      SetHandle(value);
    }
  }

  [Browsable(false)]
  public IntPtr DbHandle
  {
    get 
    {
      return GetDbHandle();
    }
    set 
    {
      SetDbHandle(value);
    }
  }

  [Browsable(false)]
  public IntPtr TrHandle
  {
    get 
    {
      return GetTrHandle();
    }
    set 
    {
      SetTrHandle(value);
    }
  }

  [Browsable(false)]
  public Int32 SubType
  {
    get 
    {
      return FSubType;
    }
    set 
    {
      SetSubType(value);
    }
  }

  [Browsable(false)]
  public Int32 CharsetID
  {
    get
    {
      return FCharsetID;
    }
    set
    {
      SetCharsetID(value);
    }
  }

  [Browsable(false)]
  public Int32 ConversionSubType
  {
    get 
    {
      return FConversionSubType;
    }
    set 
    {
      SetConversionSubType(value);
    }
  }

  [Browsable(false)]
  public Int32 ConversionCharsetID
  {
    get
    {
      return FConversionCharsetID;
    }
    set
    {
      SetConversionCharsetID(value);
    }
  }

  /// <summary>
  /// NumSegments and MaxSegmentSize return what GetBlobInfo last stored; reading them does not
  /// refresh it.
  /// </summary>
  [Browsable(false)]
  public UInt32 NumSegments
  {
    get
    {
      return FNumSegments;
    }
  }

  [Browsable(false)]
  public UInt16 MaxSegmentSize
  {
    get
    {
      return FMaxSegmentSize;
    }
  }

  [Browsable(false)]
  public bool Streamed
  {
    get 
    {
      return FStreamed;
    }
    set 
    {
      SetStreamed(value);
    }
  }

  [Browsable(false)]
  public bool Cached
  {
    get 
    {
      return FCached;
    }
    [param: In]
    set 
    {
      SetCached(value);
    }
  }

  static TIBCBlob()
  {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCClasses).TypeHandle);
  }

  // Ìîæåò ïðîèçâåñòè ðåàëëîêåéòèíã ïåðåäàâàåìîãî ìàññèâà, â ýòîì ñëó÷àå, íîâûé ìàññèâ ïî
  // ðåôåðåíñó âîçâðàùàåòñÿ â BPB
  private static void CheckAndExpandBPB([In] TIBCBlob Self, Int32 NeededSize, 
    ref Int32 BPBSize)
  {
    // Grows to the next multiple of 128 strictly above NeededSize and updates BPBSize for the
    // caller. Example: NeededSize 130 with size 128 gives (1+1)*128 = 256.
    if (BPBSize < NeededSize)
    {
      BPBSize = ((NeededSize / 128) + 1) * 128;
      Array.Resize<Byte>(ref Self.FBPB, BPBSize);
    }
  }

  /// <summary>
  /// Reads a 1, 2 or 4-byte info value at OffSet; any other size is read as 8 bytes and cut to
  /// Int32.
  /// </summary>
  private static Int32 GetInfoValue(IntPtr Info, Int32 OffSet, Int32 Size)
  {
    Int32 Result;

    switch (Size)
    {
      case 1:
        Result = Marshal.ReadByte(Info, OffSet);
        break;
      case 2:
        Result = Marshal.ReadInt16(Info, OffSet);
        break;
      case 4:
        Result = Marshal.ReadInt32(Info, OffSet);
        break;
      default:
        Result = (Int32)Marshal.ReadInt64(Info, OffSet);
        break;
    }

    return Result;
  }
}
}
