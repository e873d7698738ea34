/*
 * Tracks a trial period in a data file under the base path. CheckTrial reads and decodes the file
 * and writes the remaining days to TrialForm.DaysLeft. SaveDataFile then rewrites the file when
 * needsSave is set. The file holds the text "start;days;" plus a 4-byte hash, XORed with public
 * key bytes starting at keyOffset and placed at a random offset inside random noise. The current
 * date is the later of today and the ntuser.dat timestamps. SetBasePath must be called first,
 * because GetDataFilePath combines basePath with a file name.
 */
using System;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Data;
using System.Threading;
using System.Resources;
using System.Windows.Forms;
using System.ComponentModel;

internal class TrialLicense
{
	static bool needsSave;
	static System.DateTime trialStart;  //дата в тестовом файле, которая используется при запуске.
	static System.DateTime lastAccessDate;  //последняя дата доступа к системным файлам 
	static string basePath;
	
	public static string BasePath()
	{
		return basePath;
	}
	public static void SetBasePath(string path)
	{
		basePath = path;
		// Clearing the cache makes GetDataFilePath rebuild the path from the new base.
		dataFilePath = null;
	}

	static string dataFilePath = null;
	/// <summary>
	/// The path is basePath\data followed by the assembly's major version; major 3 gives data3, so
	/// each major version has its own file.
	/// </summary>
	static string GetDataFilePath()
	{
		if (dataFilePath == null)
			dataFilePath = System.IO.Path.Combine(BasePath(), "data") + 
				System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major.ToString();
		return dataFilePath;
	}

	public static void CheckTrial()
	{
		try
		{
			string fileName = GetDataFilePath();
			// A missing, unreadable or empty file ends in OperationAbortedException, which sets
			// DaysLeft to 0.
			if (!System.IO.File.Exists(fileName))
				throw new OperationAbortedException();

            System.IO.FileStream stream = null;
			byte[] data = null;
			try
			{
				stream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				data = new byte[stream.Length];
				stream.Read(data, 0, (int) stream.Length);
			}
			catch
			{
				//Что-то создано, но нет доступа 
				throw new OperationAbortedException();
			}
			finally
			{
				if (stream != null)
                    stream.Close();
			}
		
			if (data == null || data.Length == 0)
				throw new OperationAbortedException();

			trialStart = System.DateTime.MinValue;
			string[] values = Decode(data); //декодим
            
            System.Globalization.DateTimeFormatInfo format = new System.Globalization.DateTimeFormatInfo();
            format.ShortDatePattern = "dd.MM.yyyy";
            // The pattern matches the dd.MM.yyyy text written by SaveDataFile.
            trialStart = System.DateTime.Parse(values[0], format);

			TrialForm.DaysLeft = -1;
			
			lastAccessDate = GetLastSystemDate(); //функция взятия последней даты
            
			System.TimeSpan elapsed = lastAccessDate - trialStart;
			// The stored count is one less than the value written; a stored 10 gives 9.
			int storedDays = System.Convert.ToInt32(values[1]) - 1;

			// Example: TrialDays 30 and 10 elapsed days give DaysLeft 20, and a storedDays of 9
			// lowers it to 9. A negative elapsed value, or one past TrialDays, leaves DaysLeft at
			// -1, which is clamped to 0 below.
			if (elapsed.Days >=0 && elapsed.Days <= TrialForm.TrialDays)
			{
				TrialForm.DaysLeft = TrialForm.TrialDays - elapsed.Days;
		
				if (storedDays < TrialForm.DaysLeft)
					TrialForm.DaysLeft = storedDays;
			}
			
			if (TrialForm.DaysLeft < 0)
				TrialForm.DaysLeft = 0;

            // Once expired, the file is rewritten only if it still held a positive count, so that
            // it now records 0.
            if (TrialForm.DaysLeft == 0)
                needsSave = storedDays >= 0;
            else
			    needsSave = IsDateConsistent();
		    
            // Continuing the example, IsDateConsistent is false, so DaysLeft goes from 9 back to
            // 10, the stored value, and nothing is saved.
            if (!needsSave && TrialForm.DaysLeft > 0)
                TrialForm.DaysLeft++;

		}
		catch (OperationAbortedException)
		{
            TrialForm.DaysLeft = 0;
		}
		// Runs after both normal and aborted checks. It can throw OperationAbortedException to the
		// caller.
		SaveDataFile();
	}

