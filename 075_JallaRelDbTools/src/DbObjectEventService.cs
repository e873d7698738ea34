/*
 * Lets code announce that a database object changed, was deleted or had its children invalidated,
 * and passes each announcement on to the subscribers of the matching event. Callers use the On
 * methods. Each one wraps the object, plus a property name for the two-argument change overload,
 * in a new DbObjectEventArgs and invokes the delegate with the service itself as sender.
 * Subscribers are held in three private delegate fields, which the custom event accessors combine
 * and remove under a lock on the instance. When no handler is attached, the On methods do nothing.
 */
namespace JallaRel.DbTools
{
    public delegate void DbObjectEventHandler(object sender, DbObjectEventArgs e);

    public interface IDbObjectEventService
    {
        void OnChildrenInvalidated(object dbObject);
        void OnDbObjectChanged(object dbObject);
        void OnDbObjectChanged(object dbObject, string propertyName);
        void OnDbObjectDeleted(object dbObject);

        event DbObjectEventHandler ChildrenInvalidated;
        event DbObjectEventHandler DbObjectChanged;
        event DbObjectEventHandler DbObjectDeleted;

    }

    internal class DbObjectEventService : IDbObjectEventService
    {
        private DbObjectEventHandler childrenInvalidated;
        private DbObjectEventHandler dbObjectChanged;
        private DbObjectEventHandler dbObjectDeleted;

        public void OnChildrenInvalidated(object dbObject)
        {
            if (childrenInvalidated != null)
                childrenInvalidated(this, new DbObjectEventArgs(dbObject));
        }

        public void OnDbObjectChanged(object dbObject)
        {
            if (dbObjectChanged != null)
                dbObjectChanged(this, new DbObjectEventArgs(dbObject));
        }

        /// <summary>
        /// Handlers see PropertyName exactly as passed here, while the one-argument overload leaves
        /// it empty.
        /// </summary>
        public void OnDbObjectChanged(object dbObject, string propertyName)
        {
            if (dbObjectChanged != null)
                dbObjectChanged(this, new DbObjectEventArgs(dbObject, propertyName));
        }

        public void OnDbObjectDeleted(object dbObject)
        {
            if (dbObjectDeleted != null)
                dbObjectDeleted(this, new DbObjectEventArgs(dbObject));
        }

        public event DbObjectEventHandler ChildrenInvalidated
        {
            add
            {
                // Locking the instance keeps concurrent subscribe and unsubscribe calls from
                // losing each other's changes to the shared delegate field.
                lock (this)
                {
                    childrenInvalidated += value;
                }
            }
            remove
            {
                lock (this)
                {
                    childrenInvalidated -= value;
                }
            }
        }

        public event DbObjectEventHandler DbObjectChanged
        {
            add
            {
                lock (this)
                {
                    dbObjectChanged += value;
                }
            }
            remove
            {
                lock (this)
                {
                    dbObjectChanged -= value;
                }
            }
        }

        public event DbObjectEventHandler DbObjectDeleted
        {
            add
            {
                lock (this)
                {
                    dbObjectDeleted += value;
                }
            }
            remove
            {
                lock (this)
                {
                    dbObjectDeleted -= value;
                }
            }
        }

    }
}
