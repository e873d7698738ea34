/*
 * Supplies the message texts and the key, IV and raw data arrays that TextResourceBase asks for.
 * Each value is kept as a byte array and turned back into usable form only when requested, through
 * CryptoHelper's length-prefixed helpers. GetText picks one embedded array by message id, passes
 * it through DecryptString, and for most ids fills format placeholders with a fixed product-name
 * literal and/or the caller's argument. GetInstance keeps one provider in the base class's dq slot
 * and replaces it only when that slot is empty or holds a different subclass.
 */
using JallaRel.Common;

namespace JallaRel.MySql
{
  /// <summary>
  /// Provides the encrypted message texts of the product.
  /// </summary>
  internal class MySqlTextProvider : TextResourceBase
  {
    /// <summary>
    /// This is the output buffer for GetIvData and is reused on every call. Its 16 bytes match the
    /// 16-byte input there, because DecryptBytesToBuffer writes data.Length bytes into it.
    /// </summary>
    private byte[] ivBuffer = new byte[16];
    /// <summary>
    /// This is cleared before each use in GetIvData and passed as the iv argument.
    /// </summary>
    private byte[] ivScratch = new byte[8];

    protected override byte[] GetKeyData()
    {
      // Placeholder for the encrypted key
      byte[] data = new byte[40];
      // The array goes through the same length-prefix path as every other value, so the result is
      // only as long as its first two bytes, after the transform, say.
      return CryptoHelper.DecryptBytes(data);
    }

    protected override byte[] GetIvData()
    {
      // These 16 bytes are converted into the shared ivBuffer, not into a fresh array, and the
      // returned payload is a separate copy.
      byte[] data = new byte[] {9, 36, 70, 182, 99, 75, 250, 223, 89, 65, 18, 107, 127, 242, 78, 63};
      for(int i = 0; i < 8; i++)
      {
        ivScratch[i] = 0;
      }
      // The result is a new array of the length read from ivBuffer's first two bytes. It does not
      // alias ivBuffer, so later calls that overwrite ivBuffer do not change values already
      // returned.
      return CryptoHelper.DecryptBytesToBuffer(data, ivBuffer, ivScratch);
    }

    protected override byte[] GetRawData()
    {
      byte[] data = new byte[] {160, 23, 54, 105, 164, 56, 155, 9, 171, 154, 153, 122, 80, 62, 127, 137, 239, 145, 194, 187, 55, 60, 77, 186, 7, 133, 130, 118, 42, 162, 89, 59, 40, 211, 197, 43, 80, 74, 68, 118, 90, 198, 118, 52, 144, 94, 42, 239};
      // Unlike the key and IV, this array is returned without any transform. A new array is built
      // on each call, so callers may modify it.
      return data;
    }

    /// <summary>
    /// If dq already holds a MySqlTextProvider, that same object is returned. Otherwise it is
    /// replaced, so a provider of another subclass stored there earlier is dropped.
    /// </summary>
    public static TextResourceBase GetInstance()
    {
      if(dq == null || !(dq is MySqlTextProvider))
      {
        dq = new MySqlTextProvider();
      }
      return dq;
    }

