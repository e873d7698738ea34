/*
 * Replaces the tree's built-in label editing with an overlaid text box. A native label-edit
 * request is always cancelled and passed on to BeforeNodeLabelEdit; if a handler is attached and
 * leaves the edit uncancelled, the box is sized over the node, filled and focused. OnScroll ends
 * an edit: with cancel false it raises AfterNodeLabelEdit with the typed text, and in every case
 * it hides the box. Enter and the mouse wheel commit, while Escape, scroll messages, key presses
 * on the tree and loss of focus discard. Because ending first checks that the box is visible,
 * repeated end requests do nothing more.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace JallaRel.DbTools
{
    [ToolboxItem(false)]
    internal class TreeViewControl : TreeView
    {
        #region Инициализация

        private IContainer components;
        /// <summary>
        /// Overlay editor; its visibility is the only record of whether an edit is in progress.
        /// </summary>
        private TextBox edText;
        /// <summary>
        /// Set when editing starts and passed to AfterNodeLabelEdit; it is not cleared when editing
        /// ends.
        /// </summary>
        private TreeNode editedNode;

        /// <summary>
        /// Событие, генерируемое после окончательного изменения метки узла
        /// </summary>
        public event NodeLabelEditEventHandler AfterNodeLabelEdit;
        /// <summary>
        /// Событие, генерируемое непосредственно перед отображением
        /// метки узла для редактирования
        /// </summary>
        public event NodeLabelEditEventHandler BeforeNodeLabelEdit;

        public TreeViewControl()
        {
            // Must run first, since it creates edText, which the scroll, key and focus handlers
            // read.
            InitializeComponent();
            MouseWheel += OnMouseWheel;
        }

        /// <summary>
        /// Освобождение ресурсов, занятых компонентом.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Event-листенер
        /// <summary>
        /// Отмена редактирования метки узла при прокрутке
        /// </summary>
        /// <param name="m">Параметры обрабатываемого сообщения</param>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // The edit is discarded and the box hidden before the base class scrolls the view.
                case (int)NativeMethods.MessageNames.WM_VSCROLL:
                case (int)NativeMethods.MessageNames.WM_HSCROLL:
                    OnScroll(true);
                    base.WndProc(ref m);
                    return;
                default:
                    base.WndProc(ref m);
                    return;
            }
        }

        /// <summary>
        /// Отмена редактирования метки узла по клавише Escape
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            // Escape seen in key preview discards the edit before the normal key handling runs.
            if (m.Msg == NativeMethods.WM_KEYDOWN && (Int32)m.WParam == 27)
            {   // Клавиша Escape
                OnScroll(true);
            }
            return base.ProcessKeyPreview(ref m);
        }
        #endregion

        #region Переопределения для поддержки производных компонент
        protected override void OnBeforeLabelEdit(System.Windows.Forms.NodeLabelEditEventArgs e)
        {
            // Cancelling the native edit keeps the tree's own edit box from appearing, so the
            // overlay takes its place.
            e.CancelEdit = true;
            base.OnBeforeLabelEdit(e);
            // The node and label go to the private overload, which decides whether the overlay is
            // shown.
            OnBeforeLabelEdit(new NodeLabelEditEventArgs(e.Node, e.Label));
        }

        /// <summary>
        /// Переопределения для поддержки производных компонент
        /// </summary>
        protected override void OnAfterLabelEdit(System.Windows.Forms.NodeLabelEditEventArgs e)
        {
        }
        #endregion

        #region Необходимо только для улучшения визуализации 'TextBox'а в поле метки узла:
        /// <summary>
        /// Определение размера поля метки узла
        /// </summary>
        /// <param name="node">Узел, для которого производится обработка</param>
        /// <returns>Размер метки узла</returns>
        private Rectangle GetNewNodeBounds(TreeNode node)
        {
            Rectangle nodeBounds = node.Bounds;
            Rectangle rect =
                new Rectangle(nodeBounds.Location, node.Bounds.Size);
            
            Graphics g = CreateGraphics();
            // The extra "W" leaves room for one more character, and the width is never less than
            // that of "01234".
            SizeF textSize = g.MeasureString(node.Text + "W", Font);
            SizeF digitsSize = g.MeasureString("01234", Font);
            if (digitsSize.Width > textSize.Width)
            {
                // Для двузначных чисел под VB.NET'е 'TextBox'ы шире...
                textSize.Width = digitsSize.Width;
            }
            if (digitsSize.Height < rect.Height)
            {
                // Для двузначных чисел под VB.NET'е 'TextBox'ы выше...
                int dh = rect.Height - (int)digitsSize.Height;
                // Example: a node height of 18 and a digits height of 13 give dh 5, so the box
                // grows to 23 and, below, moves up 2 to stay centred on the node.
                rect.Height += dh;
                // The first root node (no parent, index 0) keeps its top edge; every other node is
                // shifted up by half the growth.
                if (node.Parent != null || node.Index != 0)
                {
                    rect.Y -= dh / 2;
                }
            }
            // Width is the measured text plus one border on each side, then trimmed so the box
            // ends at the client area's right edge.
            rect.Width = (int)textSize.Width +
                SystemInformation.BorderSize.Width * 2;
            if (rect.Right > ClientRectangle.Right)
            {
                rect.Width -= rect.Right - ClientRectangle.Right;
            }
            return rect;
        }

        /// <summary>
        /// Запуск редактирования метки узла
        /// </summary>
        /// <param name="e">Узел, метку которого необходимо редактировать
        /// </param>
        private void StartNodeLabelEditing(NodeLabelEditEventArgs e)
        {
            editedNode = e.Node;
            // An empty or missing label falls back to the node's current text.
            if (e.Label == null || e.Label == "")
            {
                e.Label = editedNode.Text;
            }
            edText.Text = e.Label;
            edText.Bounds = GetNewNodeBounds(editedNode);
            edText.Visible = true;
            edText.Focus();
        }


        /// <summary>
        /// Окончание редактирования метки узла
        /// </summary>
        private void StopNodeEditing()
        {
            edText.Visible = false;
        }


        /// <summary>
        /// Завершение редактирования метки узла
        /// </summary>
        /// <param name="cancel">Отменить изменение метки</param>
        private void OnScroll(bool cancel)
        {
            // When no edit is active this does nothing, so a LostFocus that follows hiding the box
            // after Enter has no further effect.
            if (edText.Visible)
            {
                if (AfterNodeLabelEdit != null)
                {
                    // Only a commit raises AfterNodeLabelEdit, and only when it has a subscriber;
                    // a cancel just hides the box.
                    if (!cancel)
                    {
                        NodeLabelEditEventArgs e = new NodeLabelEditEventArgs(editedNode, edText.Text);
                        AfterNodeLabelEdit(this, e);
                    }
                }
                StopNodeEditing();
            }
        }


        /// <summary>
        /// Обработка событий обертки над 'NodeLabelEditEventHandler'
        /// </summary>
        /// <param name="e">Агрументы события</param>
        private void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            // With no BeforeNodeLabelEdit subscriber, editing never starts, because the native
            // edit was already cancelled.
            if (BeforeNodeLabelEdit != null)
            {
                BeforeNodeLabelEdit(this, e);
                if (!e.CancelEdit)
                {
                    StartNodeLabelEditing(e);
                }
            }
        }

        #endregion

        private void InitializeComponent()
        {
            this.edText = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // edText
            // 
            this.edText.AutoSize = false;
            this.edText.BorderStyle = BorderStyle.FixedSingle;
            this.edText.Location = new System.Drawing.Point(13, 17);
            this.edText.Name = "edTextLabel";
            this.edText.TabIndex = 0;
            this.edText.Text = "";
            this.edText.Visible = false;
            this.edText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.edText_KeyDown);
            this.edText.LostFocus += new EventHandler(edText_LostFocus);
            this.Controls.AddRange(new Control[] { this.edText });
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TreeView_KeyDown);

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Any key press on the tree itself discards an active edit.
        /// </summary>
        private void TreeView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            this.OnScroll(true);
        }

        private void edText_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Enter commits the typed text and Escape discards it; other keys are left to the text
            // box.
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape)
            { 
                this.OnScroll(e.KeyCode == Keys.Escape);
            }
        }

        private void edText_LostFocus(object sender, EventArgs e)
        {
            OnScroll(true);
        }

        /// <summary>
        /// Unlike scroll messages, a wheel turn commits the typed text.
        /// </summary>
        private void OnMouseWheel(object sender, MouseEventArgs e)
        {
            OnScroll(false);
        }
    }
}
