/*
 * Quick info provider carrying a list of help topics; CompletionHintControl recognizes this type
 * and turns the topics into help links.
 */
using System.Windows.Forms;
using JallaRel.DbTools.Controls;
using VelneNo.Editor;
using VelneNo.Syntax;

namespace JallaRel.DbTools {
    internal class KeywordQuickInfo : QuickInfo {
        private System.Collections.IList topics;
        public KeywordQuickInfo(System.Collections.IList helpTopics) : base() {
            topics = helpTopics;
        }
        public System.Collections.IList Topics {
            get {
                return topics;
            }
        }
    }
}