    /// <summary>
    /// Returns null for any id outside 1 to 9. The argument is used by ids 2, 6, 7 and 8 and
    /// ignored by the rest. For example, id 7 with argument "x" converts its array and passes "x"
    /// as placeholder {0} and the product literal as {1}.
    /// </summary>
    internal override string GetText(int id, string argument)
    {
      string text;
      byte[] data;

      // Every case builds its array afresh and converts it on each call, so no text is cached
      // between calls.
      switch(id)
      {
        case 1:
          data = new byte[] {113, 16, 101, 8, 167, 15, 55, 245, 60, 216, 117, 217, 236, 221, 173, 215, 85, 210, 72, 120, 98, 250, 51, 238, 95, 42, 69, 154, 94, 57, 10, 43, 220, 173, 137, 185, 46, 54, 138, 206, 64, 199, 198, 91, 139, 6, 87, 2, 62, 60, 89, 45, 224, 206, 80, 175, 52, 79, 74, 70, 11, 234, 127, 153, 101, 132, 122, 120, 221, 145, 142, 10, 162, 42, 204, 88, 240, 126, 174, 215, 100, 134, 230, 156, 119, 157, 89, 110, 81, 171, 11, 97, 108, 107, 12, 239, 92, 142, 56, 112, 70, 19, 57, 126, 232, 125, 87, 171, 82, 37, 229, 198, 53, 245, 145, 154, 82, 107, 211, 157, 211, 164, 250, 230, 183, 51, 104, 51, 40, 96, 63, 143, 194, 83, 75, 36};
          text = CryptoHelper.DecryptString(data);
          break;

        case 2:
          // Id 2 has two texts: with an argument, one that takes it as {0}; without one, a
          // separate text that is returned unformatted.
          if(argument != null)
          {
            data = new byte[] {37, 100, 86, 118, 75, 224, 168, 251, 42, 238, 229, 181, 213, 75, 245, 239, 92, 75, 133, 1, 45, 9, 177, 68, 174, 13, 133, 19, 62, 184, 148, 196, 54, 88, 252, 26, 229, 154, 33, 214, 173, 231, 110, 215, 227, 144, 189, 255, 18, 210, 175, 116, 219, 107, 198, 231, 107, 53, 233, 226, 59, 134, 103, 216, 147, 99, 181, 177, 15, 87, 221, 227, 136, 189, 89, 218, 175, 243, 15, 178, 164, 178, 62, 113, 234, 46, 139, 146, 103, 11, 212, 115, 93, 67, 89, 74, 55, 242, 250, 141, 167, 4, 208, 27, 201, 95, 31, 254, 141, 129, 118, 126, 89, 245, 209, 91, 110, 166, 40, 131, 24, 70, 5, 40, 139, 177, 38, 168, 80, 113, 221, 241, 54, 137, 148, 106};
            text = CryptoHelper.DecryptString(data);
            // string.Format throws FormatException if the converted text refers to a placeholder
            // index beyond the two values supplied here.
            text = string.Format(text, argument, "MyDirect .NET");
          }
          else
          {
            data = new byte[] {113, 16, 101, 8, 167, 15, 55, 245, 78, 167, 237, 224, 96, 155, 31, 234, 89, 48, 64, 204, 171, 242, 91, 42, 124, 48, 150, 42, 254, 248, 124, 239, 212, 4, 130, 164, 13, 78, 10, 73, 110, 93, 100, 69, 78, 44, 148, 52, 34, 234, 194, 90, 251, 249, 12, 173, 167, 223, 37, 128, 161, 117, 35, 205, 70, 62, 255, 201, 207, 245, 66, 40, 193, 200, 58, 254, 45, 182, 158, 240, 81, 131, 147, 49, 57, 159, 252, 205, 19, 104, 74, 242, 118, 178, 147, 209, 2, 178, 9, 13, 86, 45, 4, 64, 234, 207, 222, 125, 211, 104, 81, 65, 151, 93, 131, 187, 74, 220, 250, 228, 160, 203, 195, 181, 8, 180, 123, 185, 177, 5, 190, 109, 217, 84, 112, 201};
            // No Format call on this branch, so any braces in the converted text come back
            // unchanged.
            text = CryptoHelper.DecryptString(data);
          }
          break;

        case 3:
          data = new byte[] {128, 113, 249, 253, 71, 175, 154, 9, 44, 151, 188, 253, 76, 12, 130, 98, 236, 94, 225, 115, 63, 210, 89, 108, 161, 173, 33, 155, 224, 231, 6, 58, 60, 68, 133, 247, 35, 242, 183, 153, 254, 203, 118, 146, 56, 228, 204, 70, 202, 221, 226, 10, 138, 239, 190, 39, 188, 249, 140, 110, 61, 230, 188, 143, 209, 57, 205, 123, 156, 207, 230, 86, 211, 152, 10, 49, 94, 126, 76, 85, 126, 6, 4, 224, 112, 18, 35, 38, 5, 202, 43, 244, 119, 207, 19, 183, 237, 82, 253, 44, 41, 31, 147, 50, 188, 225, 136, 58, 202, 176, 129, 232, 127, 147, 196, 205, 0, 55, 217, 180, 199, 36, 198, 166, 83, 44, 44, 193, 230, 61, 32, 107, 250, 116, 153, 119, 208, 90, 180, 245, 116, 82, 8, 0};
          text = CryptoHelper.DecryptString(data);
          break;

        case 4:
          data = new byte[] {165, 206, 212, 58, 204, 199, 87, 91, 109, 176, 182, 21, 135, 247, 132, 182, 62, 223, 93, 89, 147, 149, 79, 134, 251, 212, 212, 54, 53, 91, 240, 89, 53, 45, 117, 123, 32, 182, 250, 176, 157, 187, 99, 107, 155, 145, 73, 190, 191, 131, 54, 172, 10, 37, 64, 116, 185, 97, 194, 145, 62, 242, 208, 191, 1, 18, 160, 84, 185, 19, 43, 229, 184, 36, 152, 124, 246, 156, 79, 38};
          text = CryptoHelper.DecryptString(data);
          break;

        case 5:
          data = new byte[] {65, 62, 196, 231, 199, 117, 107, 33, 81, 39, 247, 169, 5, 149, 110, 96, 43, 193, 120, 193, 61, 161, 150, 232, 32, 178, 54, 9, 106, 12, 129, 241, 45, 153, 202, 64, 145, 84, 2, 162, 108, 35, 212, 151, 219, 46, 3, 48, 110, 124, 176, 177, 88, 79, 127, 199, 142, 237, 162, 107, 207, 29, 18, 198, 121, 171, 69, 190, 124, 11, 245, 228, 247, 209, 155, 246, 64, 31, 171, 252, 202, 11, 63, 175, 88, 121, 11, 91, 113, 239, 65, 8, 214, 1, 247, 219, 215, 34, 36, 110, 159, 196, 51, 145};
          text = CryptoHelper.DecryptString(data);
          // Both values are fixed literals, so this text does not depend on the argument.
          text = string.Format(text, "MyDirect .NET", "MySql");
          break;

        case 6:
          data = new byte[] {136, 95, 53, 189, 177, 177, 211, 206, 208, 234, 12, 226, 158, 17, 104, 58, 143, 87, 130, 197, 133, 115, 132, 78, 158, 122, 232, 80, 4, 178, 84, 185, 17, 225, 21, 29, 170, 58, 159, 132, 151, 65, 153, 142, 139, 228, 79, 192, 191, 92, 57, 174, 200, 27, 55, 194, 155, 40, 182, 187, 249, 202, 33, 215, 222, 133, 107, 83, 237, 229, 82, 128, 117, 100, 42, 151, 95, 18, 124, 36, 231, 20, 121, 156, 52, 190, 232, 131, 55, 177, 68, 193, 199, 88, 252, 121, 64, 56, 255, 220, 23, 188, 51, 155, 25, 79, 128, 122, 179, 208, 31, 35, 198, 246, 90, 185, 58, 227, 61, 119, 74, 171, 92, 77, 212, 203, 69, 243};
          text = CryptoHelper.DecryptString(data);
          // Here the argument fills {1}, not {0}. A null argument is formatted as an empty string
          // rather than throwing.
          text = string.Format(text, "MyDirect .NET", argument);
          break;

        case 7:
          data = new byte[] {35, 246, 91, 105, 0, 203, 161, 36, 174, 63, 40, 179, 230, 57, 196, 138, 245, 144, 216, 25, 129, 104, 131, 78, 4, 18, 209, 26, 103, 248, 244, 55, 13, 46, 187, 135, 212, 208, 11, 66, 92, 165, 226, 56, 92, 208, 24, 67, 187, 128, 173, 120, 90, 23, 98, 68, 0, 85, 11, 219, 73, 99, 64, 132, 37, 46, 223, 74, 234, 107, 59, 66, 45, 16, 71, 231, 1, 0, 142, 116, 2, 134, 113, 14, 180, 247, 180, 248};
          text = CryptoHelper.DecryptString(data);
          text = string.Format(text, argument, "MyDirect .NET");
          break;

        case 8:
          data = new byte[] {93, 17, 100, 138, 202, 245, 226, 186, 92, 31, 15, 114, 206, 86, 82, 158, 253, 201, 132, 214, 20, 146, 147, 132, 171, 76, 207, 121, 23, 82, 93, 195, 136, 76, 195, 245, 209, 84, 108, 208, 73, 105, 187, 47, 93, 14, 106, 126, 215, 139, 44, 247, 115, 170, 248, 241, 222, 26, 20, 246, 161, 105, 50, 184, 235, 67, 77, 204, 96, 116, 89, 83, 1, 63, 48, 68, 175, 215, 112, 193, 15, 96, 81, 15, 137, 140, 71, 67, 91, 131, 136, 67, 36, 127, 54, 150, 16, 182, 41, 137, 168, 94, 58, 205, 155, 191, 231, 180, 80, 146, 229, 185, 226, 244, 242, 194, 103, 115, 168, 39, 221, 1, 23, 208, 14, 127, 204, 12};
          text = CryptoHelper.DecryptString(data);
          text = string.Format(text, argument, "MyDirect .NET");
          break;

        case 9:
          data = new byte[] {31, 202, 82, 100, 41, 193, 88, 64, 88, 165, 22, 170, 244, 230, 35, 177, 173, 159, 157, 244, 186, 90, 200, 213, 173, 154, 19, 209, 146, 144, 37, 145, 82, 90, 76, 48, 142, 54, 30, 184, 23, 90, 71, 80, 17, 228, 230, 216, 135, 191, 200, 49, 99, 58, 188, 226, 60, 87, 202, 85, 115, 25, 181, 45};
          text = CryptoHelper.DecryptString(data);
          // Only one value is supplied, so the converted text may use {0} alone.
          text = string.Format(text, "MyDirect .NET");
          break;

        default:
          // Callers get null for any unrecognised id and must handle that case themselves.
          text = null;
          break;
      }

      return text;
    }
  }
}
