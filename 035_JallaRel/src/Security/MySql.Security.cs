using System;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;


namespace JallaRel.Security
{
    internal class CertificateDecodeException : Exception
    {
        public CertificateDecodeException() : base()
        {
        }
        public CertificateDecodeException(string message) : base(message)
        {
        }
        public CertificateDecodeException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }

    internal struct DistinguishedNameEntry
    {
        public string Type;
        public string Value;
        public DistinguishedNameEntry(string type, string value)
        {
            Type = type;
            Value = value;
        }


        public override bool Equals(Object obj)
        {
            // Unboxing null or another type throws, which is caught and reported as not equal.
            try
            {
                DistinguishedNameEntry other = (DistinguishedNameEntry)obj;
                return other.Type == Type && other.Value == Value;
            }
            catch
            {
                return false;
            }
        }


        //
        // If one of the attributes is null, XOR cannot be used, because some times
        // the value of the null attribute would be equal to the value of the non
        // null attribute, and the return value would be zero.
        //
        public override int GetHashCode()
        {
            // Equal entries always give equal hashes because string hashes depend only on content.
            if (Type == null && Value == null)
                return 0;
            if (Type == null)
                return Value.GetHashCode();
            if (Value == null)
                return Type.GetHashCode();
            return Value.GetHashCode() ^ Type.GetHashCode();
        }


        public override string ToString()
        {
            if (Type == null && Value == null)
                return "N/A: N/A";
            if (Type == null)
                return "N/A: " + Value;
            if (Value == null)
                return Type + ": N/A";
            return Type + ": " + Value;
        }
    }

    internal class PemBlock
    {
        public string Name;
        public bool IsEncrypted;
        public byte[] Data;

        public PemBlock(string name, bool isEncrypted, byte[] data)
        {
            this.Name = name;
            this.IsEncrypted = isEncrypted;
            this.Data = data;
        }
    }

    internal class DecodeAsyncResult : IAsyncResult
    {
      bool completed;
      object state;
      CertificateRequest request;
      string name;
      t target;
      Permissions handler;
      ManualResetEvent waitHandle;
      bool signaled;
      AsyncCallback callback;
      bool flagged;
      System.Exception exception;
      i result;

      public DecodeAsyncResult(CertificateRequest request, string name, t target, Permissions handler, AsyncCallback callback, object state)
      {
        this.request = request;
        this.name = name;
        this.target = target;
        this.handler = handler;
        this.state = state;
        this.callback = callback;
        waitHandle = null;
        flagged = false;
      }


      bool IAsyncResult.CompletedSynchronously
      {
        get
        {
          // Completion is always reported through Complete, never during the call that started it.
          return false;
        }
      }


      bool IAsyncResult.IsCompleted
      {
        get
        {
          return completed;
        }
      }


      WaitHandle IAsyncResult.AsyncWaitHandle
      {
        get
        {
          // The handle is created on first request and is signalled once Complete has run the callback.
          lock (this)
          {
            if (waitHandle == null)
              waitHandle = new ManualResetEvent(signaled);
            return waitHandle;
          }
        }
      }


      object IAsyncResult.AsyncState
      {
        get
        {
          return state;
        }
      }


      /// <summary>
      /// The exception and result are stored and completed is set before the callback runs, so the
      /// callback can already read them; waiters on the handle are released only after the callback
      /// returns.
      /// </summary>
      internal void Complete(System.Exception exception, i result)
      {
        this.exception = exception;
        this.result = result;
        completed = true;
        if (callback != null)
          callback(this);
        lock (this)
        {
          signaled = true;
          if (waitHandle != null)
            waitHandle.Set();
        }
      }


      [SpecialName]
      public CertificateRequest Request()
      {
        return request;
      }


      [SpecialName]
      public string Name()
      {
        return name;
      }


      [SpecialName]
      public t Target()
      {
        return target;
      }


      [SpecialName]
      public Permissions Handler()
      {
        return handler;
      }


      [SpecialName]
      public bool IsFlagged()
      {
        return flagged;
      }


