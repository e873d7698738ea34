/*
 * Defines a nested factory that stores ThreadInstance's type handle, keeps one shared instance
 * built by its static constructor, and creates ThreadInstance objects tied to a given owner
 * wrapper.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
namespace JallaRel.Sdac
{
  using JallaRel.Sdac;
  internal partial class ThreadInstance : TCRThread
  {
    [CLSCompliant(false)]
    [ComVisible(false)]
    public class ThreadFactory : TCRThread.ThreadFactoryBase
    {
      public ThreadFactory()
      {
        this.FInstanceTypeHandle = typeof (ThreadInstance).TypeHandle;
        this.FClassParent = TCRThread.ThreadFactoryBase.hb;
      }

      static ThreadFactory()
      {
        ThreadFactory.iq = (new ThreadFactory());
        // Runs ThreadInstance's static constructor now, so its static state is initialized before
        // the factory's first use.
        RuntimeHelpers.RunClassConstructor(typeof (ThreadInstance).TypeHandle);
      }

      public override object CreateThread(TCRThreadWrapper Owner)
      {
        return new ThreadInstance(Owner);
      }
    }
  }
}
