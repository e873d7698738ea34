/*
 * Shows database help for keywords inside a code completion hint. When the hint's provider is a
 * KeywordQuickInfo and the editor's connected document yields a help service, ProviderChanged
 * builds or reuses a single LinkLabel child listing the topics. It then sizes the hint from that
 * label and raises UpdateSize; otherwise it hides child controls and falls back to the base hint.
 * Clicking a link opens the help window for the topic stored as the link's data and closes the
 * hint. The help service is looked up again on every access, through the owner editor, its
 * document and the document's connection factory.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using VelneNo.Editor;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools {
    internal class CompletionHintControl : CompletionHint {
        /// <summary>
        /// Caps the topic lines listed per category; once one category reaches this count, listing
        /// stops for all later categories too.
        /// </summary>
        private const int MaxTopicsPerCategory = 31;
        /// <summary>
        /// Owning completion hint; its OwnerControl leads to the editor, and its Close ends the
        /// hint after a link click.
        /// </summary>
        private CodeCompletionHint hint;
        public CompletionHintControl(CodeCompletionHint codeCompletionHint) : base() {
            hint = codeCompletionHint;
        }
        protected override void ProviderChanged() {
            if(Provider is KeywordQuickInfo && this.DatabaseHelpService != null) {
                Control cntrl = CreateHelpLabel((Provider as KeywordQuickInfo).Topics);
                // The size is read before the label is docked so the hint adopts the measured
                // label size; docking then stretches the label to fill the hint.
                HintSize = cntrl.Size;
                if(UpdateSize != null) UpdateSize(this, EventArgs.Empty);
                cntrl.Dock = DockStyle.Fill;
                this.Invalidate();
            }
            else {
                // Hiding rather than removing keeps the label so CreateHelpLabel can reuse it for
                // the next keyword provider.
                foreach(Control control in Controls) control.Hide();
                base.ProviderChanged();
            }
        }
        private IDatabaseHelpService DatabaseHelpService {
            get {
                // Stays null if the editor has no je, the document is missing or the document has
                // no connection support; each read creates a new service object through the
                // factory.
                IDatabaseHelpService idhs = null;
                CustomSyntaxEdit cse = hint.OwnerControl as CustomSyntaxEdit;
                if(cse.je != null) {
                    IDocument doc = ((ITextEditor)cse.je).Document;
                    if(doc != null) {
                        IDataConnectionSupport connSupport = (doc as IConnectable).ConnectionSupport;
                        if(connSupport != null) {
                            IDatabaseProviderObjectFactory prodFactory = connSupport.Factory;
                            idhs = (IDatabaseHelpService)prodFactory.CreateObject("DynamicHelpService");
                        }
                    }
                }
                return idhs;
            }
        }
        private Control CreateHelpLabel(IList topics) {
            LinkLabel l = null;
            // Reuses the first child when it is a LinkLabel, so one label serves every topic list
            // shown in this hint.
            if(Controls.Count > 0) l = Controls[0] as LinkLabel;
            if(l == null) {
                l = new LinkLabel();
                l.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnLinkClicked);
                Controls.Add(l);
                l.Parent = this;
                l.TextAlign = ContentAlignment.MiddleLeft;
                l.BackColor = EditConsts.DefaultInfoBackColor;
                l.Links.Clear();
            }
            else {
                // Resetting AutoSize, Dock and Text undoes the previous layout, so the explicit
                // Width and Height below take effect and the appended text in the multi-topic
                // branch starts empty.
                l.AutoSize = false;
                l.Dock = DockStyle.None;
                l.Text = string.Empty;
                l.Links.Clear();
            }
            if(topics.Count == 1) {
                l.Links.Clear();
                HelpTopic topic = topics[0] as HelpTopic;
                string s = DatabaseHelpService.GetShortDescription(topic);
                // A null or empty description falls back to the not-found resource text.
                if(s == null || s == string.Empty) s = ErrorsRes.HelpTopicNotFound;
                string click = StringsRes.ClickForExtendedHelp;
                ArrayList al = new ArrayList(s.Split('\n'));
                // A topic whose TopicId equals ulong.MaxValue gets no extended-help line or link;
                // every other topic gets both.
                if(topic.TopicId < ulong.MaxValue) al.Add(click);
                SizeF tSize = SizeF.Empty;
                int width = 0;
                using(Graphics grph = l.CreateGraphics()) {
                    foreach(string str in al) {
                        tSize = grph.MeasureString(str, l.Font);
                        if(width < tSize.Width) width = (int)tSize.Width;
                    }
                }
                if(topic.TopicId < ulong.MaxValue) {
                    l.Text = string.Format("{0}\n{1}", s, click);
                    // The link starts just past the newline after the description and covers
                    // exactly the click text, carrying the topic as link data for OnLinkClicked.
                    l.Links.Add(s.Length + 1, click.Length, topics[0]);
                }
                else {
                    l.Text = s;
                }
                l.Width = width + 5;
                // Height multiplies the line count by the last measured line height; for example,
                // two description lines plus the click line give 3 × h + 5.
                l.Height = (int)(al.Count * tSize.Height) + 5;
            }
            else {
                // Zero or several topics are grouped by Category, and Hashtable enumeration order,
                // not input order, decides category order; an empty list yields a label 5 pixels
                // wide and 0 high.
                int textLength = 0;
                int width = 0;
                int height = 0;
                Hashtable ht = new Hashtable();
                foreach(HelpTopic topic in topics) {
                    if(!ht.ContainsKey(topic.Category)) ht.Add(topic.Category, new ArrayList());
                    (ht[topic.Category] as IList).Add(topic);
                }
                textLength = 0;
                SizeF tSize = SizeF.Empty;
                int j = 0;
                using(Graphics grph = l.CreateGraphics()) {
                    foreach(string cat in ht.Keys) {
                        // Every header after the first is preceded by a blank line.
                        string s = string.Format("{0}Category: {1}\n", j == 0 ? string.Empty : "\n", cat);
                        tSize = grph.MeasureString(s, l.Font);
                        if(width < tSize.Width) width = (int)tSize.Width;
                        l.Text += s;
                        textLength += s.Length;
                        // The first header's height is counted twice, later headers once.
                        height += (int)tSize.Height * (j == 0 ? 2 : 1);
                        j += j == 0 ? 2 : 1;
                        int i = 0;
                        foreach(HelpTopic ht2 in ht[cat] as IList) {
                            string s2 = string.Format("   {0}\n", ht2.Name);
                            tSize = grph.MeasureString(s2, l.Font);
                            if(width < tSize.Width) width = (int)tSize.Width;
                            height += (int)tSize.Height;
                            l.Text += s2;
                            // textLength tracks the current offset in Text, so each link starts
                            // after the three-space indent and runs to the end of its line.
                            l.Links.Add(textLength + 3, s2.Length - 3, ht2);
                            textLength += s2.Length;
                            j++;
                            i++;
                            if(i >= MaxTopicsPerCategory) break;
                        }
                        // Example: categories of 40 and 5 topics, enumerated in that order, show
                        // 31 topics of the first and none of the second.
                        if(i >= MaxTopicsPerCategory) break;
                    }
                }
                l.Width = width + 5;
                l.Height = height;
            }
            l.Visible = true;
            return l;
        }
        private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            // The topic comes from the link data attached in CreateHelpLabel.
            DatabaseHelpService.ShowDatabaseHelpWindow(e.Link.LinkData as HelpTopic);
            hint.Close(false);
        }
    }
}
