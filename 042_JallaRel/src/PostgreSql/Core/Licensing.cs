// Stands in for the product's licence data and its encoded-message decoder, which the tree lacks.
// The licence check stays in force: no licence is ever found, every check refuses, and no hidden
// message is decoded.
using System;
using System.ComponentModel;

namespace JallaRel.PostgreSql
{
	internal static class LicenseCheck
	{
		public static void Initialize()
		{
		}

		public static void CheckRedistribute()
		{
			throw new LicenseException(typeof(PgSqlConnection));
		}
	}

	internal sealed class JallaRelLicenseProvider : LicenseProvider
	{
		private static readonly JallaRelLicenseProvider instance = new JallaRelLicenseProvider();

		public static JallaRelLicenseProvider GetInstance()
		{
			return instance;
		}

		/// <summary>No licence data stands in the tree: no licence is given.</summary>
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			if (allowExceptions)
				throw new LicenseException(type, instance);
			return null;
		}

		public void CheckLicense(LicenseContext context, Type type, bool allowExceptions)
		{
			GetLicense(context, type, null, true);
		}
	}

	internal abstract class ProductLicense : License
	{
		public abstract string GetErrorMessage();
	}

	/// <summary>Gives the encoded bytes back undecoded (as Base64 text).</summary>
	internal static class ByteStringDecoder
	{
		public static string Decode(byte[] message)
		{
			return Convert.ToBase64String(message);
		}
	}
}
