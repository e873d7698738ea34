/*
 * Wraps one IVsTextLineMarker so it can be used through ITextMarker, and also acts as that
 * marker's client, answering tooltip requests and change callbacks. The wrapper is valid only
 * while it holds a marker. Assigning Marker makes it valid and applies the tooltip style; Delete
 * detaches and invalidates the marker and removes the wrapper from its owning
 * VsTextMarkerCollection. Marker type, priority and span are read from or pushed to the marker
 * only while the wrapper is valid, and marker change notifications go on to the owner's editor
 * pane.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.TextManager.Interop;
using System.Drawing;

namespace JallaRel.DbTools.Vs
{
    public class VsTextMarker : ITextMarker, IVsTextMarkerClient
    {
        private bool FValid = false;
        private IVsTextLineMarker FMarker = null;
        private TextMarkerType FType;
        private string FToolTip = string.Empty;
        /// <summary>
        /// The owning collection; Delete removes this wrapper from it and then drops the reference.
        /// </summary>
        private VsTextMarkerCollection FOwner;

        public VsTextMarker(VsTextMarkerCollection owner)
        {
            FOwner = owner;
        }

        internal static void CreateAndReleaseMarkers(IVsTextLines textLines)
        {
            if (textLines == null)
            {
                throw new ArgumentNullException("textLines");
            }
            int[] Numbers = new int[5] { 0, 4, 6, 9, 7 };
            IVsTextLineMarker[] marker = new IVsTextLineMarker[1];
            for (int i = 0; i < Numbers.Length; i++)
            {
                int result = textLines.CreateLineMarker(Numbers[i], 0, 0, 0, 0x01, null, marker);
                if (result >= 0/*VSConstants.S_OK*/)
                {
                    ((IDisposable)marker[0]).Dispose();
                }
            }
        }

        /// <summary>
        /// Bookmarks and valid breakpoints each have their own marker type; types not listed map to 0.
        /// </summary>
        public static int ConvertMarkerType(TextMarkerType type)
        {
            // Example: Error gives 9 and Breakpoint gives 4; any type without a case gives 0.
            switch (type)
            {
                case TextMarkerType.Bookmark:
                    return 7;
                case TextMarkerType.Breakpoint:
                    return 4;
                case TextMarkerType.BreakpointInvalid:
                    return 6;
                case TextMarkerType.Error:
                    return 9;
                default:
                    return 0;
            }
        }
        
        public IVsTextLineMarker Marker
        {
            get { return FMarker; }
            set 
            {
                // Assigning a different marker first calls Delete on the current one. If that
                // marker was valid, this also removes the wrapper from the owner and clears
                // FOwner. A non-null new marker then makes the wrapper valid and gets the tooltip
                // style; null leaves it invalid.
                if (FMarker != value)
                {
                    Delete();
                    FMarker = value;
                    if (FMarker != null)
                    {
                        FValid = true;
                        UpdateVisualStyle();
                    }
                }
            }
        }

        private void UpdateVisualStyle()
        {
            if (FMarker != null)
            {
                uint style;
                // Only the tip-for-body bit changes: it is set when a tooltip exists and cleared
                // for a null or empty one, while the other style bits are written back as read.
                FMarker.GetVisualStyle(out style);
                if (ToolTip == null || ToolTip == string.Empty)
                    style &= ~(uint)MARKERVISUAL.MV_TIP_FOR_BODY;
                else
                    style |= (uint)MARKERVISUAL.MV_TIP_FOR_BODY;
                FMarker.SetVisualStyle(style);
            }
        }

        public bool IsValid
        {
            get { return FValid; }
            set 
            {
                // Only stores the flag. Setting it to false makes the marker-based members behave
                // as if there were no marker, but it does not release FMarker.
                if (FValid != value)
                {
                    FValid = value;
                }
            }
        }

        public TextMarkerType MarkerType
        {
            get { return FType; }
            set 
            {
                // The type is stored even while the wrapper is invalid, but it reaches the marker
                // only when valid. For Error, the visual style is replaced by MV_COLOR_ALWAYS
                // alone, which also clears the tip bit UpdateVisualStyle may have set.
                FType = value;
                if (IsValid)
                {
                    FMarker.SetType(ConvertMarkerType(FType));
                    if (FType == TextMarkerType.Error)
                    {
                        FMarker.SetVisualStyle((uint)MARKERVISUAL.MV_COLOR_ALWAYS);
                    }
                }
            }
        }

        public int Priority
        {
            get 
            {
                int ret = 0;
                if (IsValid)
                    FMarker.GetPriorityIndex(out ret);
                return ret;
            }
        }

        public Rectangle TextSpan
        {
            get
            {
                if (IsValid)
                {
                    TextSpan[] span = new TextSpan[1];
                    FMarker.GetCurrentSpan(span);
                    return new Rectangle(span[0].iStartIndex, span[0].iStartLine, (span[0].iEndIndex - span[0].iStartIndex), (span[0].iEndLine - span[0].iStartLine));
                }
                else
                    return new Rectangle(-1, -1, 0, 0);
            }
            set
            {
                if (IsValid)
                    FMarker.ResetSpan(value.Top, value.Left, value.Bottom, value.Right);
            }
        }

        public string ToolTip
        {
            get { return FToolTip; }
            set 
            { 
                FToolTip = value;
                UpdateVisualStyle();
            }
        }

        public void Delete()
        {
            if (IsValid)
            {
                // FValid is cleared first, so a re-entrant Delete, such as one through
                // MarkerInvalidated, returns at once. The client is unadvised before Invalidate is
                // called.
                FValid = false;
                FMarker.UnadviseClient();
                FMarker.Invalidate();
                FMarker = null;
                FOwner.Remove(this);
                FOwner = null;
            }
        }

        #region IVsTextMarkerClient members
        public int ExecMarkerCommand(IVsTextMarker pMarker, int iItem)
        {
            // No marker commands are offered: every command request reports an unknown group.
            return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_UNKNOWNGROUP;
        }

        public int GetMarkerCommandInfo(IVsTextMarker pMarker, int iItem, string[] pbstrText, uint[] pcmdf)
        {
            return VSConstants.E_NOTIMPL;
        }

        public int GetTipText(IVsTextMarker pMarker, string[] pbstrText)
        {
            // Supplies the stored tooltip, which may be empty, as the marker's tip text.
            pbstrText[0] = ToolTip;
            return VSConstants.S_OK;
        }

        public void MarkerInvalidated()
        {
            // When the buffer invalidates the marker, the wrapper deletes itself and leaves its
            // collection.
            Delete();
        }

        public int OnAfterMarkerChange(IVsTextMarker pMarker)
        {
            // Forwards the change to the owner's editor pane; this needs FOwner, which Delete
            // clears.
            FOwner.Editor.RaiseTextMarkerChanged(this);
            return VSConstants.S_OK;
        }

        public void OnAfterSpanReload()
        {
        }

        public void OnBeforeBufferClose()
        {
        }

        public void OnBufferSave(string pszFileName)
        {
        }
        #endregion
    }
}
