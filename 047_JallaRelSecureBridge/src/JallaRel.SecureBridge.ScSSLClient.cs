/*
 * Keeps an ordered list of cipher suite items and converts it two ways: to and from
 * comma-separated algorithm names through the AsString property, and to packed two-byte codes
 * through GetCipherSuites. Setting the text clears the list before parsing, so it replaces the
 * list rather than appending to it. A nested metaclass records the instance type and builds new
 * collections.
 */
namespace JallaRel.SecureBridge
{
	using System;
	using System.ComponentModel;
	using System.IO;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Text;
	using Borland.Delphi;
	using Borland.Vcl;
	using Borland.Vcl.Units;
	using JallaRel.SecureBridge.Units;

	[TUnitNameAttribute("JallaRel.SecureBridge.ScSSLClient")]
	public partial class TScSSLCipherSuites : TScCollection
	{
		internal String GetAsString()
		{
			int I;
			StringBuilder Builder = new StringBuilder();
			try
			{
				for (I = 0; I < base.Count; I++)
				{
					if (I > 0)
					{
						Builder.Append(',');
					}
					// Commas are written with no spaces, and SetAsString trims each name, so this
					// text reads back into the same list.
					Builder.Append((base.get_Items(I) as TScSSLCipherSuiteItem).AsString);
				}
				return Builder.ToString();
			}
			finally
			{
				TObjectHelper.Free(Builder);
			}
		}

		internal void SetAsString([In] String Value)
		{
			base.Clear();
			int Idx;
			int Len;
			TScSSLCipherAlgorithm Algorithm;
			String S = SysUtils.TrimRight(Value);
			// Len comes from the right-trimmed text, while searching and copying use Value with
			// 1-based positions, so a trailing comma or blank ends the loop: "A, " gives Len 2 and
			// yields only A.
			Len = S == null ? 0 : S.Length;
			if (Len != 0)
			{
				Idx = 0;
				if (Idx < Len)
				{
					do
					{
						int ClearIdx = Idx + 1;
						Idx = StrUtils.PosEx(",", Value, ClearIdx);
						// PosEx returns 0 when no comma is left, and Len + 1 makes the last name
						// run to the end: "A,B" gives A from position 1 with length 1, then B from
						// position 3 with length 4 - 3 = 1.
						if (Idx == 0)
						{
							Idx = Len + 1;
						}
						Algorithm = TCipherSuites.NameToCipherAlgorithm(TCipherSuites.CipherSuiteFamily.wj, SysUtils.UpperCase(SysUtils.Trim(Borland.Delphi.Units.System.Copy(Value, ClearIdx, (Idx - ClearIdx)))));
						(base.Add() as TScSSLCipherSuiteItem).CipherAlgorithm = Algorithm;
					}
					while (Idx < Len);
				}
			}
		}
		
		protected internal byte[] GetCipherSuites()
		{
			int I;
			byte[] Item = new byte[0];
			MemoryStream Stream = new MemoryStream(18);
			try
			{
				for (I = 0; I < base.Count; I++)
				{
					Item = TCipherSuites.GetCipherAlgorithmBytes(TCipherSuites.CipherSuiteFamily.wj, (base.get_Items(I) as TScSSLCipherSuiteItem).FCipherAlgorithm);
					// Only the first two bytes of each code are written, so the result is 2 ×
					// Count bytes in list order.
					Stream.Write(Item, 0, 2);
				}
				return Stream.ToArray();
			}
			finally
			{
				TObjectHelper.Free(Stream);
			}
		}

		[Browsable(false)]
		public String AsString
		{ 
			get
			{
				String result = this.GetAsString();
				return result;
			}
			[param: In]
			set
			{
				this.SetAsString(value);
			}
		}

		static TScSSLCipherSuites()
		{
			RuntimeHelpers.RunClassConstructor(typeof(ScSSLClient).TypeHandle);
		}

		public TScSSLCipherSuites(MarshalByRefObject AOwner, [TAliasTypeAttribute(typeof(TCollectionItem.CollectionItemClass))] TCollectionItem.CollectionItemClass ItemClass)
			: base(AOwner, ItemClass)
		{
		}
		
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class CipherSuitesClass : TScCollection.ScCollectionClass
		{
			public CipherSuitesClass()
			{
				this.FInstanceTypeHandle = typeof(TScSSLCipherSuites).TypeHandle;
				this.FClassParent = TScCollection.ScCollectionClass.Prototype;
			}

			public virtual Object CreateInstance(MarshalByRefObject AOwner, [TAliasTypeAttribute(typeof(TCollectionItem.CollectionItemClass))] TCollectionItem.CollectionItemClass ItemClass)
			{
				object _result = new TScSSLCipherSuites(AOwner, ItemClass);
				return _result;
			}

			static CipherSuitesClass()
			{
				Instance2 = new TScSSLCipherSuites.CipherSuitesClass();
				RuntimeHelpers.RunClassConstructor(typeof(TScSSLCipherSuites).TypeHandle);
			}
		}
	}
}
