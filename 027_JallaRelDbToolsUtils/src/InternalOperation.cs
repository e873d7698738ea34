/*
 * Pairs an operation name, usually one of the node constants below, with the EventArgs describing
 * it; both are fixed at construction and exposed read-only.
 */
using System;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Utils
{
	public class InternalOperation
	{
		#region constants

		public const string NodeAddedOperation="NodeAdded";
		public const string NodeDeletedOperation="NodeDeleted";
		public const string NodeChangedOperation="NodeChanged";
		public const string NodeChildrenRemovedOperation="NodeChildrenRemoved";
		public const string NodeMovedOperation="NodeMovedOperation";
		#endregion
		#region fields
		private string name;
		private EventArgs args;
		#endregion
		#region ctor
		public InternalOperation(string name,EventArgs args)
		{
			this.name=name;
			this.args=args;
		}
		#endregion
		#region properties
		public string Name
		{get{return name;}}
		public EventArgs Args
		{get{return args;}}
		#endregion
	}
}
