/*
 * Reads a TTC warning message: a return code, a text length and another 16-bit field, followed by
 * text only when both code and length are nonzero. The text is cut at its first zero byte,
 * stripped of trailing line breaks and decoded as UTF-8 for client charset 871, otherwise with the
 * default code page.
 */
namespace JallaRel.Oracle
{
	// TTC Warning packet
	internal class WarningPacket : TtiPacket
	{
		#region Variables

		private string errorText;			// Error text
		private int warnRetCode;			// OCI return code

		#endregion

		#region Constructors

		public WarningPacket(Communication a_ttic) : base(a_ttic)
		{
			// Packet code TTIWRN
			functionCode = 15;
		}

		#endregion

		// Receive warning
		public override void Receive()
		{
			base.Receive();

			warnRetCode = recv.Get_UB2();
			int nLength = recv.Get_UB2();
			recv.Get_UB2();

			if (warnRetCode != 0 && nLength > 0)
			{
				byte[] abTemp = recv.GetValueBytes();
				int i;

				// Strip off new-line characters, etc
				for (i = 0; i < abTemp.Length; i++)
				{
					if (abTemp[i] == 0)
					{
						break;
					}
				}

				// i now points at the last character before the zero byte or array end.
				i--; // Move back from end-of-string char

				for (; i > 0; i--)
				{
					if (abTemp[i] == '\n' || abTemp[i] == '\r')
					{
						abTemp[i] = 0;
					}
					else
					{
						break;
					}
				}

				if (ttic.ClientCharset == 871)
				{
					errorText = System.Text.Encoding.UTF8.GetString(abTemp, 0, i + 1);
				}
				else
				{
					errorText = System.Text.Encoding.Default.GetString(abTemp, 0, i + 1);
				}
			}// if (warnRetCode != 0 && nLength > 0)
		}// Receive
		
		#region Properties

		public string ErrorMessage
		{
			get
			{
				return errorText;
			}
		}

		public int RetCode
		{
			get
			{
				return warnRetCode;
			}
		}

		#endregion

	}// Class WarningPacket
}