	private static void SaveDataFile()
	{
		if (needsSave)
		{	
			string text = string.Format("{0};{1};", trialStart.ToString("dd.MM.yyyy"), TrialForm.DaysLeft);
			byte[] data = Encode(text); //кодим
            								
			System.IO.FileStream stream = null;
			string fileName = GetDataFilePath();	
			try
			{
				// Up to three attempts, 200 ms apart. Each attempt clears the read-only attribute
				// and recreates the file. After the third failure an error box is shown and the
				// exception propagates.
				for (int i = 0; i < 3; i++) //counter for attempted file saves
				{
					try
					{
						System.IO.FileAttributes attributes = System.IO.File.GetAttributes(fileName);
						attributes &= ~System.IO.FileAttributes.ReadOnly;
						System.IO.File.SetAttributes(fileName, attributes);

                        stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
						stream.Write(data, 0, data.Length);
						break;
					}
					catch
					{
						if (i == 2)
						    throw new OperationAbortedException(); 
						System.Threading.Thread.Sleep(200);
					}
				}
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show(ResourceStrings2.tk(), System.Windows.Forms.Application.SafeTopLevelCaptionFormat, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				throw new OperationAbortedException();
			}
			finally
			{
				if (stream != null)
                    stream.Close();
			}
			// Cleared only after a successful write.
			needsSave = false;
		}
	}

	static bool IsDateConsistent()
	{
		// True when the current date equals the start plus the days used, for example start plus
		// 10 days when TrialDays is 30 and DaysLeft is 20.
		return lastAccessDate.Equals(trialStart.AddDays(TrialForm.TrialDays - TrialForm.DaysLeft));
	}
	

	//взятие последней даты доступа к системным файлам
	static System.DateTime GetLastSystemDate()
	{
		// Looks for ntuser.dat in the parent of the roaming application data folder, then in the
		// parent of the local one.
		string profileDir = System.IO.Directory.GetParent(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)).FullName;
		string filePath = System.IO.Path.Combine(profileDir, "ntuser.dat");

		bool fileExists = System.IO.File.Exists(filePath);			
		if (!fileExists)
		{
			filePath = System.IO.Directory.GetParent(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData)).FullName;
			filePath = System.IO.Path.Combine(filePath, "ntuser.dat");
			fileExists = System.IO.File.Exists(filePath);
		}

