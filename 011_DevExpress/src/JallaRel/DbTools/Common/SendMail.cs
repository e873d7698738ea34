using System;
using System.Diagnostics;

namespace JallaRel.DbTools.Common
{
	/// <summary>
	/// Hands a message to the user's mail program, ready to send.
	/// </summary>
	internal static class SendMail
	{
		/// <summary>
		/// Opens a new message to toAddress with the subject and body filled in. Mail programs take
		/// no sender or attachments through a mailto link, so fromName and attachments are not
		/// passed on; parent is the window the mail program belongs to (unused by mailto).
		/// </summary>
		public static void Send(string toAddress, string toName, string fromName, string subject,
			string body, string[] attachments, IntPtr parent)
		{
			string link = "mailto:" + toAddress + "?subject=" + Uri.EscapeDataString(subject)
				+ "&body=" + Uri.EscapeDataString(body);
			Process.Start(link);
		}
	}
}
