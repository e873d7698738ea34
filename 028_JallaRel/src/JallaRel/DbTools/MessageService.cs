/*
 * Shows the application's message boxes. The public methods format the text, pick buttons and an
 * icon, and pass through ShowMessageBox or ShowCustomMessage into ShowCustomMessageBox. Text is
 * first measured with a Tahoma control, and a message wider than 80% of the primary screen is
 * rewrapped at spaces. A rewrapped or oversized message gets a hand-built MessageBoxForm with
 * captions from GlossaryRes; other messages get the standard MessageBox. The form lays out an icon
 * strip, a scrollable text panel and a row of buttons, and returns the pressed button's index,
 * which ShowMessageBox maps back to a DialogResult. ShowCustomMessageBox brackets each dialog it
 * shows with modal mode and restores the earlier focus afterwards.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Specialized;
using System.Collections;
using System.Text;
using System.ComponentModel;
using JallaRel.Common;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
    /// <summary>
    /// Implements the <see cref="IMessageService"/> interface. 
    /// </summary>
    public class MessageService : IMessageService
    {
        // Converts the given icon from {@link MessageBoxIcon} to resource ID that corresponds to the 
        // given icon kind.
        private static int ConvertIcon(MessageBoxIcon icon)
        {
            // Values outside MessageBoxIcon throw InvalidEnumArgumentException. Defined values not
            // listed below, such as None, reach default and return 0, which GetIcon treats as no
            // icon. Warning, Error, Stop and Asterisk share their values with Exclamation, Hand,
            // Hand and Information, so they land in the same cases.
            if (!Enum.IsDefined(typeof(MessageBoxIcon), icon))
            {
                throw new InvalidEnumArgumentException("Icons", (int)icon, typeof(MessageBoxIcon));
            }
            switch (icon)
            {
                case MessageBoxIcon.Exclamation:
                    return 101;
                case MessageBoxIcon.Question:
                    return 102;
                case MessageBoxIcon.Hand:
                    return 103;
                case MessageBoxIcon.Information:
                    return 104;
                default:
                    return 0;
            }
        }


        // Returns the icon that matches the given value of {@link System.Windows.Forms.MessageBoxIcon}.
        private static Icon GetIcon(MessageBoxIcon icon)
        {
            int iconId = ConvertIcon(icon);
            // An id of 0 skips the native load and returns null; SetIcon then zeroes the icon
            // margins so no space is reserved for a picture.
            if (iconId == 0)
            {
                return null;
            }

            IntPtr hIcon = UnsafeNativeMethods.LoadImage(
                IntPtr.Zero,
                (IntPtr)iconId,
                1, // IMAGE_ICON
                0,
                0,
                0x8000 | 0x2000); // LR_SHARED | LR_CREATEDIBSECTION

            // A zero handle means LoadImage found nothing, which is treated the same as having no
            // icon.
            if (hIcon != IntPtr.Zero)
            {
                return Icon.FromHandle(hIcon);
            }
            else
            {
                return null;
            }
        }

        // Button Captions
        private static string[] abortRetryIgnoreButtons = new string[]  
            {
                GlossaryRes.AbortButton, 
                GlossaryRes.RetryButton, 
                GlossaryRes.IgnoreButton};
        /// <summary>
        /// The order inside each caption array is the index order the custom dialog returns.
        /// ShowMessageBox turns 0, 1 and 2 back into DialogResult values in this same order and
        /// sets its cancel indices against it. These statics are filled from GlossaryRes when the
        /// class is first used.
        /// </summary>
        private static string[] okButtons = new string[] {GlossaryRes.OkButton};
        private static string[] okCancelButtons = new string[] {GlossaryRes.OkButton, GlossaryRes.CancelButton};
        private static string[] retryCancelButtons = new string[] {GlossaryRes.RetryButton, GlossaryRes.CancelButton};
        private static string[] yesNoButtons = new string[] {GlossaryRes.YesButton, GlossaryRes.NoButton};
        private static string[] yesNoCancelButtons = new string[] {GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.CancelButton};

        /// <summary>
        /// Inner class encapsulating all the logic to display custom message box.
        /// </summary>
        private class MessageBoxForm
        {			
            /// <summary>
            /// These are pixel constants for the layout: ButtonWidth is the smallest button width,
            /// ButtonAreaMargin is reserved on each side of the button row, and MinFormWidth is the
            /// floor for the client width.
            /// </summary>
            private const int ButtonWidth = 75;
            private const int ButtonHeight = 23;
            private const int MinFormWidth = 200;
            private const int ButtonMargin = 10;
            private const int MessageLabelMargin = 5;
            private const int ButtonAreaMargin = 64;
            /// <summary>
            /// Instance margins start at ButtonMargin. SetIcon sets iconMargin and topMargin to 0
            /// when no icon is loaded, which collapses the icon strip to zero width.
            /// </summary>
            private int topMargin = ButtonMargin;
            private int bottomMargin = ButtonMargin;
            private int iconMargin = ButtonMargin;
            private int buttonMargin = ButtonMargin;
            private int rightMargin = ButtonMargin;
            private int leftMargin = ButtonMargin;

            private Form form = new Form();
            /// <summary>
            /// Holds the buttons created by Prepare; entries beyond the current caption count are
            /// hidden instead of removed.
            /// </summary>
            private ArrayList buttons = new ArrayList(4);
            private Panel panel;
            private Label label;
            private string helpKeyword = String.Empty;
            private Button helpButton;
            private Icon icon;
            /// <summary>
            /// Index of the chosen button, which ShowDialogWithButtons returns. It is preset before
            /// the dialog opens and is overwritten by OnButtonClick with the clicked button's Tag.
            /// </summary>
            private int answer = -1;
            private Point pictureLocation = Point.Empty;
            private Size labelSize = Size.Empty;
            /// <summary>
            /// Shared control whose handle gives a Graphics for MeasureText, so text can be
            /// measured before any form exists. Its font is the same Tahoma font the form uses, so
            /// measured and drawn sizes agree.
            /// </summary>
            public static Control measureControl;

            static MessageBoxForm()
            {
                measureControl = new Control();
                measureControl.Font = WinUtils.FontTahoma;
            }

            /// <summary>
            /// Only ShowDialogWithButtons creates instances. The ClientSize set here is a
            /// placeholder that Prepare replaces, and HelpRequested is hooked so F1 can open the
            /// help keyword.
            /// </summary>
            private MessageBoxForm()
            {
                form.AutoScaleMode = AutoScaleMode.Font; 
                form.AutoScaleBaseSize = new Size(5, 14);
                form.ClientSize = new Size(392, 93);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = false;
                form.MinimizeBox = false;
                form.Name = "CustomMessageForm";
                form.StartPosition = FormStartPosition.CenterScreen;
                form.Text = "";
                form.ShowInTaskbar = false;
                form.HelpRequested += new HelpEventHandler(OnHelpRequested);

                label = new Label();
                panel = new Panel();

                form.Font = WinUtils.FontTahoma;
            }

            // The size of the label.
            internal Size GetTextSize()
            {
                return labelSize;
            }

            internal void SetTextSize(Size value)
            {
                labelSize = value;
            }

            internal static int MaxDialogWidth
            {
                // This is 80% of the primary monitor width, truncated; for example, 1920 gives
                // 1536. Wider text is rewrapped and, if it is still too wide, scrolls.
                get { return (int)(SystemInformation.PrimaryMonitorSize.Width * 0.8f); }
            }

            internal static int MaxDialogHeight
            {
                // This is 20% of the primary monitor height; for example, 1080 gives 216. Taller
                // text scrolls inside the panel instead of growing the dialog.
                get { return (int)(SystemInformation.PrimaryMonitorSize.Height * 0.2f); }
            }

            /// <summary>
            /// Creates a new form for each call, appends Help when a keyword is given, and lays
            /// everything out in Prepare. It then shows the dialog modally and returns the chosen
            /// index, or the preset value if the dialog closed without a button click.
            /// </summary>
            internal static int ShowDialogWithButtons(IWin32Window owner, string message,
                                            string caption, string helpKeyword, string[] buttonTexts,
                                            int defaultButton, int cancelButton,
                                            MessageBoxIcon icon, Size labelSize)
            {
                // Prepare a form
                MessageBoxForm messageBox = new MessageBoxForm();
                // labelSize must be the measured size of the message as passed in, because
                // GetMessageTextPanel sizes both the label and its panel from it.
                messageBox.SetTextSize(labelSize);

                messageBox.form.Text = caption;

                messageBox.helpKeyword = helpKeyword;
                // A non-empty keyword adds Help as the last button, so its index equals the
                // original caption count. For example, Yes/No becomes Yes/No/Help with Help at
                // index 2.
                if (!helpKeyword.Equals(String.Empty))
                {
                    string[] sa = new string[buttonTexts.Length + 1];
                    Array.Copy(buttonTexts, sa, buttonTexts.Length);
                    sa[sa.Length - 1] = GlossaryRes.HelpButton;
                    buttonTexts = sa;
                }

                // Prepare the form
                messageBox.Prepare(owner, message, buttonTexts, defaultButton, cancelButton, icon);

                // With several buttons and no cancel index inside the caption array (-1 or too
                // large), the title-bar close command is disabled, so the user must press a
                // button. A single-button dialog keeps its close box.
                if (buttonTexts.Length > 1)
                {
                    if (cancelButton == -1 || cancelButton > buttonTexts.Length - 1)
                    {
                        // Disable close button
                        WinUtils.EnableMenuItem(messageBox.form.Handle, UnsafeNativeMethods.SC_CLOSE, false);
                    }
                }

                // Run the form
                if (buttonTexts.Length == 1)
                    messageBox.answer = 0;
                else
                    messageBox.answer = cancelButton;
                // The preset answer is returned if the dialog closes without a click: 0 for a
                // single button, otherwise cancelButton, which may be -1. ShowDialog blocks until
                // the form closes.
                messageBox.Show(owner);

                // Return result.
                return messageBox.answer;
            }

            // Measure the size in PIXELS of the given string only (not count of characters).
            internal static Size MeasureText(string text)
            {
                // MeasureString gives a floating-point size, and ToSize truncates each dimension
                // to whole pixels. The Graphics is disposed by using after each call.
                Size size;
                using (Graphics g = Graphics.FromHwnd(measureControl.Handle))
                {
                    size = g.MeasureString(text, measureControl.Font).ToSize();
                }
                return size;
            }

            private DialogResult Show()
            {
                // Uses the application's dialog owner; ShowDialogWithButtons calls the owner
                // overload instead.
                return form.ShowDialog(ServiceManager.Windows.DialogOwner);
            }

            private DialogResult Show(IWin32Window owner)
            {
                return form.ShowDialog(owner);
            }

            // Calculates best width of message box buttons.
            private int GetOptimalButtonWidth(string[] buttonTexts)
            {
                // Takes the widest measured caption plus ButtonMargin and raises it to at least
                // ButtonWidth. For example, captions 40 and 62 pixels wide give 72, which becomes
                // 75.
                int width = 0;
                int n = buttonTexts.Length;
                using (Graphics g = Graphics.FromHwnd(form.Handle))
                {
                    for (int i = 0; i < n; i++)
                    {
                        int newWidth = (int)g.MeasureString(buttonTexts[i], form.Font).Width;
                        if (newWidth > width)
                        {
                            width = newWidth;
                        }
                    }
                }
                width += ButtonMargin;

                if (width < ButtonWidth)
                    width = ButtonWidth;

                return width;
            }

            private int[] GetPreferedButtonWidths(string[] buttonTexts)
            {
                // Returns raw text widths, one per caption, truncated to int;
                // NormalizeButtonsWidth turns them into the final button widths.
                int[] widths = new Int32[buttonTexts.Length];
                using (Graphics g = Graphics.FromHwnd(form.Handle))
                {
                    for (int i = 0; i < buttonTexts.Length; i++)
                    {
                        widths[i] = (int)g.MeasureString(buttonTexts[i], form.Font).Width;
                    }
                }
                return widths;
            }

            private void SetIcon(MessageBoxIcon icon)
            {
                // Paint and Disposed are hooked only when an icon loaded, so OnPaint can rely on
                // icon being non-null. Without an icon, the top and icon margins drop to 0.
                this.icon = MessageService.GetIcon(icon);

                if (this.icon != null)
                {
                    form.Paint += new PaintEventHandler(OnPaint);
                    form.Disposed += new EventHandler(OnDisposed);
                }
                else
                {
                    iconMargin = topMargin = 0;
                }
            }

            // Initializes the panel with control texts.
            private void GetMessageTextPanel(string message)
            {
                panel.AutoScroll = true;
                panel.BorderStyle = BorderStyle.None;

                // The label keeps the measured size instead of sizing itself, and the panel around
                // it scrolls when the label is larger than the panel.
                label.AutoSize = false;
                label.Location = Point.Empty;
                // One pixel is added to the measured width before it sizes the label. The widened
                // value also feeds the panel width and the scrollbar checks below.
                labelSize.Width++;
                label.Size = labelSize;
                label.Text = message;

                // Compute panel's size.
                panel.Width = Math.Min(MaxDialogWidth, labelSize.Width);
                // If the label is too wide or too tall, room for a vertical scrollbar is added.
                // With limits of 1536x216, a 2000x100 label gives a panel 1536 plus scrollbar
                // width wide and 100 high. Because its height was not clipped while its width was,
                // the next step also adds horizontal scrollbar height. A 600x300 label gives a
                // panel 600 plus scrollbar width wide and 216 high.
                if (labelSize.Width > MaxDialogWidth || labelSize.Height > MaxDialogHeight)
                {
                    panel.Width += SystemInformation.VerticalScrollBarWidth;
                }
                panel.Height = Math.Min(labelSize.Height, MaxDialogHeight);

                if ((panel.Height == labelSize.Height) && (labelSize.Width > panel.Width))
                {
                    panel.Height += SystemInformation.HorizontalScrollBarHeight;
                }

                if (WinUtils.SystemHasLargeFonts)
                {
                    panel.Bounds = Rectangle.Inflate(panel.Bounds, 1, 1);
                }

                form.Controls.Add(panel);
                panel.Controls.Add(label);
            }

            // Adjusts button with that they have some "standard" sizes (the first two are identical, the
            // others must be close to identical).
            private void NormalizeButtonsWidth(int[] widths)
            {
                // Rounds each width up to a multiple of ButtonMargin, raises it to at least
                // ButtonWidth and adds MessageLabelMargin. It then groups widths that lie within
                // 45 pixels of one another and gives each group its largest width. For example,
                // 33, 48 and 200 become 40, 50, 200, then 75, 75, 200, then 80, 80, 205. The two
                // 80s form one group and 205 forms its own, so the result is 80, 80, 205.
                ArrayList indices = new ArrayList();
                ArrayList group = new ArrayList();

                for (int i = 0; i < widths.Length; i++)
                {
                    indices.Add(i);
                    widths[i] = (widths[i] + ButtonMargin - 1) / ButtonMargin * ButtonMargin;
                    if (widths[i] < ButtonWidth)
                        widths[i] = ButtonWidth;
                    widths[i] += MessageLabelMargin;
                }

                while (indices.Count != 0)
                {
                    // bg is the greatest spread allowed within a group. A width joins only if it
                    // is within bg of both the current min and max, so max minus min never exceeds
                    // 45.
                    int bg = 45;
                    group.Add(indices[0]);
                    indices.RemoveAt(0);
                    int max, min, m;
                    max = min = widths[(int)group[0]];

                    // Scanning from the end lets RemoveAt drop an index without shifting the
                    // entries still to be visited.
                    for (int j = indices.Count - 1; j >= 0; j--)
                    {
                        m = widths[(int)indices[j]];
                        if (Math.Abs(m - min) <= bg && Math.Abs(m - max) <= bg)
                        {
                            group.Add(indices[j]);
                            indices.RemoveAt(j);
                            if (m > max)
                                max = m;
                            else if (m < min)
                                min = m;
                        }
                    }

                    for (int j = 0; j < group.Count; j++)
                    {
                        widths[(int)group[j]] = max;
                    }

                    group.Clear();
                }
            }

            /// <summary>
            /// The order matters: the text panel's size comes from labelSize, SetIcon decides the
            /// margins that the later formulas use, and button widths are normalized before they
            /// are summed.
            /// </summary>
            private void Prepare(IWin32Window owner, string message, string[] buttonTexts, 
                                 int defaultButton, int cancelButton, MessageBoxIcon icon)
            {
                // Calculate widths
                int[] prefButtonWidths = GetPreferedButtonWidths(buttonTexts);

                GetMessageTextPanel(message);

                SetIcon(icon);

                NormalizeButtonsWidth(prefButtonWidths);

                Size pictureSize = this.icon == null ? Size.Empty  : this.icon.Size;
                
                // To start with, compute the full width of all buttons.
                Size panelSize = panel.Size;
                // This is the total width of the button row: all button widths plus one
                // buttonMargin between each neighbouring pair. For example, two 80-pixel buttons
                // give 80 + 80 + 10 = 170.
                int btnsWidth = buttonMargin * (prefButtonWidths.Length - 1);
                for (int i = 0; i < prefButtonWidths.Length ; i++)
                {
                    btnsWidth += prefButtonWidths[i];
                }

                Size buttonPanelSize = new Size(btnsWidth, ButtonHeight);

                // Size of the stripe containing icon and label.
                int textPanelHeight = Math.Max(pictureSize.Height + topMargin * 2, panelSize.Height + bottomMargin * 2);

                // Worked example with a 32x32 icon, margins of 10, a 300x40 panel and the
                // 170-pixel row: textPanelHeight is max(32+20, 40+20) = 60 and the icon strip is
                // 52x60. The text area is max(320, max(200, 170+128-52)) = 320 wide. The client
                // area is max(200, max(298, 52+320)) = 372 wide and 23+20 = 43 high, so the form
                // is 372x103.
                Size textStripSize = new Size(
                    pictureSize.Width + this.iconMargin * 2,
                    textPanelHeight);

                // Size of the panel with label.
                Size textPanelSize = new Size(
                    Math.Max(panelSize.Width + this.leftMargin * 2, Math.Max(MinFormWidth, buttonPanelSize.Width + ButtonAreaMargin * 2 - (pictureSize.Width + this.iconMargin * 2))),
                    textPanelHeight);

                // The size of the bottom panel with buttons.
                Size clientPanelSize = new Size(
                    Math.Max(MinFormWidth, Math.Max(buttonPanelSize.Width + ButtonAreaMargin * 2, textStripSize.Width + textPanelSize.Width)),		
                    buttonPanelSize.Height + rightMargin * 2);
                form.ClientSize = new Size(Math.Max(clientPanelSize.Width, MinFormWidth), textStripSize.Height + clientPanelSize.Height);

                // Locate icon picture.
                if (this.icon != null)
                {
                    // The icon is centred in its strip; in the example it sits at (10, 14) and the
                    // panel starts at 52 + 10 = 62.
                    this.pictureLocation.X = (textStripSize.Width - pictureSize.Width) / 2;
                    this.pictureLocation.Y = (textPanelHeight - pictureSize.Height) / 2;

                    // Locate Panel
                    this.panel.Left = textStripSize.Width + this.leftMargin;
                }
                else
                {
                    this.panel.Left = this.leftMargin;
                }

                // The panel is centred vertically in the text stripe; in the example, (60 - 40) /
                // 2 = 10.
                panel.Top = (textPanelHeight - panelSize.Height) / 2;

                // Locate Buttons
                int left = (form.ClientSize.Width - btnsWidth) / 2;

                // Buttons left over from a longer caption list are hidden, and existing buttons
                // are reused before new ones are created.
                for (int i = buttonTexts.Length; i < buttons.Count; i++) // hide excessive buttons
                {
                    ((Control)buttons[i]).Visible = false;
                }

                Button button = null;
                for (int i = 0; i < buttonTexts.Length; i++)
                {
                    if (i < this.buttons.Count)
                    {
                        button = (Button)buttons[i];
                        button.Visible = true;
                    }
                    else
                    {
                        button = new Button();
                        buttons.Add(button);
                    }
                    button.FlatStyle = FlatStyle.System;
                    button.Width = prefButtonWidths[i];
                    button.Height = ButtonHeight;
                    button.Left = left;
                    // Buttons sit below the text stripe, centred in the bottom area. In the
                    // example the row starts at x = (372 - 170) / 2 = 101 and y = 60 + (43 - 23) /
                    // 2 = 70.
                    button.Top = textPanelHeight + (clientPanelSize.Height - buttonPanelSize.Height) / 2;
                    button.Text = buttonTexts[i];
                    // Tag carries the button's index, which OnButtonClick copies into answer.
                    button.Tag = i;
                    button.Click += new EventHandler(OnButtonClick);
                    form.Controls.Add(button);
                    // defaultButton receives focus, so Enter activates it; -1 selects none. The
                    // button at the cancel index becomes the form's CancelButton, so Escape clicks
                    // it.
                    if (defaultButton == i)
                        button.Select();
                    if (cancelButton == i)
                        form.CancelButton = button;

                    left += prefButtonWidths[i] + buttonMargin;
                }
                // After the loop, button is the last one placed, which is the appended Help button
                // whenever a keyword was given.
                this.helpButton = helpKeyword.Equals(String.Empty) ? null : button;
            }			

            /// <summary>
            /// The help button stores its index in answer, opens help and leaves the dialog open.
            /// Any other button closes the form, which ends ShowDialog.
            /// </summary>
            private void OnButtonClick(object sender, EventArgs e)
            {
                Button button = sender as Button;
                if (button == null)
                    return;

                answer = (int)button.Tag;

                if (button == this.helpButton)
                {
                    ServiceManager.Help.ShowHelpFromF1Keyword(this.helpKeyword);
                    return;
                }

                this.form.Close();
            }

            private void OnHelpRequested(object sender, HelpEventArgs e)
            {
                // F1 opens help only when a keyword was supplied; otherwise the event is left
                // unhandled.
                if (!this.helpKeyword.Equals(String.Empty))
                {
                    ServiceManager.Help.ShowHelpFromF1Keyword(this.helpKeyword);
                    e.Handled = true;
                }
            }

            private void OnPaint(object sender, PaintEventArgs e)
            {
                // Fills the icon area with the form's back colour, then draws the icon at the
                // pictureLocation computed in Prepare.
                Graphics g = Graphics.FromHwnd(form.Handle);

                Brush backgroundBrush = new SolidBrush(this.form.BackColor);
                g.FillRectangle(backgroundBrush, this.pictureLocation.X, this.pictureLocation.Y, this.icon.Width, this.icon.Height);
                g.DrawIcon(this.icon, this.pictureLocation.X, this.pictureLocation.Y);

                backgroundBrush.Dispose();
            }

            private void OnDisposed(object sender, EventArgs e)
            {
                // Releases the icon when the form is disposed and clears the field.
                if (this.icon != null)
                {
                    this.icon.Dispose();
                    this.icon = null;
                }
            }
        }
            
        private string defaultCaption;

        /// <summary>
        /// The constructor.
        /// </summary>
        public MessageService()
        {
            // DefaultCaption can replace this value, and a null or empty caption passed later
            // falls back to it.
            this.defaultCaption = Application.SafeTopLevelCaptionFormat;
        }
        
        /// <summary>
        /// Gets or sets the default caption to be used for message boxes.
        /// </summary>
        public string DefaultCaption
        {
            get { return this.defaultCaption; }
            set { this.defaultCaption = value; }
        }

        /// <summary>
        /// Asks a question using the default caption and returns true/false.
        /// </summary>
        public bool AskQuestion(IWin32Window owner, string question)
        {
            return AskQuestion(owner, question, this.defaultCaption);
        }
		
        /// <summary>
        /// Asks a question using the default caption and returns true/false.
        /// </summary>
        public bool AskQuestion(IWin32Window owner , string question, string caption)
        {
            // Returns true only for Yes. In the custom layout the Yes/No dialog has no cancel
            // index, so its close box is disabled.
            return ShowMessageBox(owner, question, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes ? true : false;
        }

        /// <summary>
        /// Asks a question using the specified caption and format string and returns
        /// true/false.
        /// </summary>
        public bool AskQuestion(IWin32Window owner , string caption, string format, params object[] args)
        {
            // String.Format runs before the dialog, so an invalid format throws FormatException
            // here.
            return AskQuestion(owner, String.Format(format, args), caption);
        }

        /// <summary>
        /// Asks a question using the default caption and format string and returns
        /// <c>true</c> or <c>false</c>.
        /// </summary>
        public bool AskQuestionFormatted(IWin32Window owner, string format, params object[] args)
        {
            // The three-parameter overload takes the caption before the format.
            return AskQuestion(owner, this.defaultCaption, format, args);
        }
        
        /// <summary>
        /// Shows customized message box with the specified texts.
        /// </summary>
        public int ShowCustomMessage(IWin32Window owner , 
                                     string message, 
                                     string caption, 
                                     string[] buttonTexts,
                                     int defaultButton,
                                     int cancelButton,
                                     MessageBoxIcon icon)
        {
            // An empty help keyword means no Help button is added.
            return ShowCustomMessage(owner, message, caption, String.Empty, buttonTexts, 
                                     defaultButton, cancelButton, icon);
        }

        /// <summary>
        /// Shows customized message box with the specified texts.
        /// </summary>
        public int ShowCustomMessage(IWin32Window owner, 
                                     string message, 
                                     string caption, 
                                     string helpKeyword,
                                     string[] buttonTexts,
                                     int defaultButton,
                                     int cancelButton,
                                     MessageBoxIcon icon)
        {
            Size labelSize;
            // Wraps long text and measures it. Unlike ShowMessageBox, this path uses the custom
            // dialog whatever the size.
            AdjustMessageLabelWidth(ref message, out labelSize);

            return this.ShowCustomMessageBox(owner, message, caption, defaultButton, cancelButton, icon, buttonTexts, helpKeyword, labelSize);
        }

        /// <summary>
        /// Shows a message box displaying the specified exception's message.
        /// </summary>
        public void ShowError(IWin32Window owner, Exception ex)
        {
            // OperationAbortedException is ignored, so an aborted operation shows no box.
            if (ex is OperationAbortedException)
            {
                return;
            }
            ShowError(owner, ex.Message);
        }


        /// <summary>
        /// Shows a message box displaying the specified error message.
        /// </summary>
        public void ShowError(IWin32Window owner , string message)
        {
            ShowMessageBox(owner, message, this.defaultCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Shows an error message box with the specified format argument and calls ToString
        /// on it to get the error message.
		/// </summary>
        public void ShowError(IWin32Window owner , string format, params object[] args)
        {
            ShowError(owner, String.Format(format, args));
        }

        /// <summary>
        /// Shows a message box displaying the specified message;
        /// </summary>
        public void ShowMessage(IWin32Window owner , string message)
        {
            ShowMessage(owner, message, this.defaultCaption);
        }

        /// <summary>
        /// Shows a message box with the specified text and caption.
        /// </summary>
        public void ShowMessage(IWin32Window owner , string message, string caption)
        {
            ShowMessageBox(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Shows a message box with the specified caption and format argument 
        /// for the message content.
        /// </summary>
        public void ShowMessage(IWin32Window owner , string caption, string format, params object[] args)
        {
            ShowMessage(owner, String.Format(format, args), caption);
        }
        /// <summary>
        /// Shows a message box with the specified format argument as the message.
        /// </summary>
        public void ShowMessageFormatted(IWin32Window owner, string format, params object[] args)
        {
            ShowMessage(owner, this.defaultCaption, format, args);
        }

        /// <summary>
        /// Show a warning message box with the specified message.
        /// </summary>
        public void ShowWarning(IWin32Window owner , string message)
        {
            ShowMessageBox(owner, message, this.defaultCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Shows a warning message box with the specified format argument and calls ToString
        /// on it to get the error message.
		/// </summary>
        public void ShowWarning(IWin32Window owner , string format, params object[] args)
        {
            ShowWarning(owner, String.Format(format, args));
        }

        /// <summary>
        /// Added standard MessageBox dialog.
        /// </summary>
        private DialogResult ShowMessageBox(IWin32Window owner, string message, string caption, 
                                     MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Size labelSize;
            // rearange is true when the text was wider than MaxDialogWidth and got line breaks. In
            // that case, or when the measured size exceeds either limit, the custom dialog is
            // used; otherwise the standard MessageBox is shown.
            bool rearange = this.AdjustMessageLabelWidth(ref message, out labelSize);

            // Check if the message fits the standard message box
            if (!rearange && labelSize.Width <= MessageBoxForm.MaxDialogWidth && 
                 labelSize.Height <= MessageBoxForm.MaxDialogHeight)
            {
                // With buttonTexts null, the MessageBoxButtons value travels in the defaultButton
                // slot, and ShowCustomMessageBox casts it back for MessageBox.Show. The
                // DialogResult comes back as an int.
                return (DialogResult)ShowCustomMessageBox(
                    owner, 
                    message, 
                    caption, 
                    (int)buttons, 
                    -1,  
                    icon, 
                    null,
                    String.Empty,
                    Size.Empty);
            }
            else
            {
                // We need to customize the messagebox.
                string[] buttonTexts = okButtons;
                // cancelButton is the index used by Escape and by the preset answer.
                // AbortRetryIgnore and YesNo keep -1, which disables their close box.
                int cancelButton = -1;
                switch (buttons)
                {
                    case MessageBoxButtons.AbortRetryIgnore:
                        buttonTexts = abortRetryIgnoreButtons;
                        break;
                    case MessageBoxButtons.OK:
                        buttonTexts = okButtons;
                        cancelButton = 0;
                        break;
                    case MessageBoxButtons.OKCancel:
                        buttonTexts = okCancelButtons;
                        cancelButton = 1;
                        break;
                    case MessageBoxButtons.RetryCancel:
                        buttonTexts = retryCancelButtons;
                        cancelButton = 1;
                        break;
                    case MessageBoxButtons.YesNo:
                        buttonTexts = yesNoButtons;
                        break;
                    case MessageBoxButtons.YesNoCancel:
                        buttonTexts = yesNoCancelButtons;
                        cancelButton = 2;
                        break;
                    default:
                        // Any other MessageBoxButtons value throws NotSupportedException before a
                        // dialog opens.
                        throw new NotSupportedException(buttons.ToString());
                }
                int result = this.ShowCustomMessageBox(
                    owner,
                    message,
                    caption,
                    -1,
                    cancelButton,
                    icon,
                    buttonTexts,
                    String.Empty,
                    labelSize);
                // Maps the returned index back to a DialogResult in the order of the caption
                // arrays.
                switch (buttons)
                {
                    case MessageBoxButtons.AbortRetryIgnore:
                        if (result == 0)
                            return DialogResult.Abort;
                        else if (result == 1)
                            return DialogResult.Retry;
                        else if (result == 2)
                            return DialogResult.Ignore;
                        break;
                    case MessageBoxButtons.OK:
                        if (result == 0)
                            return DialogResult.OK;
                        break;
                    case MessageBoxButtons.OKCancel:
                        if (result == 0)
                            return DialogResult.OK;
                        else if (result == 1)
                            return DialogResult.Cancel;
                        break;
                    case MessageBoxButtons.RetryCancel:
                        if (result == 0)
                            return DialogResult.Retry;
                        else if (result == 1)
                            return DialogResult.Cancel;
                        break;
                    case MessageBoxButtons.YesNo:
                        if (result == 0)
                            return DialogResult.Yes;
                        else if (result == 1)
                            return DialogResult.No;
                        break;
                    case MessageBoxButtons.YesNoCancel:
                        if (result == 0)
                            return DialogResult.Yes;
                        else if (result == 1)
                            return DialogResult.No;
                        else if (result == 2)
                            return DialogResult.Cancel;
                        break;
                }
                // An index that matches no case, such as -1, ends up as OK.
                return DialogResult.OK;
            }
        }

        private int ShowCustomMessageBox(IWin32Window owner, string message, string caption, 
            int defaultButton, int cancelButton, MessageBoxIcon icon, string[] buttonTexts, string helpKeyword, Size labelSize)
        {
            // A null owner, or one without a window handle, is replaced by the application's
            // dialog owner.
            if (owner == null || owner.Handle == IntPtr.Zero)
            {
                owner = ServiceManager.Windows.DialogOwner;
            }

            // Save the focused control.
            IntPtr focus = UnsafeNativeMethods.GetFocus();
            // If nothing has focus, the owner's window is refocused afterwards.
            if (focus == IntPtr.Zero)
            {
                focus = owner.Handle;
            }

            // EnterModalMode and LeaveModalMode are paired through finally, so modal mode ends and
            // focus is restored even when showing the box throws.
            ServiceManager.Windows.EnterModalMode(IntPtr.Zero);
            try
            {
                if (caption == null || caption == String.Empty)
                    caption = this.defaultCaption;

                int retVal;
                // A null buttonTexts selects the standard MessageBox; otherwise the custom form is
                // built with those captions.
                if (buttonTexts == null)
                {
                    retVal = (int)System.Windows.Forms.MessageBox.Show(owner, message, caption, (MessageBoxButtons)defaultButton, icon);
                }
                else
                {
                    retVal = MessageBoxForm.ShowDialogWithButtons(
                        owner , 
                        message, 
                        caption, 
                        helpKeyword, 
                        buttonTexts, 
                        defaultButton, 
                        cancelButton, 
                        icon, 
                        labelSize);
                }
                return retVal;
            }
            finally
            {
                ServiceManager.Windows.LeaveModalMode();

                UnsafeNativeMethods.SetFocus(focus);
            }
        }

        /// <summary>
        /// Measures the text; when it is wider than MaxDialogWidth, inserts line breaks, measures
        /// again and returns true. The rewrapped text replaces the caller's string through ref.
        /// </summary>
        private bool AdjustMessageLabelWidth(ref string textStr, out Size labelSize)
        {
            int fullWidth = MessageBoxForm.MaxDialogWidth;
            labelSize = MessageBoxForm.MeasureText(textStr);
            if (labelSize.Width > fullWidth) // Check if message fits on screen.
            {
                // Derives characters per line from an average glyph width, using integer division:
                // for example, 1536 / (40 / 5) = 192.
                int tmpNCH = fullWidth / (MessageBoxForm.MeasureText("ABCDE").Width / 5); // Predict number of characters per one line.
                textStr = AddLineBreaks(textStr, tmpNCH);
                labelSize = MessageBoxForm.MeasureText(textStr);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Splits the text at existing Environment.NewLine breaks, wraps each part longer than nch
        /// at spaces, then joins the parts with Environment.NewLine.
        /// </summary>
        private string AddLineBreaks(string textStr, int nch)
        {
            // Detect lines breaked manually.
            StringCollection lines = new StringCollection();
            int p2p1 = textStr.IndexOf(Environment.NewLine, 0);
            int p2p1p1 = 0;
            string res, res2;
            while (p2p1 != -1)
            {
                res = textStr.Substring(p2p1p1, p2p1 - p2p1p1);
                lines.Add(res);
                p2p1p1 = p2p1 + Environment.NewLine.Length;
                p2p1 = textStr.IndexOf(Environment.NewLine, p2p1p1);
            }

            // The remainder after the last break is kept only if it is non-empty, so a trailing
            // newline is not carried into the result.
            if (textStr.Length - p2p1p1 > 0)
            {
                res2 = textStr.Substring(p2p1p1, textStr.Length - p2p1p1);
                lines.Add(res2);
            }

            // Break too long lines at word borders.
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i];
                if (line.Length > nch)
                {
                    int lastSpace = -1;
                    int previousLineBreak = 0;
                    bool lastChar;
                    // Scans for spaces and for the final character. Once one lies nch or more past
                    // the last break, a newline is inserted at the most recent earlier space, or
                    // at the current position if there is none. With nch 10 and "aaaa bbbb cccc",
                    // the spaces at 4 and 9 are remembered, the last character at 13 triggers the
                    // break, and the newline goes in at 9.
                    for (int j = 0; j < line.Length; j++)
                {
                        lastChar = j == line.Length - 1;
                        if (line[j] == ' ' || lastChar)
                    {
                            if (j >= previousLineBreak + nch)
                        {
                                if (lastSpace == -1)
                                {
                                    lastSpace = j;
                                }
                                line = line.Insert(lastSpace, Environment.NewLine);
                                if (lastChar) break;
                                // Scanning resumes past the inserted newline, and the loop's j++
                                // moves one further. The loop bound reads line.Length anew, so the
                                // longer string is covered.
                                j = lastSpace + 1 + Environment.NewLine.Length;
                                lastSpace = -1;
                                previousLineBreak = j;
                        }
                        else
                        {
                                lastSpace = j;
                            }
                        }
                    }
                    lines[i] = line;
                }
            }

            // Obtain new text with added line breaks.
            StringBuilder result = new StringBuilder(textStr.Length);
            for (int i = 0; i < lines.Count; i++)
            {
                result.Append(lines[i]);
                if (i < lines.Count - 1)
                {
                    result.Append(Environment.NewLine);
                }
            }
            return result.ToString();
        }
    }
}
