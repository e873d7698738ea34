/*
 * Provider that builds the Direct session, statement and LOB locator objects and answers fixed
 * type sizes. Two shared instances exist, one with the unicode flag off and one with it on, each
 * created on first request and returned on later calls; both pass true for the base direct flag.
 * File locators are not available through this provider.
 */
using System;

namespace JallaRel.Oracle
{
	internal class DirectClientProvider : ClientProvider
	{
		private static DirectClientProvider defaultInstance;
		
		private static DirectClientProvider unicodeInstance;
		
		private bool unicode;
		
		public DirectClientProvider(bool isUnicode, bool direct) : base(direct)
		{
			unicode = isUnicode;
		}
		
		public override void Initialize()
		{
		}
		
		public override ClientSession CreateSession()
		{
			return new  DirectSession(this);
		}
		
		public override ClientStatement CreateStatement(ClientSession session, bool prepare)
		{
			return new  DirectStatement(session);
		}
		
		public override LobLocator CreateLob(ClientSession session, LobKind kind, bool cache)
		{
			return new  DirectLobLocator(session, kind, cache);
		}
		
		public override LobLocator CreateFile(ClientSession session)
		{
			throw new  NotSupportedException();
		}
		
		/// <summary>
		/// Maps a type code to its fixed buffer size in bytes, e.g. 12 or 156 gives 7 and 187 gives
		/// 12; any code not listed returns 0.
		/// </summary>
		public override int GetFixedSize(int dataType)
		{
			switch (dataType)
			{
				case 2 :
				case 6 :
					return 22;
				case 12 :
				case 156 :
					return 7;
				case 102 :
				case 116 :
					return 2;
				case 112 :
				case 113 :
				case 114 :
				case 115 :
					return 90;
				case 187 :
					return 12;
				case 188 :
				case 232 :
					return 14;
				case 189 :
					return 5;
				case 190 :
					return 11;
				default :
					return 0;
			}
		}
		
		public override int GetClientVersion()
		{
			return 90200;
		}
		
		public override bool IsUnicode()
		{
			return unicode;
		}
		
		/// <summary>
		/// Built on the first call with unicode off; later calls return the same object.
		/// </summary>
		public static DirectClientProvider GetDefault()
		{
			if (defaultInstance != null)
			{
				return defaultInstance;
			}
			defaultInstance = new  DirectClientProvider(false, true);
			return defaultInstance;
		}
		
		public static DirectClientProvider GetUnicode()
		{
			if (unicodeInstance != null)
			{
				return unicodeInstance;
			}
			unicodeInstance = new  DirectClientProvider(true, true);
			return unicodeInstance;
		}
	}
}
