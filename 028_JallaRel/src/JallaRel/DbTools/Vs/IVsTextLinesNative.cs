using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

namespace JallaRel.DbTools.Vs
{
  /// <summary>
  /// The text buffer's IVsTextLines under its own interface id, declared again so that
  /// CreateLineMarker hands the new marker back as a raw pointer (IntPtr[]) instead of an
  /// interface array. The editor panes implement it next to IVsTextLines and reach the core
  /// editor's buffer through it, so it keeps IVsTextLines's id and slot order (the text buffer's
  /// members first, then the lines members).
  /// </summary>
  [ComImport]
  [Guid("ECF3E19D-149C-43AA-80C2-D0A46946DAA3")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  internal interface IVsTextLinesNative
  {
    [PreserveSig] int LockBuffer();
    [PreserveSig] int UnlockBuffer();
    [PreserveSig] int InitializeContent([MarshalAs(UnmanagedType.LPWStr)] string pszText, int iLength);
    [PreserveSig] int GetStateFlags(out uint pdwReadOnlyFlags);
    [PreserveSig] int SetStateFlags(uint dwReadOnlyFlags);
    [PreserveSig] int GetPositionOfLine(int iLine, out int piPosition);
    [PreserveSig] int GetPositionOfLineIndex(int iLine, int iIndex, out int piPosition);
    [PreserveSig] int GetLineIndexOfPosition(int iPosition, out int piLine, out int piColumn);
    [PreserveSig] int GetLengthOfLine(int iLine, out int piLength);
    [PreserveSig] int GetLineCount(out int piLineCount);
    [PreserveSig] int GetSize(out int piLength);
    [PreserveSig] int GetLanguageServiceID(out Guid pguidLangService);
    [PreserveSig] int SetLanguageServiceID(ref Guid guidLangService);
    [PreserveSig] int GetUndoManager(out IOleUndoManager ppUndoManager);
    [PreserveSig] int Reserved1();
    [PreserveSig] int Reserved2();
    [PreserveSig] int Reserved3();
    [PreserveSig] int Reserved4();
    [PreserveSig] int Reload(int fUndoable);
    [PreserveSig] int LockBufferEx(uint dwFlags);
    [PreserveSig] int UnlockBufferEx(uint dwFlags);
    [PreserveSig] int GetLastLineIndex(out int piLine, out int piIndex);
    [PreserveSig] int Reserved5();
    [PreserveSig] int Reserved6();
    [PreserveSig] int Reserved7();
    [PreserveSig] int Reserved8();
    [PreserveSig] int Reserved9();
    [PreserveSig] int Reserved10();

    [PreserveSig] int GetMarkerData(int iTopLine, int iBottomLine, [Out] MARKERDATA[] pMarkerData);
    [PreserveSig] int ReleaseMarkerData(MARKERDATA[] pMarkerData);
    [PreserveSig] int GetLineData(int iLine, [Out] LINEDATA[] pLineData, MARKERDATA[] pMarkerData);
    [PreserveSig] int ReleaseLineData(LINEDATA[] pLineData);
    [PreserveSig] int GetLineText(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, [MarshalAs(UnmanagedType.BStr)] out string pbstrBuf);
    [PreserveSig] int CopyLineText(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszBuf, ref int pcchBuf);
    [PreserveSig] int ReplaceLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszText, int iNewLen, [Out] TextSpan[] pChangedSpan);
    [PreserveSig] int CanReplaceLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, int iNewLen);
    [PreserveSig] int CreateLineMarker(int iMarkerType, int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IVsTextMarkerClient pClient, [Out] IntPtr[] ppMarker);
    [PreserveSig] int EnumMarkers(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, int iMarkerType, uint dwFlags, out IVsEnumLineMarkers ppEnum);
    [PreserveSig] int FindMarkerByLineIndex(int iMarkerType, int iStartingLine, int iStartingIndex, uint dwFlags, out IVsTextLineMarker ppMarker);
    [PreserveSig] int AdviseTextLinesEvents(IVsTextLinesEvents pSink, out uint pdwCookie);
    [PreserveSig] int UnadviseTextLinesEvents(uint dwCookie);
    [PreserveSig] int GetPairExtents(TextSpan[] pSpanIn, [Out] TextSpan[] pSpanOut);
    [PreserveSig] int ReloadLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszText, int iNewLen, [Out] TextSpan[] pChangedSpan);
    [PreserveSig] int IVsTextLinesReserved1(int iLine, [Out] LINEDATA[] pLineData, int fAttributes);
    [PreserveSig] int GetLineDataEx(uint dwFlags, int iLine, int iStartIndex, int iEndIndex, [Out] LINEDATAEX[] pLineData, MARKERDATA[] pMarkerData);
    [PreserveSig] int ReleaseLineDataEx(LINEDATAEX[] pLineData);
    [PreserveSig] int CreateEditPoint(int iLine, int iIndex, [MarshalAs(UnmanagedType.IDispatch)] out object ppEditPoint);
    [PreserveSig] int ReplaceLinesEx(uint dwFlags, int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszText, int iNewLen, [Out] TextSpan[] pChangedSpan);
    [PreserveSig] int CreateTextPoint(int iLine, int iIndex, [MarshalAs(UnmanagedType.IDispatch)] out object ppTextPoint);
  }
}
