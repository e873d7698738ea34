/*
 * Carries the object an event concerns and, optionally, the name of the changed property, for
 * DbObjectEventHandler subscribers.
 */
using System;

namespace JallaRel.DbTools
{
    public class DbObjectEventArgs : EventArgs
    {
        private object dbObject;
        /// <summary>
        /// Stays empty rather than null when the one-argument constructor is used.
        /// </summary>
        private string propertyName = "";

        public DbObjectEventArgs(object dbObject)
        {
            this.dbObject = dbObject;
        }

        public DbObjectEventArgs(object dbObject, string propertyName)
        {
            this.dbObject = dbObject;
            this.propertyName = propertyName;
        }

        public object DbObject
        {
            get { return dbObject; }
        }

        public string PropertyName
        {
            get { return propertyName; }
        }
    }
}
