/*
 * Keeps the large-object value in an Oracle LOB stream rather than a plain field. Assigned text or
 * bytes are written into a stream, and reads flush and read that stream back, so the base class
 * sees ordinary content.
 */
using System;
using System.IO;
using JallaRel.DbTools;
using JallaRel.Oracle;

class OracleLobValue : LobValue
{
	public OracleLobValue(bool binary)
		: base(binary)
	{
	}

	#region LobValue Members

	public override object GetValue()
	{
		// GetRawValue here reads the stream's content, while base.GetRawValue returns the stream
		// object itself, which is handed out when it is present.
		if (GetRawValue() == null)
			return DBNull.Value;
		else if (base.GetRawValue() is OracleLobStream)
			return base.GetRawValue();
		else
			return base.GetValue();
	}

	public override void SetValue(object value)
	{
		if (base.GetRawValue() != value)
			base.SetValue(value);
	}

	protected override object GetRawValue()
	{
		OracleLobStream lob = base.GetRawValue() as OracleLobStream;
		if (lob != null)
		{
			LobBufferStream buffer = lob as LobBufferStream;
			if (buffer != null)
				buffer.FlushBuffer();
			return lob.ReadValue();
		}
		return base.GetRawValue();
	}

	protected override void SetRawValue(object value)
	{
		OracleLobStream lob = value as OracleLobStream;

		// Null is stored as DBNull without touching any LOB stream.
		if (value == null)
			value = DBNull.Value;

		if (value is DBNull)
		{
			base.SetRawValue(value);
			return;
		}

		if (lob == null)
		{
			lob = (base.GetRawValue() as OracleLobStream);
			if (lob == null)
			{
				if (binary)
					lob = new OracleLobStream(OracleDbType.Blob);
				else
					lob = new OracleLobStream(OracleDbType.Clob);
			}
			else
			{
				// A LOB that cannot be written shows an error and keeps its previous value; an
				// unmodified one is replaced by a new stream of the same type, so the LOB it came
				// from is not overwritten; an already modified one is reset and reused.
				if (!lob.CanWrite)
				{
					ServiceManager.Messages.ShowError(null, ApplicationInfo.LobCannotWrite);
					return;
				}
				else if (!modified)
					lob = new OracleLobStream(lob.OracleDbType);
				else
					lob.Reset();
			}

			if (value is string)
			{
				// A StreamWriter created without an encoding writes UTF-8.
				StreamWriter writer = new StreamWriter(lob);
				writer.Write((string)value);
				writer.Flush();
			}
			else
			{
				lob.Write((byte[])value, 0, ((byte[])value).Length);
			}
			base.SetRawValue((object)lob);
		}
		else
			base.SetRawValue(value);
	}

	#endregion
}
