/*
 * Keeps a variable-length byte buffer as a doubly linked chain of unmanaged memory blocks. Each
 * block is a header (owner tag, capacity, used count, prev/next links) followed by its data bytes.
 * Logical positions run across the chain in order, so reads, writes and truncation walk the pieces
 * and sum their Used counts to find the right block. AllocPiece hands out untagged pieces;
 * AppendPiece, or ReallocDestPiece for converted output, links them and sets the tag to the blob's
 * hash code, which DeletePiece, FreePiece and ReallocPiece use to tell linked pieces from loose
 * ones. Compress, Defrag, CopyTo and the four line-break conversions reshape the chain and repoint
 * FFirstPiece, while Clear and Dispose free every block.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using JallaRel.Dac.Units;

namespace JallaRel.Dac {
  [Borland.Delphi.TUnitName("JallaRel.Dac.MemData")]
  public partial class TCRBlobData : TSharedObject {
    /// <summary>
    /// Head of the chain; a zero pointer means the blob holds no pieces, and the head's Prev is
    /// always reset to zero when it changes.
    /// </summary>
    internal PPieceHeader FFirstPiece;
    /// <summary>
    /// Upper bound for pieces that Write and the conversion helpers allocate.
    /// </summary>
    internal uint FPieceSize;
    public TCRBlobData() {
        FPieceSize = (uint)MemData.DefaultPieceSize;
    }
    /// <summary>
    /// Disposed_ keeps a second call from freeing the unmanaged pieces again.
    /// </summary>
    public override void Dispose() {
      if (!Disposed_) {
        this.Clear() ;
        base.Dispose();
        Disposed_ = true;
      }
    }

    /// <summary>
    /// Allocates one header plus Size data bytes and returns it unlinked, with Blob 0, Used 0 and
    /// no neighbours; the caller must append or free it.
    /// </summary>
    [TMethod(4)]
    public static unsafe void AllocPiece(TCRBlobDataClass Self, ref PPieceHeader Piece, uint Size) {
      // Size is unsigned, so this check only fires for zero, passing an "Assertion failure"
      // message.
      if (Size <= 0) Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\Dac\Source\MemData.pas", 8505) ;
      Piece = (PPieceHeader)Marshal.AllocHGlobal(sizeof(TPieceHeader) + (int)Size);
      Piece.Blob = 0;
      Piece.Size = Size;
      Piece.Used = 0;
      Piece.Prev = (PPieceHeader)IntPtr.Zero;
      Piece.Next = (PPieceHeader)IntPtr.Zero;
    }

    /// <summary>
    /// Resizes a piece's data area to Size bytes. Zero frees it, unlinking it first if linked, and
    /// clears the caller's pointer; an equal size does nothing.
    /// </summary>
    public unsafe void ReallocPiece(ref PPieceHeader Piece, uint Size) {
      if (Size == 0) {
        this.FreePiece(Piece);
        Piece = (PPieceHeader)IntPtr.Zero;
      } else
      if (Size != Piece.Size) {
        var ASize = sizeof(TPieceHeader) + (int)Size;
        // ReAllocHGlobal may move the block, so Piece is reassigned, and for a linked piece the
        // neighbours still pointing at the old address are patched below.
        Piece = (PPieceHeader)Marshal.ReAllocHGlobal((IntPtr)Piece, (IntPtr)ASize);
        Piece.Size = Size;
        // Shrinking drops data past the new end, so Used is clamped to keep Used no larger than
        // Size.
        if (Piece.Used > Size)
          Piece.Used = Size;
        if (Piece.Blob != 0) {
          {
            if ((IntPtr)Piece.Prev != IntPtr.Zero) {
              PPieceHeader APrevPiece = Piece.Prev;
              APrevPiece.Next = Piece;
            } else
              FFirstPiece = Piece;
          };
          if ((IntPtr)Piece.Next != IntPtr.Zero) {
            PPieceHeader ANextPiece = Piece.Next;
            ANextPiece.Prev = Piece;
          }
        }
      }
    }

    /// <summary>
    /// A chained piece is unlinked first so its neighbours or FFirstPiece do not keep a pointer to
    /// the freed block.
    /// </summary>
    public void FreePiece(PPieceHeader Piece) {
      if (Piece.Blob != 0)
        DeletePiece(Piece) ;
      Marshal.FreeHGlobal((IntPtr)Piece);
    }

    /// <summary>
    /// Links Piece at the tail by walking from FFirstPiece, so each append takes time linear in the
    /// number of pieces.
    /// </summary>
    public void AppendPiece(PPieceHeader Piece) {
      Piece.Blob = this.GetHashCode();
      Piece.Next = (PPieceHeader)IntPtr.Zero;
      if ((IntPtr)FFirstPiece == IntPtr.Zero) {
        Piece.Prev = (PPieceHeader)IntPtr.Zero;
        FFirstPiece = Piece;
      } else {
        var APrevPiece = FFirstPiece;
        while ((IntPtr)APrevPiece.Next != IntPtr.Zero) APrevPiece = APrevPiece.Next;
        APrevPiece.Next = Piece;
        Piece.Prev = APrevPiece;
      }
    }

    /// <summary>
    /// Unlinks Piece from this chain without freeing it; the check passes "Assertion failure" when
    /// the piece's tag is not this blob's hash code.
    /// </summary>
    public void DeletePiece(PPieceHeader Piece) {
      if (Piece.Blob != this.GetHashCode()) Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\Dac\Source\MemData.pas", 8570) ;
      // The head has no Prev, so its successor becomes the new head; otherwise Prev is rewired to
      // skip Piece.
      if (PPieceHeader.op_Equality(FFirstPiece, Piece)) {
        FFirstPiece = Piece.Next;
        if ((IntPtr)FFirstPiece != IntPtr.Zero)
          FFirstPiece.Prev = (PPieceHeader)IntPtr.Zero;
      } else {
        var APrevPiece = Piece.Prev;
        APrevPiece.Next = Piece.Next;
        if ((IntPtr)Piece.Next != IntPtr.Zero) {
          PPieceHeader ANextPiece = Piece.Next;
          ANextPiece.Prev = Piece.Prev;
        }
      }
      // Zeroing the tag marks the piece loose, so FreePiece or ReallocPiece will not unlink it
      // again; its own Prev and Next are left untouched.
      Piece.Blob = 0;
    }

    /// <summary>
    /// Trims spare capacity down to Used. The block may move, and with Used 0 it is freed and Piece
    /// becomes zero, so the caller's pointer is passed by ref.
    /// </summary>
    public void CompressPiece(ref PPieceHeader Piece) {
      if (Piece.Used < Piece.Size)
        this.ReallocPiece(ref Piece, Piece.Used);
    }

    /// <summary>
    /// Pieces with Used 100 and 50 give 150 here, whatever their capacities.
    /// </summary>
    public uint GetDataSize() {
      uint Result = 0;
      for (PPieceHeader APpieceHeader = FFirstPiece; (IntPtr)APpieceHeader != IntPtr.Zero; APpieceHeader = APpieceHeader.Next )
        Result += APpieceHeader.Used;
      return Result;
    }

    public virtual uint GetSize() {
      return this.GetDataSize();
    }

    /// <summary>
    /// Shrinks through Truncate or grows by appending one zero-filled piece for the whole
    /// difference: growing 150 to 200 appends a 50-byte piece with Used 50.
    /// </summary>
    public virtual unsafe void SetSize(uint Value) {
      uint ACurSize = this.GetSize();
      PPieceHeader APiece = default(PPieceHeader);
      if (ACurSize > Value)Truncate(Value) ;
      else if (ACurSize < Value) {
        AllocPiece(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(this) as TCRBlobDataClass, ref APiece, Value - ACurSize);
        APiece.Used = Value - ACurSize;
        MemUtils.FillChar((IntPtr)APiece + sizeof(TPieceHeader), (int)(Value - ACurSize), 0);
        this.AppendPiece(APiece);
      }
    }

    /// <summary>
    /// Frees each block without unlinking, since the whole chain goes, and leaves FFirstPiece zero.
    /// </summary>
    public virtual void Clear() {
      while ((IntPtr)FFirstPiece != IntPtr.Zero) {
        PPieceHeader APiece = FFirstPiece;
        FFirstPiece = FFirstPiece.Next;
        Marshal.FreeHGlobal((IntPtr)APiece);
      }
    }

    /// <summary>
    /// Shortens by lowering Used counts only; memory is freed just when NewSize is 0, and a NewSize
    /// at or above the current size changes nothing.
    /// </summary>
    public virtual void Truncate(uint NewSize) {
      if (NewSize == 0)
        this.Clear();
      else {
        uint ACurPos = 0;
        for (PPieceHeader APiece = FFirstPiece; (IntPtr)APiece != IntPtr.Zero; APiece = APiece.Next ) {
          // With Used 100, 50 and 30 and NewSize 120, the pieces end with 100, 20 and 0; the last
          // stays allocated though empty.
          if (ACurPos + APiece.Used > NewSize)
            APiece.Used = NewSize - ACurPos;
          ACurPos += APiece.Used;
        }
      }
    }

    /// <summary>
    /// Copies up to Count bytes from logical Position into Dest and returns how many were copied.
    /// Count 0 means up to the end, a range past the end is clipped, and an empty blob or Position
    /// beyond the size returns 0.
    /// </summary>
    public virtual unsafe uint Read(uint Position, uint Count, IntPtr Dest) {
      uint ACurPos, ASourcePos, ASize, ADestOffset;
      uint Result = 0;
      PPieceHeader APiece;
      uint ATotalSize = this.GetSize();
      if ((IntPtr)FFirstPiece == IntPtr.Zero || Position > ATotalSize) return Result;
      if (Count == 0)
        Count = ATotalSize;
      
      if (Position + Count > ATotalSize)
        Count = ATotalSize - Position;
      
      APiece = FFirstPiece;
      ADestOffset = 0;
      // ACurPos is the logical offset of the current piece's first byte; the loop stops once a
      // piece starts at or after the requested end.
      for (ACurPos = (uint) 0; (IntPtr)APiece != IntPtr.Zero && ACurPos < Position + Count; ACurPos += APiece.Used, APiece = APiece.Next ) {
        // Only overlapping pieces copy. With Used 100 and 50, Position 80 and Count 40, the first
        // piece gives offset 80 and 20 bytes, the second offset 0 and 120 - 100 = 20 bytes,
        // returning 40.
        if (ACurPos + APiece.Used > Position) {
          if (Position > ACurPos)
            ASourcePos = Position - ACurPos;
          else
            ASourcePos = 0;
          
          if (ACurPos + APiece.Used > Position + Count)
            ASize = Position + Count - (ACurPos + ASourcePos);
          else
            ASize = APiece.Used - ASourcePos;
          
          MemUtils.CopyBuffer((IntPtr)APiece + sizeof(TPieceHeader) + (int)ASourcePos, (IntPtr)(Dest + (int)ADestOffset), ASize);
          ADestOffset += ASize;
        }
      }
      Result = ADestOffset;
      return Result;
    }

    /// <summary>
    /// Copies Count bytes from Source into the blob at Position; Position is clamped to the current
    /// size, so writing starts at most at the end.
    /// </summary>
    public virtual unsafe void Write(uint Position, uint Count, IntPtr Source) {
      uint ACurPos, ADestPos, ASize;
      PPieceHeader APiece;
      uint ASourcePos;
      uint ATotalSize = this.GetSize();
      if (Position > ATotalSize)
        Position = ATotalSize;
      
      APiece = FFirstPiece;
      ASourcePos = 0;
      for (ACurPos = (uint) 0; ACurPos < Position + Count; ACurPos += APiece.Used, APiece = APiece.Next ) {
        if ((IntPtr)APiece == IntPtr.Zero) {
          // Past the last piece a new one is appended, sized FPieceSize when Count exceeds it and
          // Count otherwise. Writing 10 bytes to an empty blob appends a 10-byte piece, copies 10
          // bytes, sets Used to 10 and ends with ACurPos 10.
          if (Count > FPieceSize)
            AllocPiece(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(this) as TCRBlobDataClass, ref APiece, FPieceSize);
          else
            AllocPiece(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(this) as TCRBlobDataClass, ref APiece, Count);
          
          this.AppendPiece(APiece);
        }
        // Placement here uses the piece's capacity Size, while ACurPos advances by Used; ASize is
        // how much fits before the capacity or the requested end.
        if (ACurPos + APiece.Size > Position) {
          if (Position > ACurPos)
            ADestPos = Position - ACurPos;
          else
            ADestPos = 0;
          
          if (ACurPos + APiece.Size > Position + Count)
            ASize = Position + Count - (ACurPos + ADestPos);
          else
            ASize = APiece.Size - ADestPos;
          
          MemUtils.CopyBuffer((IntPtr)(Source + (int)ASourcePos), (IntPtr)APiece + sizeof(TPieceHeader) + (int)ADestPos, ASize);
          ASourcePos += ASize;
          // The check passes "Assertion failure" when the write would begin past the piece's used
          // bytes; Used then grows to the end of the written bytes and never shrinks here.
          if (ADestPos > APiece.Used) Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\Dac\Source\MemData.pas", 7923) ;
            if (ADestPos + ASize > APiece.Used) APiece.Used = ADestPos + ASize;
        }
      }
    }

    /// <summary>
    /// Trims every piece to its Used size; the next pointer is saved first because CompressPiece
    /// can move or free the current block.
    /// </summary>
    public void Compress() {
      {
        PPieceHeader APiece = FFirstPiece, Piece1;
        while ((IntPtr)APiece != IntPtr.Zero) {
          Piece1 = APiece.Next;
          this.CompressPiece(ref APiece);
          APiece = Piece1;
        }
      }
    }

    /// <summary>
    /// Merges the chain into its first piece: that piece is resized to the total data size, each
    /// later piece's bytes are copied after its own, and each copied piece is freed.
    /// </summary>
    public unsafe void Defrag() {
      if ((IntPtr)FFirstPiece != IntPtr.Zero) {
        // Passing the field by ref lets ReallocPiece update FFirstPiece if the block moves; the
        // new capacity equals the sum of all Used counts, so every copy below fits.
        this.ReallocPiece(ref FFirstPiece, this.GetDataSize());
        PPieceHeader APiece;
        // APtr is the first free byte after the head's data and moves forward by each copied
        // piece's Used.
        IntPtr APtr = (IntPtr)FFirstPiece + sizeof(TPieceHeader) + (int) FFirstPiece.Used;
        {
          APiece = FFirstPiece.Next;
          while ((IntPtr)APiece != IntPtr.Zero) {
            MemUtils.CopyBuffer((IntPtr)APiece + sizeof(TPieceHeader), APtr, APiece.Used);
            APtr += (int) APiece.Used;
            FFirstPiece.Used = FFirstPiece.Used + APiece.Used;
            PPieceHeader Piece1 = APiece.Next;
            // FreePiece unlinks the piece sitting right after the head, so the head's Next moves
            // on to Piece1 each turn.
            this.FreePiece(APiece);
            APiece = Piece1;
          }
        }
      }
    }

    /// <summary>
    /// Clears Dest, then hands this blob's existing pieces to Dest, retagged with Dest's hash code,
    /// while this blob keeps one new piece holding a copy of all its bytes. An empty source leaves
    /// Dest empty.
    /// </summary>
    public unsafe void CopyTo(TCRBlobData Dest) {
      Dest.Clear();
      if ((IntPtr)FFirstPiece != IntPtr.Zero) {
        var Size = (int) this.GetSize();
        PPieceHeader APiece = default(PPieceHeader);
        // The copy is filled by Read before the chain changes owner, because Read walks
        // FFirstPiece.
        AllocPiece(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(this) as TCRBlobDataClass, ref APiece, (uint)Size);
        APiece.Used = (uint)Size;
        this.Read(0, (uint)Size, (IntPtr)APiece + sizeof(TPieceHeader));
        Dest.FFirstPiece = FFirstPiece;
        for (PPieceHeader ADestPiece = FFirstPiece; (IntPtr)ADestPiece != IntPtr.Zero; ADestPiece = ADestPiece.Next)
          ADestPiece.Blob = Dest.GetHashCode();
        // The head is zeroed so AppendPiece starts a new chain with the copy instead of linking it
        // behind pieces Dest now owns.
        FFirstPiece = (PPieceHeader)IntPtr.Zero;
        this.AppendPiece(APiece);
      }
    }

    /// <summary>
    /// Rebuilds the data as 16-bit units, copying existing 13,10 pairs and turning each lone 10
    /// into a 13,10 pair. Source pieces are read front to back and freed as they finish, output
    /// goes into new pieces that ReallocDestPiece links through APieceState, and that chain
    /// replaces FFirstPiece at the end.
    /// </summary>
    public unsafe void AddCRUnicode() {
      TDuplicatePieceState APieceState =  default(TDuplicatePieceState);
      if ((IntPtr)FFirstPiece != IntPtr.Zero) {
        PPieceHeader ACurPiece = FFirstPiece;
        APieceState.FirstPiece = (PPieceHeader)IntPtr.Zero;
        APieceState.LastPiece = (PPieceHeader)IntPtr.Zero;
        APieceState.DestPiece = (PPieceHeader)IntPtr.Zero;
        APieceState.Dest = IntPtr.Zero;
        APieceState.DestEnd = IntPtr.Zero;
        uint Src;
        uint AFindSize = 0;
        // Used starts as the total input and drops by each finished piece's Used, so
        // ReallocDestPiece can estimate how much input is left.
        APieceState.Used = this.GetSize();
        while ((IntPtr)ACurPiece != IntPtr.Zero) {
          ushort AWord;
          // AFindSize is how many bytes to skip at this piece's start because the previous piece's
          // trailing 13 was already paired with this piece's leading 10; a piece with no more
          // bytes than that adds nothing.
          if (ACurPiece.Used > AFindSize) {
            APieceState.SourceStart = (IntPtr)ACurPiece + sizeof(TPieceHeader) + (int)AFindSize;
            APieceState.Source = APieceState.SourceStart;
            // ASourceEnd points at the piece's last 16-bit unit; stopping before it keeps every
            // 32-bit read inside the piece, and that unit is handled after the loop.
            IntPtr ASourceEnd = (IntPtr)((int)APieceState.Source + (int)ACurPiece.Used - 2 - (int)AFindSize);
            while ((int) APieceState.Source < (int) ASourceEnd) {
              // DestEnd sits 2 bytes before the piece end, so reaching it means fewer than 4 bytes
              // remain; the first pass also lands here because both start at zero.
              if ((int) APieceState.Dest >= (int) APieceState.DestEnd)ReallocDestPiece(this, ref APieceState) ;
              Src = (uint) Marshal.ReadInt32(APieceState.Source);
              // 655373 is 10 * 65536 + 13, the value written below for a lone 10, so an existing
              // pair is copied whole instead of being doubled.
              if (Src == 655373) {
                Marshal.WriteInt32(APieceState.Dest, (int) Src);
                APieceState.Source += 4;
                APieceState.Dest += 4;
              } else {
                AWord = (ushort) Src;
                if (AWord == 10) {
                  Marshal.WriteInt32(APieceState.Dest, 655373);
                  APieceState.Source += 2;
                  APieceState.Dest += 4;
                } else {
                  Marshal.WriteInt16(APieceState.Dest, (short) AWord);
                  APieceState.Source += 2;
                  APieceState.Dest += 2;
                }
              }
            }
            // Source equals ASourceEnd only when a 4-byte step did not already consume the last
            // unit.
            if ((IntPtr) APieceState.Source == ASourceEnd) {
              ushort LastWord = (ushort) Marshal.ReadInt16(APieceState.Source);
              if ((int) APieceState.Dest >= (int) APieceState.DestEnd)ReallocDestPiece(this, ref APieceState) ;
              // A 13 ending this piece pairs with a 10 opening the next: one pair is written and
              // AFindSize 2 skips that 10. A final 10 also becomes a pair; any other unit,
              // including a 13 at the very end of the data, is copied.
              var Flag = LastWord == 13 && (IntPtr)ACurPiece.Next != IntPtr.Zero && Marshal.ReadInt16((IntPtr)ACurPiece.Next + sizeof(TPieceHeader)) == 10 ? 1 : 0;
              AFindSize = (uint)(Flag << 1);
              if (AFindSize == 2 || LastWord == 10) {
                Marshal.WriteInt32(APieceState.Dest, 655373);
                APieceState.Dest += 4;
              } else {
                Marshal.WriteInt16(APieceState.Dest, (short) LastWord);
                APieceState.Dest += 2;
              }
            } else AFindSize = 0;
          } else AFindSize = 0;
          // Next is read before the piece is freed; source blocks are released directly because
          // the old chain is discarded whole.
          APieceState.Used -= ACurPiece.Used;
          var APiece = ACurPiece;
          ACurPiece = ACurPiece.Next;
          Marshal.FreeHGlobal((IntPtr)APiece);
        }
        // With DestEnd = start + Size - 2, Size - 2 + Dest - DestEnd equals the bytes written to
        // the last output piece. If nothing was written, FFirstPiece becomes zero.
        if (APieceState.Dest != IntPtr.Zero)
          APieceState.DestPiece.Used = APieceState.DestPiece.Size - 2 + (uint) (int) APieceState.Dest - (uint) (int) APieceState.DestEnd;
        FFirstPiece = APieceState.FirstPiece;
      }
    }

    /// <summary>
    /// Turns each 13,10 pair of 16-bit units into a single 10, including a pair split across two
    /// pieces, and copies other units, so the output never grows.
    /// </summary>
    public unsafe void RemoveCRUnicode() {
      TDuplicatePieceState2 APieceState =  default(TDuplicatePieceState2);
      if ((IntPtr)FFirstPiece != IntPtr.Zero) {
        PPieceHeader ACurPiece = FFirstPiece;
        APieceState.FirstPiece = (PPieceHeader)IntPtr.Zero;
        APieceState.LastPiece = (PPieceHeader)IntPtr.Zero;
        APieceState.DestPiece = (PPieceHeader)IntPtr.Zero;
        APieceState.Dest = IntPtr.Zero;
        APieceState.DestEnd = IntPtr.Zero;
        uint Src;
        uint AFindSize = 0;
        APieceState.Used = this.GetSize();
        while ((IntPtr)ACurPiece != IntPtr.Zero) {
          if (ACurPiece.Used > AFindSize) {
            APieceState.SourceStart = (IntPtr)ACurPiece + sizeof(TPieceHeader) + (int) AFindSize;
            APieceState.Source = APieceState.SourceStart;
            IntPtr ASourceEnd = (IntPtr)((int) APieceState.Source + (int) ACurPiece.Used - 2 - (int) AFindSize);
            while ((int) APieceState.Source < (int) ASourceEnd) {
              if ((int) APieceState.Dest >= (int) APieceState.DestEnd)ReallocDestPiece(this, ref APieceState) ;
              Src = (uint) Marshal.ReadInt32(APieceState.Source);
              if (Src == 655373) {
                Marshal.WriteInt16(APieceState.Dest, 10);
                APieceState.Source += 4;
                APieceState.Dest += 2;
              } else {
                Marshal.WriteInt16(APieceState.Dest, (short) (ushort) Src);
                APieceState.Source += 2;
                APieceState.Dest += 2;
              }
            }
            if ((IntPtr) APieceState.Source == ASourceEnd) {
              ushort LastWord = (ushort) Marshal.ReadInt16(APieceState.Source);
              if ((int) APieceState.Dest >= (int) APieceState.DestEnd)ReallocDestPiece(this, ref APieceState) ;
              var Flag = LastWord == 13 && (IntPtr)ACurPiece.Next != IntPtr.Zero && Marshal.ReadInt16((IntPtr)ACurPiece.Next + sizeof(TPieceHeader)) == 10 ? 1 : 0;
              AFindSize = (uint)(Flag << 1);
              // The 10 that opens the next piece is skipped there, and the pair is written as one
              // 10.
              if (AFindSize == 2)
                LastWord = 10;
              Marshal.WriteInt16(APieceState.Dest, (short) LastWord);
              APieceState.Dest += 2;
            } else AFindSize = 0;
          } else AFindSize = 0;
          APieceState.Used -= ACurPiece.Used;
          PPieceHeader APiece = ACurPiece;
          ACurPiece = ACurPiece.Next;
          Marshal.FreeHGlobal((IntPtr)APiece);
        }
        // DestEnd equals start + Size here, so Size + Dest - DestEnd is the byte count written.
        if (APieceState.Dest != IntPtr.Zero)
          APieceState.DestPiece.Used = APieceState.DestPiece.Size + (uint) (int) APieceState.Dest - (uint) (int) APieceState.DestEnd;
        FFirstPiece = APieceState.FirstPiece;
      }
    }

    /// <summary>
    /// Byte counterpart of AddCRUnicode: existing 13,10 pairs are copied and each lone 10 becomes
    /// 13,10, and a 13 ending the whole data is also turned into a pair.
    /// </summary>
    public unsafe void AddCRString() {
      TDuplicatePieceState1 APieceState =  default(TDuplicatePieceState1);
      if ((IntPtr)FFirstPiece != IntPtr.Zero) {
        PPieceHeader ACurPiece = FFirstPiece;
        APieceState.FirstPiece = (PPieceHeader)IntPtr.Zero;
        APieceState.LastPiece = (PPieceHeader)IntPtr.Zero;
        APieceState.DestPiece = (PPieceHeader)IntPtr.Zero;
        APieceState.Dest = IntPtr.Zero;
        APieceState.DestEnd = IntPtr.Zero;
        ushort AWord;
        uint AFindSize = 0;
        APieceState.Used = this.GetSize();
        while ((IntPtr)ACurPiece != IntPtr.Zero) {
          ushort Src;
          if (ACurPiece.Used > AFindSize) {
            APieceState.SourceStart = (IntPtr)ACurPiece + sizeof(TPieceHeader) + (int)AFindSize;
            APieceState.Source = APieceState.SourceStart;
            // ASourceEnd is the piece's last byte; stopping before it keeps each 16-bit read
            // inside the piece.
            IntPtr ASourceEnd = (IntPtr)((int)APieceState.Source + (int)ACurPiece.Used - 1 - (int) AFindSize);
            while ((int) APieceState.Source < (int) ASourceEnd) {
              if ((int) APieceState.Dest >= (int) APieceState.DestEnd)ReallocDestPiece(this, ref APieceState) ;
              Src = (ushort) Marshal.ReadInt16(APieceState.Source);
              // 2573 is 10 * 256 + 13, the value written below for a lone 10, so an existing pair
              // is copied in one step.
              if (Src == 2573) {
                Marshal.WriteInt16(APieceState.Dest, (short) Src);
                APieceState.Source += 2;
                APieceState.Dest += 2;
              } else {
                AWord = (byte) Src;
                if (AWord == 10) {
                  Marshal.WriteInt16(APieceState.Dest, 2573);
                  APieceState.Source += 1;
                  APieceState.Dest += 2;
                } else {
                  Marshal.WriteByte(APieceState.Dest, (byte) AWord);
                  APieceState.Source += 1;
                  APieceState.Dest += 1;
                }
              }
            }
            if ((IntPtr) APieceState.Source == ASourceEnd) {
              var LastByte = Marshal.ReadByte(APieceState.Source);
              if ((int) APieceState.Dest >= (int) APieceState.DestEnd)ReallocDestPiece(this, ref APieceState) ;
              // Flag is 1 for a trailing 13 followed by a 10 opening the next piece, a trailing 13
              // in the last piece, or a trailing 10; each writes a 2-byte pair.
              var Flag = LastByte == 13 && ((IntPtr)ACurPiece.Next != IntPtr.Zero && Marshal.ReadByte((IntPtr)ACurPiece.Next + sizeof(TPieceHeader)) == 10 || (IntPtr)ACurPiece.Next == IntPtr.Zero) || LastByte == 10 ? 1 : 0;
              // Only the first case takes a byte from the next piece, so AFindSize is 1 just then.
              AFindSize = LastByte == 13 && (IntPtr)ACurPiece.Next != IntPtr.Zero ? (uint)Flag : 0;
              if (Flag == 1) {
                Marshal.WriteInt16(APieceState.Dest, 2573);
                APieceState.Dest += 2;
              } else {
                Marshal.WriteByte(APieceState.Dest, (byte) LastByte);
                APieceState.Dest += 1;
              }
            } else AFindSize = 0;
          } else AFindSize = 0;
          APieceState.Used -= ACurPiece.Used;
          var APiece = ACurPiece;
          ACurPiece = ACurPiece.Next;
          Marshal.FreeHGlobal((IntPtr)APiece);
        }
        if (APieceState.Dest != IntPtr.Zero)
          APieceState.DestPiece.Used = APieceState.DestPiece.Size - 1 + (uint) (int) APieceState.Dest - (uint) (int) APieceState.DestEnd;
        FFirstPiece = APieceState.FirstPiece;
      }
    }

    /// <summary>
    /// Byte counterpart of RemoveCRUnicode: each 13,10 pair becomes a single 10, also across piece
    /// boundaries, and other bytes are copied.
    /// </summary>
    public unsafe void RemoveCRString() {
      TDuplicatePieceState3 APieceState =  default(TDuplicatePieceState3);
      if ((IntPtr)FFirstPiece != IntPtr.Zero) {
        PPieceHeader ACurPiece = FFirstPiece;
        APieceState.FirstPiece = (PPieceHeader)IntPtr.Zero;
        APieceState.LastPiece = (PPieceHeader)IntPtr.Zero;
        APieceState.DestPiece = (PPieceHeader)IntPtr.Zero;
        APieceState.Dest = IntPtr.Zero;
        APieceState.DestEnd = IntPtr.Zero;
        ushort AWord;
        uint AFindSize = 0;
        APieceState.Used = this.GetSize();
        while ((IntPtr)ACurPiece != IntPtr.Zero) {
          if (ACurPiece.Used > AFindSize) {
            APieceState.SourceStart = (IntPtr)ACurPiece + sizeof(TPieceHeader) + (int) AFindSize;
            APieceState.Source = APieceState.SourceStart;
            IntPtr ASourceEnd = (IntPtr)((int) APieceState.Source + (int) ACurPiece.Used - 1 - (int) AFindSize);
            while ((int) APieceState.Source < (int) ASourceEnd) {
              if ((int) APieceState.Dest >= (int) APieceState.DestEnd)ReallocDestPiece(this, ref APieceState) ;
              AWord = (ushort) Marshal.ReadInt16(APieceState.Source);
              // Matching 2573 consumes both bytes; otherwise the value is cut to one byte and
              // Source moves by 1.
              if (AWord == 2573) {
                Marshal.WriteByte(APieceState.Dest, 10);
                APieceState.Source += 2;
                APieceState.Dest += 1;
              } else {
                Marshal.WriteByte(APieceState.Dest, (byte) AWord);
                APieceState.Source += 1;
                APieceState.Dest += 1;
              }
            }
            if ((IntPtr) APieceState.Source == ASourceEnd) {
              var LastByte = Marshal.ReadByte(APieceState.Source);
              if ((int) APieceState.Dest >= (int) APieceState.DestEnd)ReallocDestPiece(this, ref APieceState) ;
              // A trailing 13 paired with the next piece's leading 10 is written as 10, and
              // AFindSize 1 skips that 10.
              var Flag = LastByte == 13 && (IntPtr)ACurPiece.Next != IntPtr.Zero && Marshal.ReadByte((IntPtr)ACurPiece.Next + sizeof(TPieceHeader)) == 10 ? 1 : 0;
              AFindSize = (uint)Flag;
              if (AFindSize == 1)
                LastByte = 10;
              Marshal.WriteByte(APieceState.Dest, (byte) LastByte);
              APieceState.Dest += 1;
            } else AFindSize = 0;
          } else AFindSize = 0;
          APieceState.Used -= ACurPiece.Used;
          PPieceHeader APiece = ACurPiece;
          ACurPiece = ACurPiece.Next;
          Marshal.FreeHGlobal((IntPtr)APiece);
        }
        if (APieceState.Dest != IntPtr.Zero)
          APieceState.DestPiece.Used = APieceState.DestPiece.Size + (uint) (int) APieceState.Dest - (uint) (int) APieceState.DestEnd;
        FFirstPiece = APieceState.FirstPiece;
      }
    }

    /// <summary>
    /// Closes the current output piece for AddCRString and links a new one. Output may double, so
    /// it allocates 2 * AChunk while AChunk is under half of FPieceSize, else FPieceSize; were
    /// FPieceSize 64, an AChunk of 20 would give a 40-byte piece.
    /// </summary>
    static unsafe void ReallocDestPiece(TCRBlobData Self, [In] ref TDuplicatePieceState1 State) {
      // AChunk is the remaining input total minus what has been read from the current piece;
      // pointers are subtracted as unsigned 32-bit values.
      var AChunk = State.Used + (uint) (int) State.SourceStart - (uint) (int) State.Source;
      if (State.Dest != IntPtr.Zero)
        State.DestPiece.Used = State.DestPiece.Size - 1 + (uint) (int) State.Dest - (uint) (int) State.DestEnd;
      if (AChunk < Self.FPieceSize>> 1) {
        var ASize = AChunk << 1;
        AllocPiece(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(Self) as TCRBlobDataClass, ref State.DestPiece, ASize);
      } else
        AllocPiece(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(Self) as TCRBlobDataClass, ref State.DestPiece, Self.FPieceSize);
      State.Dest = (IntPtr)State.DestPiece + sizeof(TPieceHeader);
      // One byte is held back so that Dest below DestEnd leaves room for a 2-byte pair.
      State.DestEnd = State.Dest + (int)State.DestPiece.Size - 1;
      State.DestPiece.Blob = Self.GetHashCode();
      // Links the new piece after the last output piece, records the first as the new chain's head
      // and tags it with Self's hash code.
      State.DestPiece.Prev = State.LastPiece;
      if ((IntPtr)State.LastPiece != IntPtr.Zero)
        State.LastPiece.Next = State.DestPiece;
      State.LastPiece = State.DestPiece;
      if ((IntPtr)State.FirstPiece == IntPtr.Zero)
        State.FirstPiece = State.DestPiece;
    }

    /// <summary>
    /// For RemoveCRString the output never exceeds the input, so the new piece is AChunk bytes or
    /// FPieceSize, with no reserve at its end.
    /// </summary>
    static unsafe void ReallocDestPiece(TCRBlobData Self, [In] ref TDuplicatePieceState3 State) {
      var AChunk = State.Used + (uint) (int) State.SourceStart - (uint) (int) State.Source;
      if (State.Dest != IntPtr.Zero)
        State.DestPiece.Used = State.DestPiece.Size + (uint) (int) State.Dest - (uint) (int) State.DestEnd;
      if (AChunk < Self.FPieceSize)
        AllocPiece(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(Self) as TCRBlobDataClass, ref State.DestPiece, AChunk);
      else
        AllocPiece(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(Self) as TCRBlobDataClass, ref State.DestPiece, Self.FPieceSize);
      State.Dest = (IntPtr)State.DestPiece + sizeof(TPieceHeader);
      State.DestEnd = State.Dest + (int)State.DestPiece.Size;
      State.DestPiece.Blob = Self.GetHashCode();
      State.DestPiece.Prev = State.LastPiece;
      if ((IntPtr)State.LastPiece != IntPtr.Zero)
        State.LastPiece.Next = State.DestPiece;
      State.LastPiece = State.DestPiece;
      if ((IntPtr)State.FirstPiece == IntPtr.Zero)
        State.FirstPiece = State.DestPiece;
    }

    /// <summary>
    /// For AddCRUnicode: 2 * AChunk or FPieceSize bytes, with DestEnd held 2 bytes back so a 4-byte
    /// pair always fits.
    /// </summary>
    static unsafe void ReallocDestPiece(TCRBlobData Self, [In] ref TDuplicatePieceState State) {
      var AChunk = State.Used + (uint) (int) State.SourceStart - (uint) (int) State.Source;
      if (State.Dest != IntPtr.Zero)
        State.DestPiece.Used = State.DestPiece.Size - 2 + (uint) (int) State.Dest - (uint) (int) State.DestEnd;
      if (AChunk < Self.FPieceSize >> 1) {
        var ASize = AChunk << 1;
        AllocPiece(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(Self) as TCRBlobDataClass, ref State.DestPiece, ASize);
      } else
        AllocPiece(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(Self) as TCRBlobDataClass, ref State.DestPiece, Self.FPieceSize);
      State.Dest = (IntPtr)State.DestPiece + sizeof(TPieceHeader);
      State.DestEnd = State.Dest + (int)State.DestPiece.Size - 2;
      State.DestPiece.Blob = Self.GetHashCode();
      State.DestPiece.Prev = State.LastPiece;
      if ((IntPtr)State.LastPiece != IntPtr.Zero)
        State.LastPiece.Next = State.DestPiece;
      State.LastPiece = State.DestPiece;
      if ((IntPtr)State.FirstPiece == IntPtr.Zero)
        State.FirstPiece = State.DestPiece;
    }

    /// <summary>
    /// For RemoveCRUnicode each write is at most 2 bytes, so the piece is AChunk or FPieceSize
    /// bytes and DestEnd is its end.
    /// </summary>
    static unsafe void ReallocDestPiece(TCRBlobData Self, [In] ref TDuplicatePieceState2 State) {
      var AChunk = State.Used + (uint) (int) State.SourceStart - (uint) (int) State.Source;
      if (State.Dest != IntPtr.Zero)
        State.DestPiece.Used = State.DestPiece.Size + (uint) (int) State.Dest - (uint) (int) State.DestEnd;
      if (AChunk < Self.FPieceSize)
        AllocPiece(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(Self) as TCRBlobDataClass, ref State.DestPiece, AChunk);
      else
        AllocPiece(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(Self) as TCRBlobDataClass, ref State.DestPiece, Self.FPieceSize);
      State.Dest = (IntPtr)State.DestPiece + sizeof(TPieceHeader);
      State.DestEnd = State.Dest + (int)State.DestPiece.Size;
      State.DestPiece.Blob = Self.GetHashCode();
      State.DestPiece.Prev = State.LastPiece;
      if ((IntPtr)State.LastPiece != IntPtr.Zero)
        State.LastPiece.Next = State.DestPiece;
      State.LastPiece = State.DestPiece;
      if ((IntPtr)State.FirstPiece == IntPtr.Zero)
        State.FirstPiece = State.DestPiece;
    }
  }
}
