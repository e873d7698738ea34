/*
 * Keeps the connection pools created for one set of pool options and trims them on a timer.
 * GetOrCreatePool hands out a pool for given connection options and remembers it only through a
 * weak reference. AddPool puts a pool into the strongly held active list that the timer and Clear
 * work on. On each timer tick, PruneConnectionPools takes a copy of the active list, returns
 * emancipated connections to their pool, removes idle or unusable ones, dooms extra ones, and
 * shuts down and drops pools that hold none. Both lists are ArrayLists guarded by locking on the
 * list object itself.
 */
using System;
using System.Collections;
using System.Threading;

namespace JallaRel.Common
{
    internal class DbConnectionPoolGroup
    {
        /// <summary>
        /// Due time of the prune timer in milliseconds: the first prune runs 60 000 ms after
        /// construction.
        /// </summary>
        const int _connectionMaxSilence = 60 * 1000;
        /// <summary>
        /// Period of the prune timer: after the first run, pruning repeats every 30 000 ms.
        /// </summary>
        const int _timerStart = 30 * 1000;
        /// <summary>
        /// Bounds for the interval that Clear hands to each pool; Random.Next excludes the upper
        /// bound, so the values fall between 10 000 and 39 999.
        /// </summary>
        const int _randomMin = 10 * 1000;
        const int _randomMax = 4 * 10 * 1000;

        /// <summary>
        /// The generator is shared and uses a fixed seed, so the sequence of Clear intervals is the
        /// same in every process run.
        /// </summary>
        static readonly Random RandomCotovelo = new Random(934265);

        readonly DbConnectionPoolOptions _connectionPoolOptions;
        readonly DbConnectionFactory _connectionFactory;
        /// <summary>
        /// Holds WeakReference entries, so a pool recorded here can still be collected once nothing
        /// else refers to it.
        /// </summary>
        readonly ArrayList _deactivatedPools;
        /// <summary>
        /// Holds pools strongly; only the pools in this list are cleared by Clear, found by
        /// FindPoolByOptions and visited by the timer.
        /// </summary>
        readonly ArrayList _activatedPools;
        readonly Timer _timer;

        /// <summary>
        /// Nonzero while a prune pass is running; a tick that sees it nonzero skips its work.
        /// </summary>
        int _inAction;

        public DbConnectionPoolGroup(DbConnectionFactory connectionFactory, DbConnectionPoolOptions poolOptions)
        {
            _connectionPoolOptions = poolOptions;
            _connectionFactory = connectionFactory;
            _deactivatedPools = new ArrayList();
            _activatedPools = new ArrayList();

            // The timer starts here, so pruning ticks begin even before any pool is added.
            _timer = CreateTimer();
        }

        public DbConnectionPoolOptions PoolOptions
        {
            get { return _connectionPoolOptions; }
        }

        public void Clear()
        {
            lock (_activatedPools)
            {
                foreach (var item in _activatedPools)
                {
                    var poolToClean = (DbConnectionPool) item;
                    // Each pool gets its own draw, so pools in the group receive different
                    // intervals.
                    int randomInterval = RandomCotovelo.Next(_randomMin, _randomMax);
                    poolToClean.Clear(randomInterval);
                }
            }
        }

        Timer CreateTimer()
        {
            var callback = new TimerCallback(PruneConnectionPools);
            return new Timer(callback, null, _connectionMaxSilence, _timerStart);
        }

        internal object CreateConnection(DbConnectionPool pool)
        {
            return _connectionFactory.Create(pool, pool.ConnectionOptions);
        }

        internal bool IsConnectionReusable(object connection)
        {
            // The cast throws InvalidCastException when the object is not a DbConnectionInternal.
            return _connectionFactory.IsConnectionReusable((DbConnectionInternal)connection);
        }

        internal void DisposeConnection(object poolObject)
        {
            try
            {
                // The as cast skips objects of other types, and any exception thrown by Dispose is
                // swallowed so cleanup of the pool carries on.
                var connection = poolObject as DbConnectionInternal;
                connection?.Dispose();
            }
            catch 
            {
                // ignored
            }
        }
        internal DbConnectionPool FindPoolByOptions(DbConnectionOptions dbConnectionOptions)
        {
            DbConnectionPool[] poolsActivated;
            // Copies the list under the lock and compares outside it, so Equals on the options
            // never runs while the lock is held; the first pool with equal options wins, and null
            // means none matched.
            lock (_activatedPools)
            {
                poolsActivated = new DbConnectionPool[_activatedPools.Count];
                _activatedPools.CopyTo(poolsActivated, 0);
            }
            foreach (var pool in poolsActivated)
            {
                if (pool.ConnectionOptions.Equals(dbConnectionOptions))
                {
                    return pool;
                }
            }
            return null;
        }