      [SpecialName]
      public void SetFlagged(bool value)
      {
        flagged = value;
      }


      [SpecialName]
      public System.Exception Exception()
      {
        return exception;
      }


      [SpecialName]
      public i Result()
      {
        return result;
      }
    }

    [DefaultMemberAttribute("Item")]
    internal class DistinguishedName
    {
        ArrayList entries;

        public DistinguishedName()
        {
            entries = new ArrayList();
        }

        //
        // Fill the distinguished name with the attributes from
        // the raw type.
        //
        internal DistinguishedName(TokenHandle nameInfo) : this()
        {
            this.Fill(nameInfo);
        }

        //
        // Fill the distinguished name with the attributes from
        // the encoded data.
        //
        internal DistinguishedName(IntPtr encoded, int length) : this()
        {
            // The first call passes no buffer and only asks for the size; the second call fills a
            // buffer of that size.
            int size = 0;

            // get structure size
            JallaRel.Cryptography.c.CryptDecodeObjectEx(
                 65537, /* X509_ASN_ENCODING | PKCS_7_ASN_ENCODING */
                 new IntPtr(20), /* X509_UNICODE_NAME */
                 encoded,
                 length,
                 0,
                 IntPtr.Zero,
                 ref size);

            // A size of zero or less means the name could not be decoded at all.
            if (size <= 0)
                throw new CertificateDecodeException("Unable to decode the name of the certificate.");

            // get name
            IntPtr buffer = JallaRel.Common.ad.a(size);
            if (JallaRel.Cryptography.c.CryptDecodeObjectEx(
                 65537, /* X509_ASN_ENCODING | PKCS_7_ASN_ENCODING */
                 new IntPtr(20), /* X509_UNICODE_NAME */
                 encoded,
                 length,
                 0,
                 buffer,
                 ref size) == 0)
                throw new CertificateDecodeException("Unable to decode the name of the certificate.");

            try
            {
                // nameInfo points into buffer, so Fill must copy every string out before the
                // finally block frees buffer.
                TokenHandle nameInfo = (TokenHandle)Marshal.PtrToStructure(buffer, typeof(TokenHandle));
                this.Fill(nameInfo);
            }
            catch (CertificateDecodeException decodeException)
            {
                // Decode errors from Fill pass through as they are; any other error is wrapped so
                // callers see one exception type.
                throw decodeException;
            }
            catch (Exception exception)
            {
                throw new CertificateDecodeException("Could not get the certificate distinguished name.", exception);
            }
            finally
            {
                if (buffer != IntPtr.Zero)
                    JallaRel.Common.ad.c(buffer);
            }
        }

        //
        // Copy the entries of the structure to the object.
        //
        private void Fill(TokenHandle nameInfo)
        {
            // A name with no relative distinguished names is an error, not an empty result.
            if (nameInfo.Access <= 0)
                throw new CertificateDecodeException("Certificate does not have a subject relative distinguished name.");

            e rdn;
            v attribute;
            // Element i lies at Handle + i * SizeOf(e); with a 16-byte struct, index 2 is read at
            // Handle + 32.
            for (int rdnIndex = 0; rdnIndex < nameInfo.Access; rdnIndex++)
            {
                // get entry
                rdn = (e)Marshal.PtrToStructure(
                        new IntPtr((((IntPtr)nameInfo.Handle).ToInt64() + rdnIndex * Marshal.SizeOf(typeof(e)))),
                        typeof(e));

                // get attribute
                for (int attributeIndex = 0; attributeIndex < rdn.a; attributeIndex++)
                {
                    attribute = (v)Marshal.PtrToStructure(
                        new IntPtr((((IntPtr)rdn.b).ToInt64() + attributeIndex * Marshal.SizeOf(typeof(v)))),
                        typeof(v));

                    // insert
                    entries.Add(new DistinguishedNameEntry(JallaRel.Common.ad.b(attribute.a), Marshal.PtrToStringUni(attribute.d)));
                }
            }
        }



        /* Public methods */

