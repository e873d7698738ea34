/*
 * Stream that holds no data: reads and writes report zero bytes, Seek reports position zero, and
 * the remaining operations do nothing.
 */
using System;

   internal class EmptyComStream : IComStream
   {
      /// <summary>
      /// Kept only so that Clone can pass the same constructor values on.
      /// </summary>
      private string moduleId;
      private int serviceId;

      public EmptyComStream(string filename, int serviceId)
      {
		  this.moduleId = filename;
		  this.serviceId = serviceId;
      }

      public int Read(IntPtr buf, int len)
      {
         return 0;
      }
        
      public int Write(IntPtr buf, int len)
      {
         return 0;
      }

      public long Seek(long dlibMove, int dwOrigin)
      {
         return 0;
      }

      public void SetSize(long libNewSize)
      {
         
      }

      public long CopyTo(IComStream pstm, long cb, long[] pcbRead)
      {
         return 0;
      }

      public void Commit(int grfCommitFlags)
      {

      }

      public void Revert()
      {

      }

      public void LockRegion(long libOffset, long cb, int dwLockType)
      {

      }

      public void UnlockRegion(long libOffset, long cb, int dwLockType)
      {

      }

      public void Stat(NativeRecord pStatstg, int grfStatFlag)
      {

      }

      /// <summary>
      /// Returns a new, equally empty stream built with the same file name and service id.
      /// </summary>
      public IComStream Clone()
      {
         return new EmptyComStream(moduleId, serviceId);
      }
   }