        internal DbConnectionPool GetOrCreatePool(DbConnectionOptions dbConnectionOptions)
        {
            // Lookup and insertion share one lock, so two callers with equal options cannot both
            // miss and then add separate pools. A live matching entry is returned; otherwise a new
            // pool is created, recorded only by weak reference, and returned without joining the
            // active list, which only AddPool fills.
            lock (_deactivatedPools)
            {
                foreach (var item in _deactivatedPools)
                {
                    var weakReference = (WeakReference)item;
                    if (weakReference.IsAlive)
                    {
                        try
                        {
                            // Target can become null after IsAlive returned true if a collection
                            // happens in between, hence the null check.
                            var pool = (DbConnectionPool)weakReference.Target;
                            if (pool != null &&
                                pool.ConnectionOptions.Equals(dbConnectionOptions))
                            {
                                return pool;
                            }
                        }
                        catch 
                        {
                            // ignored
                        }
                    }
                }
                DbConnectionPool newObj = new DbConnectionPool(this, dbConnectionOptions);
                _deactivatedPools.Add(new WeakReference(newObj));
                return newObj;
            }
        }

        void PruneConnectionPools(object state)
        {
            // The counter is checked before work starts and restored in finally, so a pass that
            // throws does not block later ticks.
            if (_inAction == 0)
            {
                Interlocked.Increment(ref _inAction);

                try
                {
                    DbConnectionPool[] poolsActivated;
                    lock (_activatedPools)
                    {
                        poolsActivated = new DbConnectionPool[_activatedPools.Count];
                        _activatedPools.CopyTo(poolsActivated, 0);
                    }

                    foreach (var pool in poolsActivated)
                    {
                        PruneConnectionPool(pool);
                        // A pool whose TotalCount fell to zero after pruning is dropped only if
                        // Shutdown reports success, and that decision is made under the list lock
                        // so AddPool and Clear see a consistent list.
                        if (pool.TotalCount == 0)
                        {
                            lock (_activatedPools)
                            {
                                if (pool.Shutdown())
                                {
                                    _activatedPools.Remove(pool);
                                }
                            }
                        }
                    }
                    lock (_deactivatedPools)
                    {
                        // The index advances only when an entry is kept, because RemoveAt shifts
                        // the next entry into slot i; this is how dead references are dropped.
                        for (var i = 0; i < _deactivatedPools.Count;)
                        {
                            var weakReference = (WeakReference) _deactivatedPools[i];
                            if (!weakReference.IsAlive)
                            {
                                _deactivatedPools.RemoveAt(i);
                            }
                            else
                            {
                                i++;
                            }
                        }
                    }
                }
                finally
                {
                    Interlocked.Decrement(ref _inAction);
                }
            }
        }

        void PruneConnectionPool(DbConnectionPool pool)
        {
            var objs = pool.Objects;
            lock (objs)
            {
                // Walks the pool's own object list under its lock and hands emancipated
                // connections back: after being detached from a transaction, poolable ones go
                // through PutObject and the others through RemoveObject.
                for (var i = 0; i < objs.Count;)
                {
                    var connection = (DbConnectionInternal)objs[i];
                    if (connection.IsEmancipated)
                    {
                        connection.TransactionDeattach(null);
                        if (connection.CanBePooled)
                        {
                            if (!pool.PutObject(connection))
                            {
                                // The index is not advanced here, so the next iteration reads
                                // whatever object now sits at slot i.
                                continue;
                            }
                        }
                        else
                        {
                            pool.RemoveObject(connection);
                            continue;
                        }
                    }
                    i++;
                }
            }

            int obj_cnt;
            int idle_connection_time;
            int nRefTime;
            int doomCount;
            // Reads the counters that steer the idle scan: obj_cnt and nRefTime go to PeekObject,
            // idle_connection_time is the cutoff, and doomCount is how many connections this pass
            // should get rid of.
            pool.EnqueueStatistics(out obj_cnt, out idle_connection_time, out nRefTime, out doomCount);

            int poolCount = pool.Count;
            int removedCount = 0;
            // The count is taken once, so at most that many objects are peeked even if the pool
            // changes meanwhile; a null peek ends the scan early.
            for (int i = 0; i < poolCount; i++)
            {
                object obj;
                int objectTime;
                if ((obj = pool.PeekObject(obj_cnt, nRefTime, out objectTime)) == null)
                {
                    break;
                }
                // An object whose time is at or below the cutoff is removed. With a cutoff of 700,
                // objectTime 500 gives -200, so it is removed; 900 gives 200, so it is kept if it
                // is still reusable.
                if ((objectTime - idle_connection_time) <= 0)
                {
                    pool.RemoveObject(obj);
                    removedCount++;
                }
                else if (IsConnectionReusable(obj))
                {
                    pool.PutObject(obj, objectTime);
                }
                else
                {
                    pool.RemoveObject(obj);
                    removedCount++;
                }
            }
            // Removals already made count against doomCount: doomCount 5 with removedCount 2 gives
            // three DoomObject calls, and with removedCount 5 or more none are made.
            if (removedCount < doomCount)
            {
                doomCount -= removedCount;
                for (int j = 0; j < doomCount; j++)
                {
                    pool.DoomObject();
                }
            }
            pool.PoolValidated();
        }

        /// <summary>
        /// Makes a pool visible to Clear, FindPoolByOptions and the timer's pruning.
        /// </summary>
        internal void AddPool(DbConnectionPool pool)
        {
            lock (_activatedPools)
            {
                _activatedPools.Add(pool);
            }
        }
    }
}
