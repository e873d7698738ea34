/*
 * Declares a COM wizard interface that can be called both through IDispatch and directly. Its
 * single Execute call receives the host application, an owner window, and two parameter arrays,
 * and it reports the outcome through retval.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.DbTools.Vs
{
  [ComImport]
  [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
  [Guid("E914BBE1-03A4-11D1-BBCD-00A0C90F2744")]
  public interface IDTWizard
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1)]
    void Execute(
      [In, MarshalAs(UnmanagedType.IDispatch)] object Application,
      [In] int hwndOwner,
      [In] ref object[] ContextParams,
      [In] ref object[] CustomParams,
      [In, Out] ref wizardResult retval);
  }

  [Guid("D920605A-11DD-4A12-A8DC-10578BB08606")]
  public enum wizardResult
  {
    /// <summary>
    /// Success is -1 and failure is 0, so a wizardResult left at its default reads as failure.
    /// </summary>
    wizardResultSuccess = -1,
    wizardResultFailure = 0,
    wizardResultCancel = 1,
    wizardResultBackOut = 2
  }
}