        public int Add(DistinguishedNameEntry entry)
        {
            return entries.Add(entry);
        }


        [SpecialName]
        public DistinguishedNameEntry GetItem(int index)
        {
            return (DistinguishedNameEntry)entries[index];
        }


        [SpecialName]
        public void SetItem(int index, DistinguishedNameEntry entry)
        {
            entries[index] = entry;
        }


        [SpecialName]
        public int Count()
        {
            return entries.Count;
        }


        public void Clear()
        {
            entries.Clear();
        }


        public bool Contains(DistinguishedNameEntry entry)
        {
            // Boxed entries are compared with the Equals override, so matching Type and Value is
            // enough.
            return entries.Contains(entry);
        }


        public int IndexOf(DistinguishedNameEntry entry)
        {
            return entries.IndexOf(entry);
        }


        public int IndexOfType(string type)
        {
            for (int index = 0; index < entries.Count; index++)
            {
                // The comparison is ordinal and case-sensitive; -1 means no entry has this type.
                if (((DistinguishedNameEntry)entries[index]).Type == type)
                    return index;
            }
            return -1;
        }


        public void Insert(int index, DistinguishedNameEntry entry)
        {
            entries.Insert(index, entry);
        }


        public void Remove(DistinguishedNameEntry entry)
        {
            entries.Remove(entry);
        }


        public void RemoveAt(int index)
        {
            entries.RemoveAt(index);
        }
    }

    [DefaultMemberAttribute("Item")]
    internal class DistinguishedNameCollection : IEnumerable, ICloneable
    {
        ArrayList names;

        public DistinguishedNameCollection()
        {
            names = new ArrayList();
        }

        internal DistinguishedNameCollection(ArrayList list)
        {
            if (list == null)
                throw new ArgumentNullException();
            // The list is copied but the DistinguishedName objects in it are shared with the
            // source.
            names = (ArrayList)list.Clone();
        }


        [SpecialName]
        public bool IsFixedSize()
        {
            return names.IsFixedSize;
        }


        [SpecialName]
        public bool IsReadOnly()
        {
            return names.IsReadOnly;
        }


        [SpecialName]
        public DistinguishedName GetItem(int index)
        {
            return (DistinguishedName)names[index];
        }


        [SpecialName]
        public void SetItem(int index, DistinguishedName name)
        {
            if (name == null)
                throw new ArgumentNullException();
            names[index] = name;
        }


        public int Add(DistinguishedName name)
        {
            if (name == null)
                throw new ArgumentNullException();
            return names.Add(name);
        }


        public void Clear()
        {
            names.Clear();
        }


        /// <summary>
        /// Null is rejected here, while Remove accepts it and does nothing.
        /// </summary>
        public bool Contains(DistinguishedName name)
        {
            if (name == null)
                throw new ArgumentNullException();
            return names.Contains(name);
        }


        public int IndexOf(DistinguishedName name)
        {
            if (name == null)
                throw new ArgumentNullException();
            return names.IndexOf(name);
        }


        public void Insert(int index, DistinguishedName name)
        {
            if (name == null)
                throw new ArgumentNullException();
            names.Insert(index, name);
        }


        public void Remove(DistinguishedName name)
        {
            names.Remove(name);
        }


        public void RemoveAt(int index)
        {
            names.RemoveAt(index);
        }


        [SpecialName]
        public int Count()
        {
            return names.Count;
        }


        [SpecialName]
        public bool IsSynchronized()
        {
            return names.IsSynchronized;
        }


        [SpecialName]
        public Object SyncRoot()
        {
            return names.SyncRoot;
        }


        public void CopyTo(Array array, int index)
        {
            names.CopyTo(array, index);
        }

        /* IEnumerable */

        public IEnumerator GetEnumerator()
        {
            return names.GetEnumerator();
        }

        /* ICloneable */

        public Object Clone()
        {
            // The clone has its own list but shares the same DistinguishedName objects.
            return new DistinguishedNameCollection(names);
        }
    }

