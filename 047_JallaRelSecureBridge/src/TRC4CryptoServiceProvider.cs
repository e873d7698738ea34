/*
 * Connects the RC4 stream cipher from TCipher_RC4 to the ICryptoTransform factory pattern. The
 * key-taking Create overloads store rgbKey on the provider itself, so the key stays in effect for
 * later parameterless calls. They only check rgbIV, since RC4 takes no IV.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace JallaRel.SecureBridge
{
	using Borland.Delphi;
	using Borland.Delphi.Units;
	using Borland.Vcl;
	using Borland.Vcl.Units;
	using JallaRel.SecureBridge.Units;

	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScRC4CryptoServiceProvider")]
	public partial class TRC4CryptoServiceProvider : TCipher_RC4
	{
		
		protected internal override void SetBlockSize([In] int Value)
		{
			 // Only 8 or 0 pass; any other size throws, and this override does not store an
			 // accepted value.
			 if (Value != 8 && Value != 0)
			{
				throw new EScError(System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SRC4ErrorBlockSize"));
			}
		}

		public override ICryptoTransform CreateEncryptor()
		{
			return new TRC4Encryptor(this);
		}

		public override ICryptoTransform CreateDecryptor()
		{
			return new TRC4Decryptor(this);
		}

		public override ICryptoTransform CreateEncryptor([In] Byte[] rgbKey, [In] Byte[] rgbIV)
		{
			ICryptoTransform result;
			// An IV longer than one byte is rejected; a null, empty or single-byte IV passes and
			// is not used further.
			if (((rgbIV != null) ? rgbIV.Length : 0) > 1)
			{
				throw new EScError(System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvalidIV"));
			}
			Key = rgbKey;
			result = CreateEncryptor();
			return result;
		}

		public override ICryptoTransform CreateDecryptor([In] Byte[] rgbKey, [In] Byte[] rgbIV)
		{
			ICryptoTransform result;
			if (((rgbIV != null) ? rgbIV.Length : 0) > 1)
			{
				throw new EScError(System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvalidIV"));
			}
			Key = rgbKey;
			result = CreateDecryptor();
			return result;
		}

		/// <summary>
		/// Same effect as assigning Key directly; Set_IV likewise only assigns IV.
		/// </summary>
		public void InitializeKey([In] Byte[] NewKey)
		{
			 this.Key = NewKey;
		}

		public void Set_IV([In] Byte[] NewIV)
		{
			IV = NewIV;
		}

		public TRC4CryptoServiceProvider([DefaultParameterValue(null)] TProtection AProtection) : base(AProtection)
		{
		}
	}
}
