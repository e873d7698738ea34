using System;
using System.Runtime.InteropServices;
using JallaRel.Dac;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac
{
	/// <summary>Moving a cached blob between the server and its memory pieces, segment by segment.</summary>
	public partial class TIBCBlob
	{
		const int isc_segment = 335544366, isc_segstr_eof = 335544367;

		/// <summary>Reads the whole blob of FID into the cache (one piece per segment) and closes the server blob.</summary>
		public unsafe void ReadBlob()
		{
			FNeedReadBlob = false;
			base.Clear();
			if (!IsInit())
				return;
			AllocBlob(true);
			IntPtr length = Marshal.AllocHGlobal(2);
			try
			{
				ushort size = FMaxSegmentSize > 0 ? FMaxSegmentSize : (ushort)JallaRel.Dac.Units.MemData.DefaultPieceSize;
				while (true)
				{
					PPieceHeader piece = default;
					AllocPiece(BlobMetaclass.Instance, ref piece, size);
					int status = IBCCall.isc_get_segment(FStatusVector, FHandle, length, size, (IntPtr)piece + sizeof(TPieceHeader));
					int got = (ushort)Marshal.ReadInt16(length);
					if (status != 0 && Marshal.ReadInt32(FStatusVector, IntPtr.Size) == isc_segstr_eof)
					{
						Marshal.FreeHGlobal((IntPtr)piece);
						break;
					}
					if (status != 0 && Marshal.ReadInt32(FStatusVector, IntPtr.Size) != isc_segment)
					{
						Marshal.FreeHGlobal((IntPtr)piece);
						Check(status);
					}
					piece.Used = (uint)got;
					AppendPiece(piece);
				}
			}
			finally
			{
				Marshal.FreeHGlobal(length);
				CloseBlob();
			}
		}

		/// <summary>Creates a new server blob (its ID goes to FID) from the cached pieces, one segment per piece.</summary>
		public unsafe void WriteBlob()
		{
			AllocBlob(false);
			try
			{
				for (PPieceHeader piece = FirstPiece(); (IntPtr)piece != IntPtr.Zero; piece = piece.Next)
					for (uint done = 0; done < piece.Used; done += ushort.MaxValue)
						Check(IBCCall.isc_put_segment(FStatusVector, FHandle, (ushort)Math.Min(piece.Used - done, ushort.MaxValue),
							(IntPtr)piece + sizeof(TPieceHeader) + (int)done));
			}
			finally
			{
				CloseBlob();
			}
		}
	}
}
