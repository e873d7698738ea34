/*
 * Presents code templates as a popup list. The constructor either copies items from a given list
 * or gathers every valid template below a parent node from the hierarchy registered for the
 * provider Guid, then sorts by ToString. OnClosePopup either passes the chosen snippet on or opens
 * a nested provider for the chosen node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VelneNo.Syntax;
using System.Drawing;

using JallaRel.DbTools.Utils;
namespace JallaRel.DbTools.IntelliSense
{
  internal class SnippetsProvider : CodeSnippetMembers, ICodeSnippetsProvider
  {
    private Guid m_provider;
    public SnippetsProvider(object parent, Guid provider)
      : base(parent as ICodeSnippetMember)
    {
      m_provider = provider;
      this.ShowDescriptions = true;
      EditField = SR.CodeTemplates_EditField;

      ICodeTemplateManager TemplateManager = (ICodeTemplateManager)ServiceManager.GetService(typeof(ICodeTemplateManager));
      IHierarchy bunch = TemplateManager[m_provider];
      if(bunch != null)
      {
        this.Images = bunch.Images;
      }
      
      if (parent is IList)
        this.AddRange((IList)parent);
      else if (bunch != null) {
        fillSnippets(parent as INode, bunch);

        // Shows a status-bar message when the parent node has no children in the hierarchy.
        if(bunch == null || bunch.GetChildCount(parent as INode) == 0)
        {
          ServiceManager.StatusBar.SetText(SR.NoCodeTemplates, SystemColors.HighlightText, SystemColors.Highlight);
        }
      }

      if(Count > 1)
      {
        this.Sort(new ObjectToStringComparer());
      }
    }

    #region ICodeSnippetsProvider Members

    ICodeSnippet ICodeSnippetsProvider.FindByShortcut(string shortcut, bool caseSensitive)
    {
      ICodeSnippet snippet = null;
      return snippet;
    }
    #endregion
    /// <summary>
    /// Appends a shortcut line under the description only when a shortcut is set; items that are
    /// not headers give an empty string.
    /// </summary>
    public override string GetDescription(int index)
    {
      ICodeSnippetHeader header = this[index] as ICodeSnippetHeader;
      if(header != null)
      {
        string desc = header.Description;
        if(!MiscUtils.IsEmpty(header.Shortcut))
        {
          desc += Environment.NewLine
            + string.Format(StringsRes.TemplateShortcutInDescFormat, header.Shortcut);
        }
        return desc;
      }

      return string.Empty;
    }
    public override string GetName(int index)
    {
      return GetText(index);
    }
    /// <summary>
    /// Headers show their title and other items fall back to ToString; GetName also uses this.
    /// </summary>
    public override string GetText(int index)
    {
      ICodeSnippetHeader header = this[index] as ICodeSnippetHeader;
      if(header != null)
        return header.Title;
      return this[index].ToString();
    }


    /// <summary>
    /// Acts only on an accepted close with a selection. A snippet goes into a new one-item provider
    /// with Handled false, so processing continues. Any other item opens a new SnippetsProvider for
    /// that node with Handled true.
    /// </summary>
    public override void OnClosePopup(object sender, ClosingEventArgs e)
    {
      if(e.Accepted)
      {
        if(SelIndex < 0)
          return;

        if(this[SelIndex] is ICodeSnippet)
        {
          //replace with first snippet
          e.Provider = new CodeSnippets();
          e.Provider.Add(this[SelIndex]);
          e.Provider.SelIndex = 0;
          e.Handled = false;
          e.Text = "123";
        }
        else
        {
          ICodeSnippetMember member = this[SelIndex];
          e.Provider = new SnippetsProvider(member as INode, m_provider);
          e.Handled = true;
        }
      }
    }

    #region Auxiliary Methods
    /// <summary>
    /// Depth-first: templates are added only when IsValid, and any non-template node is searched
    /// recursively, so the list flattens all levels.
    /// </summary>
    private void fillSnippets(INode parent, IHierarchy bunch)
    {
      foreach(INode child in bunch.GetChildren(parent))
      {
        if(child.NodeObject is ICodeTemplate)
        {
          if(((ICodeTemplate)child.NodeObject).IsValid)
            Add(child.NodeObject);
        }
        else
          fillSnippets(child, bunch);
      }
    }
    #endregion


  }
}
