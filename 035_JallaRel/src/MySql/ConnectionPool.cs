using JallaRel.Data;
using JallaRel.Util;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace JallaRel.MySql
{
    internal class ConnectionPool
    {
        private static System.Collections.Hashtable pools;
        private ConnectionPool()
        {
        }
        /// <summary>
        /// Returns the shared connection for this host, port, user and password, adding one
        /// reference for the caller. Each call should be matched by one ReleaseConnection.
        /// </summary>
        public static PooledConnection GetPooledConnection(string host, int port, string user, string password)
        {
            // The key is built from host, port, user and password, so a caller with a different
            // password for the same user does not share another caller's entry.
            string text = host + ":" + port + "@" + user + ":" + password;
            PooledConnection obj = (PooledConnection)(ConnectionPool.pools)[text];
            // This first check runs without the lock, so the common case of reusing a live
            // connection does not block.
            if (obj == null || obj.ReferenceCount() == 0)
            {
                lock (ConnectionPool.pools)
                {
                    // The lookup is repeated under the lock because another thread may have
                    // created the entry after the first check.
                    obj = (PooledConnection)(ConnectionPool.pools)[text];
                    // An entry whose reference count has reached zero is treated the same as a
                    // missing one.
                    if (obj == null || obj.ReferenceCount() == 0)
                    {
                        obj = new PooledConnection(host, port, user, password);
                        (ConnectionPool.pools)[text] = obj;
                    }
                }
            }
            // The reference is added after the lock is released. The count for a new entry is
            // therefore not raised while the lock is held.
            return obj.AddReference();
        }
        public static void ReleaseConnection(PooledConnection connection)
        {
            // The count is lowered first, so the zero check below sees this caller's release.
            connection.ReleaseReference();
            if (connection.ReferenceCount() == 0)
            {
                // The entry is found by the connection itself, as its key holds the password the
                // connection does not give back.
                lock (ConnectionPool.pools)
                {
                    foreach (System.Collections.DictionaryEntry entry in ConnectionPool.pools)
                    {
                        if (entry.Value == connection)
                        {
                            (ConnectionPool.pools).Remove(entry.Key);
                            break;
                        }
                    }
                }
            }
        }
        static ConnectionPool()
        {
            ConnectionPool.pools = new System.Collections.Hashtable();
        }
    }
}
