/*
 * Provides a lazily created, process-wide repository of 16x16 images whose strips are described in
 * the registry, and a message service that shows localized custom dialogs in place of standard
 * message boxes. GetRepository builds the repository on first use and fills it from registry
 * subkeys under the shell's registry root, skipping any strip whose entry cannot be read or
 * parsed. MessageService turns each MessageBoxButtons choice into an array of localized button
 * labels and measures and wraps the text. It shows the dialog through MessageDialogs while the
 * window manager is in modal mode, and maps the clicked button index back to a DialogResult.
 */
using System;
using System.Drawing;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using ImageRepository = JallaRel.DbTools.Utils.ImageRepository;

/// <summary>
/// Holds the single repository in a static field that nothing here resets, so once creation
/// completes the registry is not read again.
/// </summary>
internal class ImageRepositoryLoader
{
    private static ImageRepository repository = null;

    /// <summary>
    /// Returns the cached repository, creating and loading it on the first call; after a normal
    /// return the result is not null even when the registry holds no image entries, because the
    /// repository is assigned before loading starts.
    /// </summary>
    public static IImageRepository GetRepository()
    {
        if ((repository == null))
        {
            CreateRepository();
        }
        return repository;
    }

    private static void CreateRepository()
    {
        // Assigned before LoadImageStrips runs, because the loader adds strips through this static
        // field.
        repository = new ImageRepository(new Size(16, 16));
        LoadImageStrips();
    }

