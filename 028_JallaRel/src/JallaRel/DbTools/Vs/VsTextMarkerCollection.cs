/*
 * Holds the text markers of one editor pane in an ArrayList and tells that pane about each change.
 * Add raises adding and added events around the insert, while Remove and RemoveAt raise a deleted
 * event afterwards. VsTextMarker.Delete calls Remove on its owner.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.TextManager.Interop;
using VsCoreEditorPane = VsTextEditor;

namespace JallaRel.DbTools.Vs
{
    public class VsTextMarkerCollection: System.Collections.ArrayList, ITextMarkerCollection, IDisposable
    {
        private VsCoreEditorPane FEditor;

        public VsTextMarkerCollection(VsCoreEditorPane editor)
        {
            FEditor = editor;
        }

        public VsCoreEditorPane Editor
        {
            get { return FEditor; }
        }

        public new ITextMarker this[int index]
        {
            // Items that are not ITextMarker read back as null.
            get { return ((System.Collections.IList)this)[index] as ITextMarker; }
        }

        public override int Add(object value)
        {
            // A value that is not a VsTextMarker is still added, with null passed to both events.
            FEditor.RaiseTextMarkerAdding(value as VsTextMarker);
            int res = base.Add(value);
            FEditor.RaiseTextMarkerAdded(value as VsTextMarker);
            return res;
        }

        public override void Remove(object obj)
        {
            // Taken out through the base RemoveAt, since the base Remove would go through the
            // RemoveAt below, which tells the pane too.
            int index = IndexOf(obj);
            if (index >= 0)
                base.RemoveAt(index);
            // The deleted event is raised even when obj was not in the list.
            FEditor.RaiseTextMarkerDeleted(obj as VsTextMarker);
        }

        public override void RemoveAt(int index)
        {
            VsTextMarker m = this[index] as VsTextMarker;
            base.RemoveAt(index);
            FEditor.RaiseTextMarkerDeleted(m);
        }

        #region IDisposable Members

        public void Dispose()
        {
            FEditor = null;
        }

        #endregion
    }
}