        System.DateTime today, latest, candidate;
        System.DateTime now = System.DateTime.Now;
        today = now.Date; // сегодняшняя дата
        latest = today;
        // The latest of the file's write, access and creation dates. Today is returned unless one
        // of those dates is later.
        if (fileExists)
        {
            System.DateTime writeTime = System.IO.File.GetLastWriteTime(filePath);
			latest = writeTime.Date;
            System.DateTime accessTime = System.IO.File.GetLastAccessTime(filePath);
			candidate = accessTime.Date; 
			if (System.DateTime.Compare(candidate,latest)>0) latest = candidate;
            candidate = System.IO.File.GetCreationTime(filePath).Date;
			if (System.DateTime.Compare(candidate,latest)>0) latest = candidate;
		}
		if (System.DateTime.Compare(today,latest) >= 0) 
			return today;
		else return latest; 
	}

    // хеш-функция 
    static private unsafe int GetHash(string S) 
    {
        // Reads the UTF-16 chars as ints, two chars per int. Alternate ints go into hash1 and
        // hash2, each round uses four chars, and the loop stops once two or fewer remain.
        fixed(char *pch=S)
        {
            int*p=(int*)pch;
            unsafe
            {
                int hash1 = 1106267418;
                int hash2 = hash1;

                for(int len=S.Length;len>0;)
                {
                    hash1 = ((hash1<<4)+hash1+(hash1>>26))^p[0];
                    if (len<=2) break;
                    hash2 = ((hash2<<4)+hash2+(hash2>>26))^p[1];
                    p+=2;
                    len-=4;
                }

                return hash1 + (hash2*2117230002);
            }
        }
    }

	/// <summary>
	/// Reverses Encode. The last three bytes mask the header, and bytes 0 and 1 give a
	/// little-endian offset, changing data in place. Unmasked bytes 120 and 0 put the length byte
	/// at 122 and the payload at 123.
	/// </summary>
	static string[] Decode(byte[] data)
	{			
		int i = data.Length;
		byte[] l = new byte[3] {	data[i-3], data[i-2], data[i-1]	};
		data[0] = (byte) (data[0] ^ l[1]);
		data[1] = (byte) (data[1] ^ l[2]);

		i = data[0];
		i |= data[1]<<8;
		i += 2;
		int m = (byte) (data[i++] ^ l[0]);
        byte[] p = new byte[m];
	    for (int j=0; j<p.Length; j++)
			p[j] = data[i++];

		// The public key must be at least keyOffset plus the payload length bytes long, or the
		// indexing below throws.
		byte[] q = typeof(TrialLicense).Assembly.GetName().GetPublicKey(); 
        
		byte[] r = new byte[p.Length];
		for (int j=0; j<p.Length; j++)
			r[j] =  (byte) (p[j] ^ q[j+keyOffset]);
		
		// The last four payload bytes are the hash; the bytes before them are the ASCII text.
		i = r.Length-4;
		if (i<0) throw new OperationAbortedException();
        
		string u = System.Text.Encoding.ASCII.GetString(r,0,i);
        
		int y = r[i++];   
		y |= r[i++]<<8;
		y |= r[i++]<<16;
		y |= r[i]<<24;

		string[] z = u.Split(';');  //дату отпрелил в первую позицию, количество дней - во вторую
		int ab = GetHash(u);
		if (z.Length!=2 && y!=ab) throw new OperationAbortedException();
	
		return z;
	}

	static private byte[] Encode(string text)
	{
		// добавил к полю с данными хэш-сумму для борьбы с исправлением дат	и значений.

		int i = text.Length;
		int l = GetHash(text);

		byte[] m = new byte[i+4];    // 4 байта для хэша
        
		// Casting to byte keeps only the low byte of each char, which matches the ASCII decoding
		// in Decode.
		for (int p=0; p<text.Length; p++)
			m[p] = (byte) text[p];

		m[i++] = (byte) l;
		m[i++] = (byte) (l >> 8);
		m[i++] = (byte) (l >> 16);
		m[i] = (byte)   (l>>24);
		
		byte[] q = typeof(TrialLicense).Assembly.GetName().GetPublicKey();
		byte[] r = new byte[m.Length];
		// шифруем
		for (int s=0; s<m.Length; s++)
			r[s] = (byte) (m[s] ^ q[s+keyOffset]);

        byte[] u = GetNoise();  // генерим байты для шума, чтобы забить ими будущий файл
		// рандомно шифруем
		i=u.Length;
        byte[] y = new byte[3] {	u[i-3], u[i-2], u[i-1]	};
		
		Random z = CreateRandom();
		i = z.Next(100, 250);

        // The offset is at most 249, and 3 header bytes plus a short payload stay below 509. So
        // the minimum 512-byte noise never has its trailing three mask bytes overwritten. The
        // length byte limits the payload to under 256 bytes.
        u[0] = (byte) ((i ^ y[1])&255);
		u[1] = (byte) ((i>>8 ^ y[2])&255);
		i+=2;
		u[i++] = (byte) ((r.Length ^ y[0])&255);
		for (int s=0; s<r.Length; s++)
			u[i+s] = r[s];
		
		return u;
	}

	private static byte[] GetNoise()
	{
		Random m = CreateRandom();
		// The noise is 512 to 1023 bytes long, because the upper bound of Next is exclusive.
		int q = m.Next(512, 1024);

        byte[] s = new byte[q];
		for (int u=0; u<q; u++)
            s[u] += (byte) m.Next();

		return s;
	}


	private static System.Random CreateRandom()
	{
		// On .NET Framework, Random() is seeded from the tick count, so the pause lowers the
		// chance that consecutive instances share a seed.
		System.Threading.Thread.Sleep(1); //для истинной рандомизации генератора
        
		return new System.Random();
	}

	/// <summary>
	/// Start index into the public key for the XOR masks; Encode and Decode must use the same
	/// value.
	/// </summary>
	static int keyOffset = 40; //произвольный сдвиг
}
