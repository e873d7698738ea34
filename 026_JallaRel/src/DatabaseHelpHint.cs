/*
 * Shows database help inside a code-completion hint when the hint's provider is a ListQuickInfo
 * and the connected document's provider factory supplies a help service; otherwise the base hint
 * takes over. The listed help topics are drawn as a LinkLabel sized to its measured text. A single
 * topic shows its short description, plus an optional link to extended help. Several topics are
 * grouped under category headings, with one link per topic name. Clicking a link opens the help
 * window for that topic and closes the owning completion hint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using VelneNo.Editor;
using JallaRel.DbTools.Controls;
using VelneNo.Common;
using JallaRel.DbTools;

class DatabaseHelpHint : CompletionHint
{

  #region Fields

  /// <summary>
  /// Completion hint whose owner control supplies the editor and document, and which is closed
  /// after a link is clicked.
  /// </summary>
  private CodeCompletionHint owner;

  #endregion

  #region Constructors
  public DatabaseHelpHint(CodeCompletionHint owner)
  {
    this.owner = owner;
  }
  #endregion

  #region ProviderChanged override

  protected override void ProviderChanged()
  {
    // HelpService calls the factory's CreateObject again on every read, here, in FormatHint and in
    // the click handler.
    if (Provider is ListQuickInfo && HelpService != null)
    {
      IList hintList = (Provider as ListQuickInfo).GetItems();
      Control c = FormatHint(hintList);
      // The size is taken before docking, because Fill docking would then stretch the label to the
      // hint's bounds.
      HintSize = c.Size;

      if (UpdateSize != null) UpdateSize(this, EventArgs.Empty);

      c.Dock = DockStyle.Fill;
      Invalidate();
    }
    else
    {
      // Hides any earlier LinkLabel so it does not cover what the base hint draws.
      foreach (Control c in Controls)
        c.Hide();

      base.ProviderChanged();
    }
  }

  #endregion

  #region HelpService Property
  private IDatabaseHelpService HelpService
  {
    get
    {
      IDatabaseHelpService help = null;
      // Now set up help if supported
      EditorBase editorControl = owner.OwnerControl as EditorBase;
      // A null at any step leaves help null, which makes ProviderChanged fall back to the base
      // behaviour.
      if (editorControl.VelneNoSynInterf != null)
      {
        IDocument document = ((ITextEditor)editorControl.VelneNoSynInterf).Document;
        if (document != null)
        {
          IDataConnectionSupport sup = (document as IConnectable).ConnectionSupport;
          if (sup != null)
          {
            IDatabaseProviderObjectFactory ObjectFactory = sup.Factory;
            help = (IDatabaseHelpService)ObjectFactory.CreateObject("DynamicHelpService");
          }
        }
      }
      return help;
    }
  }

  #endregion

  #region FormatHint
  private Control FormatHint(IList hintList)
  {
    LinkLabel ll = null;
    // Reuses the first child LinkLabel, resetting its AutoSize, Dock, text and links so stale
    // content is not kept.
    if (Controls.Count > 0)
      ll = Controls[0] as LinkLabel;

    if (ll == null)
    {
      ll = new LinkLabel();
      ll.LinkClicked += new LinkLabelLinkClickedEventHandler(ll_LinkClicked);
      Controls.Add(ll);
      ll.Parent = this;
      ll.TextAlign = ContentAlignment.MiddleLeft;
      ll.BackColor = EditConsts.DefaultInfoBackColor;
      ll.Links.Clear();
    }
    else
    {
      ll.AutoSize = false;
      ll.Dock = DockStyle.None;
      ll.Text = String.Empty;
      ll.Links.Clear();
    }

    if (hintList.Count == 1)
    {
      ll.Links.Clear();
      HelpTopic topic = hintList[0] as HelpTopic;
      string description = HelpService.GetShortDescription(topic);
      if (description == null || description == String.Empty)
        description = ErrorsRes.HelpTopicNotFound;
      string clickText = StringsRes.ClickForExtendedHelp;
      ArrayList lines = new ArrayList(description.Split('\n'));
      // A TopicId of ulong.MaxValue means no extended-help line is added or linked.
      if (topic.TopicId < ulong.MaxValue)
        lines.Add(clickText);

      SizeF size = SizeF.Empty;
      int maxWidth = 0;
      using (Graphics graphics = ll.CreateGraphics())
      {
        foreach (string line in lines)
        {
          size = graphics.MeasureString(line, ll.Font);
          if (maxWidth < size.Width)
            maxWidth = (int)size.Width;
        }
      }

      if (topic.TopicId < ulong.MaxValue)
      {
        ll.Text = String.Format("{0}\n{1}", description, clickText);
        // The link starts after the "\n" separator; for the description "abc", the link begins at
        // offset 4.
        ll.Links.Add(description.Length + 1, clickText.Length, hintList[0]);
      }
      else
        ll.Text = description;

      ll.Width = maxWidth + 5;
      // The height uses the last measured line's height times the line count, plus 5 pixels of
      // padding.
      ll.Height = (int)(lines.Count * size.Height) + 5;
    }
    else
    {
      int curLength = 0;
      int maxWidth = 0;
      int totalHeight = 0;
      // We add links and categories
      // but links should be grouped by category
      Hashtable hash = new Hashtable();
      foreach (HelpTopic topic in hintList)
      {
        if (!hash.ContainsKey(topic.Category))
          hash.Add(topic.Category, new ArrayList());

        (hash[topic.Category] as IList).Add(topic);

      }

      curLength = 0;
      SizeF SIZE = SizeF.Empty;
      int index = 0;

      using (Graphics graphics = ll.CreateGraphics())
      {
        foreach (string key in hash.Keys)
        {
          string category = String.Format("{0}Category: {1}\n", (index == 0) ? String.Empty : "\n",
            key);
          SIZE = graphics.MeasureString(category, ll.Font);
          if (maxWidth < SIZE.Width)
            maxWidth = (int)SIZE.Width;

          ll.Text += category;
          curLength += category.Length;
          // The first heading is counted as two lines of height; later headings are counted as one
          // line, and each already starts with a blank line.
          totalHeight += (int)SIZE.Height * ((index == 0) ? 2 : 1);
          index += (index == 0 ? 2 : 1);

          int j = 0;
          foreach (HelpTopic topic in hash[key] as IList)
          {
            string text = String.Format("   {0}\n", topic.Name);
            SIZE = graphics.MeasureString(text, ll.Font);
            if (maxWidth < SIZE.Width)
              maxWidth = (int)SIZE.Width;

            totalHeight += (int)SIZE.Height;

            ll.Text += text;
            // The offset +3 skips the three-space indent, so the link covers the topic name and
            // its trailing newline.
            ll.Links.Add(curLength + 3, text.Length - 3, topic);
            curLength += text.Length;
            index++;
            j++;
            // j is reset for each category; once one category reaches 31 topics, both loops stop
            // and any remaining categories are not shown.
            if (j >= 31)
              break;
          }
          if (j >= 31)
            break;

        }
      }

      ll.Width = maxWidth + 5;
      // Unlike the width, the height gets no extra padding.
      ll.Height = totalHeight;
    }

    ll.Visible = true;

    return ll;
  }

  #endregion

  #region ll_LinkClicked
  private void ll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
  {
    // LinkData holds the HelpTopic that was stored when the link was added.
    HelpService.ShowDatabaseHelpWindow(e.Link.LinkData as HelpTopic);
    owner.Close(false);
  }

  #endregion

}
