using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Message boxes of the shell with buttons of any text: the message beside the icon of its kind,
/// the buttons under it. The answer is the index of the pressed button (cancelButton when the
/// box is closed otherwise).
/// </summary>
internal static class MessageDialogs
{
	private const int Margin = 12;

	/// <summary>The widest a message may be: three fifths of the screen.</summary>
	public static int GetMaxMessageWidth()
	{
		return Screen.PrimaryScreen.WorkingArea.Width * 3 / 5;
	}

	public static Size MeasureText(string text)
	{
		return TextRenderer.MeasureText(text, SystemFonts.MessageBoxFont);
	}

	/// <summary>size is the measured size of the text; helpKeyword adds a Help button (F1 too).</summary>
	public static int ShowCustomMessage(IWin32Window owner, string text, string caption, string helpKeyword,
		string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon, Size size)
	{
		using (Form form = new Form())
		{
			form.Text = caption;
			form.Font = SystemFonts.MessageBoxFont;
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
			form.MinimizeBox = form.MaximizeBox = false;
			form.ShowInTaskbar = false;

			Icon systemIcon = GetIcon(icon);
			int left = Margin;
			if (systemIcon != null)
			{
				PictureBox picture = new PictureBox();
				picture.Image = systemIcon.ToBitmap();
				picture.SetBounds(Margin, Margin, systemIcon.Width, systemIcon.Height);
				form.Controls.Add(picture);
				left += systemIcon.Width + Margin;
			}
			Label label = new Label();
			label.Text = text;
			label.SetBounds(left, Margin, size.Width, size.Height);
			form.Controls.Add(label);

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.AutoSize = true;
			int result = cancelButton;
			for (int i = buttonTexts.Length - 1; i >= 0; i--)
			{
				Button button = new Button();
				button.Text = buttonTexts[i];
				button.AutoSize = true;
				int index = i;
				button.Click += delegate { result = index; form.DialogResult = DialogResult.OK; };
				buttons.Controls.Add(button);
				if (i == defaultButton)
					form.AcceptButton = button;
				if (i == cancelButton)
					form.CancelButton = button;
			}
			if (!string.IsNullOrEmpty(helpKeyword))
			{
				Button help = new Button();
				help.Text = "Help";
				help.AutoSize = true;
				help.Click += delegate { MiscUtils.ShowHelpFromF1Keyword(helpKeyword); };
				buttons.Controls.Add(help);
				form.HelpRequested += delegate { MiscUtils.ShowHelpFromF1Keyword(helpKeyword); };
			}
			int top = Margin + Math.Max(size.Height, systemIcon == null ? 0 : systemIcon.Height) + Margin;
			form.Controls.Add(buttons);
			Size buttonsSize = buttons.GetPreferredSize(Size.Empty);
			int width = Math.Max(left + size.Width, buttonsSize.Width + Margin) + Margin;
			buttons.Location = new Point(width - Margin - buttonsSize.Width, top);
			form.ClientSize = new Size(width, top + buttonsSize.Height + Margin);

			form.ShowDialog(owner);
			return result;
		}
	}

	private static Icon GetIcon(MessageBoxIcon icon)
	{
		switch (icon)
		{
			case MessageBoxIcon.Error:
				return SystemIcons.Error;
			case MessageBoxIcon.Warning:
				return SystemIcons.Warning;
			case MessageBoxIcon.Question:
				return SystemIcons.Question;
			case MessageBoxIcon.Information:
				return SystemIcons.Information;
			default:
				return null;
		}
	}
}
