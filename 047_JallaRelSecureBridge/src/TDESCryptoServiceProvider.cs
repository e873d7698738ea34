/*
 * Connects the single-DES cipher from TCipher_1DES to the ICryptoTransform factory pattern: each
 * Create call returns a new encryptor or decryptor built from this provider, while InitializeKey
 * and Set_IV only assign the inherited Key and IV properties.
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

	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScDESCryptoServiceProvider")]
	public partial class TDESCryptoServiceProvider : TCipher_1DES
	{
		
		public override ICryptoTransform CreateEncryptor()
		{
			return new TDESEncryptor(this);
		}

		public override ICryptoTransform CreateDecryptor()
		{
			return new TDESDecryptor(this);
		}

		public void InitializeKey([In] Byte[] NewKey)
		{
			 this.Key = NewKey;
		}

		public void Set_IV([In] Byte[] NewIV)
		{
			IV = NewIV;
		}

		public TDESCryptoServiceProvider([DefaultParameterValue(null)] TProtection AProtection) : base(AProtection)
		{
		}
	}
}
