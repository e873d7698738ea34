/*
 * Abstract base for a database client session. It keeps the provider, the login user and connect
 * mode, a per-session cache of type handlers and the formatted server version. Subclasses supply
 * the transport work (open, commit, rollback, break, timeout, charset) and CreateTypeHandler,
 * which GetTypeHandler calls only when its cache has no entry. Overriders of Open should call the
 * base so GetUserName has the user and mode. Close empties the cached version so the next
 * GetServerVersion asks the subclass again.
 */
using System.Collections;

namespace JallaRel.Oracle
{
	internal abstract partial class ClientSession
	{
		private const int CacheLimit = 150;
		
		private readonly ClientProvider provider;
		
		private Hashtable typeHandlers;
		
		private string serverVersion;
		
		private OracleConnectMode connectMode;
		
		private string userName;
		
		private int cacheSize;
		
		public abstract void Commit();
		
		public abstract void Rollback();
		
		public abstract void Break();
		
		public virtual void Open(string user, string password, string host, string serviceName, int port, OracleConnectMode mode)
		{
			connectMode = mode;
			userName = user;
		}
		
		public abstract void Open(string user, string password, string host, string serviceName, int port, string connectAs);
		
		public virtual void Close()
		{
			serverVersion = "";
		}
		
		public TypeHandler GetTypeHandler(int dataType, int charsetForm)
		{
			TypeHandler handler;
			// Packs charsetForm into the high 16 bits and dataType into the low bits, e.g.
			// dataType 1 with charsetForm 2 gives 0x20001 (131073), so each pair gets its own
			// cache entry.
			int key = ((int)(charsetForm)) << 16 | dataType;
			if (typeHandlers == null)
			{
				// The table is created lazily, and on that first call the lookup is skipped
				// because it is empty.
				typeHandlers = new  Hashtable();
			}
			else
			{
				handler = (TypeHandler)(typeHandlers[key]);
				if (handler != null)
				{
					return handler;
				}
			}
			handler = CreateTypeHandler(dataType, charsetForm);
			typeHandlers[key] = handler;
			return handler;
		}
		
		public abstract TypeHandler CreateTypeHandler(int dataType, int charsetForm);
		
		internal abstract void SetConnection(OracleConnection owner);
		
		public ClientProvider GetProvider()
		{
			return provider;
		}
		
		public string GetServerVersion()
		{
			// An empty string, which Close stores, counts as not cached, so the version is fetched
			// and formatted again.
			if (serverVersion != null && serverVersion != "")
			{
				return serverVersion;
			}
			return serverVersion = OracleUtils.FormatVersion(GetServerVersionString());
		}
		
		public string GetUserName()
		{
			// Privileged connect modes report "SYS" whatever user name was passed to Open.
			if (connectMode == OracleConnectMode.SysDba || connectMode == OracleConnectMode.SysOper)
			{
				return "SYS";
			}
			return userName;
		}
		
		public abstract bool IsClosed();
		
		public abstract int GetTimeout();
		
		public abstract void SetTimeout(int value);
		
		public abstract int GetCharsetId();
		
		public abstract void SetCharsetId(int value);
		
		public abstract string GetServerVersionString();
	}
}
