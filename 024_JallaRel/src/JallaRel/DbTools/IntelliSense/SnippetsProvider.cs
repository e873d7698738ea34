using System;
using System.Collections;
using System.Drawing;

using VelneNo.Syntax;
using VelneNo.Common;
using JallaRel.DbTools.Properties;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.IntelliSense
{
    /// <summary>
    /// Provide a mechanism for tracking associated  ICodeSnippet objects extensible.
    /// </summary>
    internal class SnippetsProvider : CodeSnippetMembers,
        ICodeSnippetsProvider
    {
        private Guid tempGuid;

        /// <summary>
        ///  Constructors CodeCompletionProvider class instance the specified parent node.
        /// </summary>
        /// <param name="parent">
        ///  Specifies the node the code generation be a parent.
        /// </param>
        public SnippetsProvider(object parent, Guid provider)
            // рассчитывать на то, что данный провайдер будет заполняться элементами одного родителя
            : base(parent as ICodeSnippetMember)
        {
            // запомнить идентификатор провайдера шаблонов
            tempGuid = provider;
            ShowDescriptions = true;
            EditField = SR.CodeTemplates_EditField;

            // получить информацию о шаблонах кода соответствующего провайдера
            ICodeTemplateManager manager =
                (ICodeTemplateManager)ServiceManager.GetService(typeof(ICodeTemplateManager));
            IHierarchy hierarchy = manager[tempGuid];
            // скопировать набор изображений для шаблонов кода
            if (hierarchy != null)
            {
                Images = hierarchy.Images;
            }

            if (parent is IList)
            {
                AddRange((IList)parent);
            }
            else if (hierarchy != null)
            {
                // получить начиная с указанного родителя шаблоны предметной информации
                GetTempCodeCompletion(parent as INode, hierarchy);
                // если в наборе нет шаблонов код сбросить
                if (hierarchy == null || hierarchy.GetChildCount(parent as INode) == 0)
                {
                    ServiceManager.StatusBar.SetText(SR.NoCodeTemplates,
                        SystemColors.HighlightText, SystemColors.Highlight);
                }
            }

            // Items are sorted by their string form; a single item needs no sort.
            if (this.Count > 1)
            {
                Sort(new ObjectToStringComparer());
            }
        }

        /// <summary>
        /// Retrieves a shortcut by code formats.
        /// </summary>
        /// <param name="shortcut">
        /// The shortcut actually a format code.
        /// </param>
        /// <param name="caseSensitive">
        /// Specifies any differences in the case when shortcut.
        /// </param>
        /// <returns>
        /// Reference to the ICodeSnippet, that has the specified shortcut.
        /// </returns> 
        /// <remarks>
        /// The method returns null if code format by shortcut cannot be found.
        /// </remarks>
        ICodeSnippet ICodeSnippetsProvider.FindByShortcut(string shortcut,
            bool caseSensitive)
        {
            // Shortcut lookup always returns null, so callers never get a snippet by shortcut from
            // this provider.
            return null;
        }

        public override string GetDescription(int index)
        {
            ICodeSnippetHeader item = this[index] as ICodeSnippetHeader;
            if (item != null)
            {
                string result = item.Description;
                if (!MiscUtils.IsEmpty(item.Shortcut))
                {
                    result += Environment.NewLine + string.Format(
                        StringsRes.TemplateShortcutInDescFormat, item.Shortcut);
                }
                return result;
            }
            return string.Empty;
        }

        public override string GetName(int index)
        {
            return this.GetText(index);
        }

        public override string GetText(int index)
        {
            ICodeSnippetHeader item = this[index] as ICodeSnippetHeader;
            // Items that are not snippet headers fall back to ToString, matching the sort order
            // used in the constructor.
            return item == null ? this[index].ToString() : item.Title;
        }

        /// <summary>
        /// Give the selection of code output elements.
        /// </summary>
        public override void OnClosePopup(object sender, ClosingEventArgs e)
        {
            if (e.Accepted == true)
            {
                // do nothing if nothing selected
                if (this.SelIndex < 0) return;

                // by type of element we select action
                if (this[SelIndex] is ICodeSnippet)
                {
                    // we deal with output of snippet insted of a code completion

                    // we have a code template!!! need to output it
                    e.Provider = new CodeSnippets();
                    // get the actual CodeSnippet by index
                    ((IList)e.Provider).Add(this[SelIndex]);
                    e.Provider.SelIndex = 0;
                    // after output of we should not perform any more actions
                    e.Handled = false;
                    e.Text = "123";
                }
                else
                {
                    // we deal with selection of code template group

                    ICodeSnippetMember node = this[this.SelIndex];
                    // Choosing a group replaces the list with a new provider for that group's
                    // children under the same template provider.
                    e.Provider = new SnippetsProvider(node as INode, tempGuid);
                    // after deep getting on the tree node, we change a list completion after
                    // selection of code element
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Getting of "temporary" prediction means the specified node.
        /// </summary>
        /// <param name="node">
        /// Reference to the INode that specifies the given node to retrieve its children,
        /// if the node is null, the search begins with parent nodes.
        /// </param>
        private void GetTempCodeCompletion(INode node, IHierarchy hierarchy)
        {
            if (hierarchy == null)
            {
                return;
            }
            // получить набор дочерних элементов родительского узла
            foreach (INode child in hierarchy.GetChildren(node))
            {
                // Only valid templates are added; other nodes are treated as groups and searched
                // recursively, flattening all nested templates into one list.
                if (child.NodeObject is ICodeTemplate)
                {
                    // если программный объект указанного узла является шаблоном,
                    // добавить его в набор котировок только активные шаблоны
                    if (((ICodeTemplate)child.NodeObject).IsValid)
                    {
                        Add(child.NodeObject);
                    }
                }
                else
                {
                    // спуститься на уровень ниже
                    GetTempCodeCompletion(child, hierarchy);
                }
            }
        }
    } //class SnippetsProvider
} //JallaRel.DbTools.IntelliSense