    private static void LoadImageStrips()
    {
        // Opens the Resources\Images key under the shell's registry root read-only; a missing key
        // or any failure to open it leaves imagesKey null, and the method returns with the
        // repository empty.
        Microsoft.Win32.RegistryKey imagesKey = null;
        try
        {
            imagesKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + @"Resources\Images\", false);
        }
        catch (Exception)
        {
        }
        if ((imagesKey == null))
        {
            return;
        }
        // Each subkey name is a strip id; if listing them fails, stripNames stays null, no strips
        // are added, and the finally block below still closes imagesKey.
        string[] stripNames = null;
        try
        {
            stripNames = imagesKey.GetSubKeyNames();
        }
        catch (Exception)
        {
        }
        try
        {
            if ((stripNames != null))
            {
                foreach (string stripName in stripNames)
                {
                    // Failures are isolated per strip: a subkey that cannot be opened is skipped,
                    // and every later exception for that strip is caught so the remaining strips
                    // still load.
                    Microsoft.Win32.RegistryKey stripKey = null;
                    try
                    {
                        stripKey = imagesKey.OpenSubKey(stripName, false);
                    }
                    catch (Exception)
                    {
                    }
                    if ((stripKey == null))
                    {
                        continue;
                    }
                    try
                    {
                        // The subkey name must parse as a non-negative int, e.g. "3" gives strip 3
                        // while "-1" or "icons" is skipped; the continue passes through the
                        // enclosing finally, so stripKey is closed either way.
                        int stripId = -1;
                        try
                        {
                            stripId = int.Parse(stripName);
                            if ((stripId < 0))
                            {
                                throw new ArgumentException("invalid strip id");
                            }
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        try
                        {
                            // Missing ResourceAssembly or ResourceName values default to empty
                            // strings and a missing TransparentColor defaults to "Fuchsia"; a
                            // colour value that is not a string becomes null through as, Split
                            // then throws, and the strip is skipped.
                            string resourceAssembly = stripKey.GetValue("ResourceAssembly", "") as string;
                            string resourceName = stripKey.GetValue("ResourceName", "") as string;
                            Color transparentColor = Color.Fuchsia;
                            string colorText = stripKey.GetValue("TransparentColor", "Fuchsia") as string;
                            // The colour may be three numbers separated by commas, dots,
                            // semicolons or spaces, tried in that order until a split yields
                            // exactly three parts; for "255;0;255" the comma and dot splits give
                            // one part each and the semicolon split gives three.
                            string[] parts = colorText.Split(new char[] { ',' });
                            if ((parts.Length != 3))
                            {
                                parts = colorText.Split(new char[] { '.' });
                                if ((parts.Length != 3))
                                {
                                    parts = colorText.Split(new char[] { ';' });
                                    if ((parts.Length != 3))
                                    {
                                        parts = colorText.Split(new char[] { ' ' });
                                    }
                                }
                            }
                            // Three parts are trimmed and read as red, green and blue, e.g. "255,
                            // 0, 255" gives Color.FromArgb(255, 0, 255); a non-number or a
                            // component outside 0..255 throws and the strip is skipped.
                            if ((parts.Length == 3))
                            {
                                transparentColor = Color.FromArgb(int.Parse(parts[0].Trim()), int.Parse(parts[1].Trim()), int.Parse(parts[2].Trim()));
                            }
                            else
                            {
                                // Any other text, such as the default "Fuchsia", which no
                                // separator splits, is passed whole to ColorDataConvertor and cast
                                // to Color; a failed conversion or cast throws and skips the
                                // strip.
                                transparentColor = ((Color)(new ColorDataConvertor()).ConvertFrom(colorText));
                            }
                            repository.AddImageStrip(resourceAssembly, resourceName, stripId, transparentColor);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    finally
                    {
                        stripKey.Close();
                    }
                }
            }
        }
        finally
        {
            // Closes the images key whether or not the subkey list could be read.
            imagesKey.Close();
        }
    }
}

namespace Devart.SytaTor
{
    using System;
    using System.Windows.Forms;
    using JallaRel.DbTools.Controls;
    using Devart.SytaTor.Utils;
    using Devart.SytaTor;
    using JallaRel.Common;
    using System.Drawing;

    /// <summary>
    /// Routes every question, message, warning and error through ShowMessageBox or ShowDialog, so
    /// all of them use the same custom dialog, caption fallback and modal handling.
    /// </summary>
    public class MessageService : IMessageService
    {
        /// <summary>
        /// Localized label sets, one for each supported MessageBoxButtons value; the label order is
        /// the index order that ShowMessageBox maps back to a DialogResult, so reordering an array
        /// changes which answer a click returns.
        /// </summary>
        private static string[] abortRetryIgnoreButtons = new string[] {
                GlossaryRes.AbortButton, GlossaryRes.RetryButton, GlossaryRes.IgnoreButton};
        private static string[] okButtons = new string[] {
                GlossaryRes.OkButton};
        private static string[] okCancelButtons = new string[] {
                GlossaryRes.OkButton, GlossaryRes.CancelButton};
        private static string[] retryCancelButtons = new string[] {
                GlossaryRes.RetryButton, GlossaryRes.CancelButton};
        private static string[] yesNoButtons = new string[] {
                GlossaryRes.YesButton, GlossaryRes.NoButton};
        private static string[] yesNoCancelButtons = new string[] {
                GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.CancelButton};

        /// <summary>
        /// Caption used when a caller passes none, or passes null or empty to ShowDialog; it starts
        /// as Application.SafeTopLevelCaptionFormat and can be replaced through DefaultCaption.
        /// </summary>
        private string defaultCaption;

        public MessageService()
        {
            this.defaultCaption = Application.SafeTopLevelCaptionFormat;
        }

        #region IMessageService Members

        public string DefaultCaption
        {
            get
            {
                return this.defaultCaption;
            }
            set
            {
                this.defaultCaption = value;
            }
        }

        public bool AskQuestion(IWin32Window owner, string question)
        {
            return this.AskQuestion(owner, question, this.defaultCaption);
        }

        /// <summary>
        /// Shows question to user about performing operation.
        /// </summary>
        /// <param name="owner">Owner window.</param>
        /// <param name="question">Question to user.</param>
        /// <param name="caption">Message box caption.</param>
        /// <returns><b>true</b> if user answer is YES.<b>false</b> otherwise.</returns>
        public bool AskQuestion(IWin32Window owner, string question, string caption)
        {
            return (this.ShowMessageBox(owner, question, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes);
        }

        /// <summary>
        /// Formats the question with string.Format before asking, with the caption placed before
        /// the format string; a call with exactly three strings binds to the (question, caption)
        /// overload instead, because C# prefers the non-params form, so no formatting happens then.
        /// </summary>
        public bool AskQuestion(IWin32Window owner, string caption, string format, params object[] args)
        {
            return this.AskQuestion(owner, string.Format(format, args), caption);
        }

        public bool AskQuestionFormatted(IWin32Window owner, string format, params object[] args)
        {
            return this.AskQuestion(owner, this.defaultCaption, format, args);
        }

        public int ShowCustomMessage(IWin32Window owner, string message, string caption, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon)
        {
            return this.ShowCustomMessage(owner, message, caption, string.Empty, buttonTexts, defaultButton, cancelButton, icon);
        }

        /// <summary>
        /// Passes caller-chosen labels straight to the dialog and returns the raw int from
        /// ShowDialog, which ShowMessageBox treats as an index into the label array.
        /// </summary>
        public int ShowCustomMessage(IWin32Window owner, string message, string caption, string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon)
        {
            Size size = this.MeasureMessage(message);
            return this.ShowDialog(owner, message, caption, defaultButton, cancelButton, icon, buttonTexts, helpKeyword, size);
        }

        public void ShowError(IWin32Window owner, Exception ex)
        {
            // Exceptions of type OperationAbortedException are not shown at all; any other
            // exception is shown through its Message with the default caption and an error icon.
            if (!(ex is OperationAbortedException))
            {
                this.ShowError(owner, ex.Message);
            }
        }

        public void ShowError(IWin32Window owner, string message)
        {
            this.ShowMessageBox(owner, message, this.defaultCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void ShowError(IWin32Window owner, string format, params object[] args)
        {
            this.ShowError(owner, string.Format(format, args));
        }

        public void ShowMessage(IWin32Window owner, string message)
        {
            this.ShowMessage(owner, message, this.defaultCaption);
        }

        public void ShowMessage(IWin32Window owner, string message, string caption)
        {
            this.ShowMessageBox(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public void ShowMessage(IWin32Window owner, string caption, string format, params object[] args)
        {
            this.ShowMessage(owner, string.Format(format, args), caption);
        }

        public void ShowMessageFormatted(IWin32Window owner, string format, params object[] args)
        {
            this.ShowMessage(owner, this.defaultCaption, format, args);
        }

        public void ShowWarning(IWin32Window owner, string message)
        {
            this.ShowMessageBox(owner, message, this.defaultCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public void ShowWarning(IWin32Window owner, string format, params object[] args)
        {
            this.ShowWarning(owner, string.Format(format, args));
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Turns a standard button set into a label array plus default and cancel indices, shows
        /// the custom dialog, then maps the returned index back; for YesNo the labels are [Yes, No]
        /// with default 0 and cancel 1, so clicking No returns 1, which becomes DialogResult.No.
        /// </summary>
        private DialogResult ShowMessageBox(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Size size = this.MeasureMessage(text);
            string[] buttonTexts = okButtons;
            // AbortRetryIgnore keeps both indices at -1 and YesNoCancel keeps defaultButton at -1;
            // every other set uses 0 as the default.
            int defaultButton = -1;
            int cancelButton = -1;
            switch (buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    buttonTexts = abortRetryIgnoreButtons;
                    break;
                case MessageBoxButtons.OK:
                    buttonTexts = okButtons;
                    defaultButton = 0;
                    cancelButton = 0;
                    break;
                case MessageBoxButtons.OKCancel:
                    buttonTexts = okCancelButtons;
                    defaultButton = 0;
                    cancelButton = 1;
                    break;
                case MessageBoxButtons.RetryCancel:
                    buttonTexts = retryCancelButtons;
                    defaultButton = 0;
                    cancelButton = 1;
                    break;
                case MessageBoxButtons.YesNo:
                    buttonTexts = yesNoButtons;
                    defaultButton = 0;
                    cancelButton = 1;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    buttonTexts = yesNoCancelButtons;
                    cancelButton = 2;
                    break;
                default:
                    // Any other button set is rejected before anything is shown.
                    throw new NotSupportedException(buttons.ToString());
            }
            int result = this.ShowDialog(owner, text, caption, defaultButton, cancelButton, icon, buttonTexts, "", size);
            switch (buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    if ((result == 0))
                    {
                        return DialogResult.Abort;
                    }
                    if ((result == 1))
                    {
                        return DialogResult.Retry;
                    }
                    if ((result == 2))
                    {
                        return DialogResult.Ignore;
                    }
                    break;
                case MessageBoxButtons.OK:
                    if ((result == 0))
                    {
                        return DialogResult.OK;
                    }
                    break;
                case MessageBoxButtons.OKCancel:
                    if ((result == 0))
                    {
                        return DialogResult.OK;
                    }
                    if ((result == 1))
                    {
                        return DialogResult.Cancel;
                    }
                    break;
                case MessageBoxButtons.RetryCancel:
                    if ((result == 0))
                    {
                        return DialogResult.Retry;
                    }
                    if ((result == 1))
                    {
                        return DialogResult.Cancel;
                    }
                    break;
                case MessageBoxButtons.YesNo:
                    if ((result == 0))
                    {
                        return DialogResult.Yes;
                    }
                    if ((result == 1))
                    {
                        return DialogResult.No;
                    }
                    break;
                case MessageBoxButtons.YesNoCancel:
                    if ((result == 0))
                    {
                        return DialogResult.Yes;
                    }
                    if ((result == 1))
                    {
                        return DialogResult.No;
                    }
                    if ((result == 2))
                    {
                        return DialogResult.Cancel;
                    }
                    break;
            }
            // An index that matches no label of the chosen set, such as -1, falls through to
            // DialogResult.OK; AskQuestion reads that as not Yes and returns false.
            return DialogResult.OK;
        }

        /// <summary>
        /// Captures keyboard focus before the dialog opens and restores it in the finally block, so
        /// focus returns to the same window even when the dialog throws.
        /// </summary>
        private int ShowDialog(IWin32Window owner, string text, string caption, int defaultButton, int cancelButton, MessageBoxIcon icon, string[] buttonTexts, string helpKeyword, Size size)
        {
            int result;
            IntPtr focused;
            // A missing owner, or one without a window handle, is replaced by the window manager's
            // DialogOwner when that service exists; otherwise the owner is passed on as given.
            if (((owner == null) 
                || (owner.Handle == IntPtr.Zero)) 
                && (ServiceManager.Windows != null))
            {
                owner = ServiceManager.Windows.DialogOwner;
            }
            focused = UnsafeNativeMethods.GetFocus();
            // When nothing has focus, focus is later restored to the owner's window instead.
            if (((focused == IntPtr.Zero) && (owner != null)))
            {
                focused = owner.Handle;
            }
            if ((ServiceManager.Windows != null))
            {
                // EnterModalMode here is paired with LeaveModalMode in the finally block; both are
                // skipped when ServiceManager.Windows is null.
                ServiceManager.Windows.EnterModalMode(IntPtr.Zero);
            }
            try
            {
                // A null or empty caption falls back to the default caption.
                if (((caption == null) || (caption == string.Empty)))
                {
                    caption = defaultCaption;
                }
                // Without a label array the standard MessageBox is shown, with defaultButton cast
                // to MessageBoxButtons as the button set, and the DialogResult it returns is
                // passed back as an int.
                if ((buttonTexts == null))
                {
                    result = ((int)(MessageBox.Show(owner, text, caption, ((MessageBoxButtons)(defaultButton)), icon)));
                }
                else
                {
                    result = global::MessageDialogs.ShowCustomMessage(owner, text, caption, helpKeyword, buttonTexts, defaultButton, cancelButton, icon, size);
                }
            }
            finally
            {
                if ((ServiceManager.Windows != null))
                {
                    ServiceManager.Windows.LeaveModalMode();
                }
                UnsafeNativeMethods.SetFocus(focused);
            }
            return result;
        }

        /// <summary>
        /// Wraps the message to the dialog's maximum width and returns its measured size plus one
        /// pixel of width. Characters per line come from the average width of "ABCDE": with a 400
        /// px maximum and "ABCDE" measuring 35 px, each character counts as 7 px and lines are
        /// rebuilt at 400 / 7 = 57 characters by integer division.
        /// </summary>
        private Size MeasureMessage(string message)
        {
            int maxWidth = global::MessageDialogs.GetMaxMessageWidth();
            Size size = global::MessageDialogs.MeasureText(message);
            int charsPerLine = (maxWidth / (global::MessageDialogs.MeasureText("ABCDE").Width / 5));
            message = MiscUtils.RebuildMessage(message, charsPerLine);
            size = global::MessageDialogs.MeasureText(message);
            size.Width = (size.Width + 1);
            return size;
        }

        #endregion
    }
}
