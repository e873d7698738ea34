/*
 * Declares an event-handler delegate that takes a sender and plain EventArgs.
 */
using System;

namespace JallaRel.DbTools
{
   public delegate void HierarchyHandler(object sender, EventArgs e);
}