    internal sealed class PemKeyReader
    {
      // read an RSA private key from a PEM file
      public static RSAParameters ReadRsaParametersFromFile(string path)
      {
        // The whole file is read into memory before decoding.
        using (FileStream stream = File.OpenRead(path))
        {
          byte[] data = new byte[(int)stream.Length];
          stream.Read(data, 0, data.Length);
          return DecodeRsaParameters(data);
        }
      }


      public static RSAParameters DecodeRsaParameters(byte[] pem)
      {
        string headers = "";
        byte[] body = null;
        ParsePemBlock(pem, ref headers, ref body);
        // Only a header block set off by a blank line leads to this rejection; the label itself is
        // not checked here.
        if (headers != "")
          throw new Exception("Crypted key is not supported.");

        long offset = 0;
        long length = q.b(body, ref offset);
        // The value q.b returns must fit in the bytes left after offset, or the key is rejected
        // before any field is read.
        if (length > body.Length - offset)
          throw new Exception("Invalid key.");

        RSAParameters parameters = new RSAParameters();
        // These calls share one offset by reference, so their order is part of the format and must
        // stay as written.
        q.d(body, ref offset);
        parameters.Modulus = q.c(body, ref offset);
        parameters.Exponent = q.c(body, ref offset);
        parameters.D = q.c(body, ref offset);
        parameters.P = q.c(body, ref offset);
        parameters.Q = q.c(body, ref offset);
        parameters.DP = q.c(body, ref offset);
        parameters.DQ = q.c(body, ref offset);
        parameters.InverseQ = q.c(body, ref offset);
        return parameters;
      }


      public static void ParsePemBlock(byte[] data, ref string headers, ref byte[] body)
      {
        string text = Encoding.ASCII.GetString(data, 0, data.Length);
        // Removing carriage returns lets CRLF and LF files split into the same lines.
        string[] lines = text.Replace("\r", "").Split('\n');

        // The BEGIN line must be the very first line; empty input gives one empty line and fails
        // here.
        string line = lines[0];
        if (!line.StartsWith("-----BEGIN "))
          throw new Exception("Invalid PEM header.");
        if (!line.EndsWith("-----"))
          throw new Exception("Invalid PEM header.");

        // The 11 skips "-----BEGIN " and the 16 also drops the closing five dashes; "-----BEGIN
        // RSA PRIVATE KEY-----" is 31 characters and yields the 15-character label "RSA PRIVATE
        // KEY".
        string label = line.Substring(11, line.Length - 16);
        if (!IsSupportedPemLabel(label))
          throw new Exception("Invalid PEM data type.");

        headers = "";
        string content = "";
        for (int index = 1; index < lines.Length; index++)
        {
          line = lines[index];

          // A blank line moves everything collected so far into headers and starts the body again,
          // so a blank line inside the base64 text makes the earlier lines count as headers.
          if (line == "")
          {
            headers = content;
            content = "";

            continue;
          }

          // The END label is not compared with the BEGIN label, and lines after it are ignored;
          // without an END line every remaining line is read.
          if (line.StartsWith("-----END "))
            break;

          // Lines are joined with newlines, which Convert.FromBase64String skips as white space.
          if (content != "") content += "\n";
          content += line;
        }

        body = Convert.FromBase64String(content);
      }


      public static bool IsSupportedPemLabel(string label)
      {
        // Labels must match exactly, including case.
        if (label.Equals(EncryptedPrivateKeyLabel)) return true;
        if (label.Equals(PrivateKeyLabel)) return true;
        if (label.Equals(RsaPrivateKeyLabel)) return true;
        if (label.Equals(DsaPrivateKeyLabel)) return true;
        return false;
      }

      private static string EncryptedPrivateKeyLabel = "ENCRYPTED PRIVATE KEY";
      private static string PrivateKeyLabel = "PRIVATE KEY";
      private static string RsaPrivateKeyLabel = "RSA PRIVATE KEY";
      private static string DsaPrivateKeyLabel = "DSA PRIVATE KEY";
    }
}
