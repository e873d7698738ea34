/*
 * Design-time notification hook for the Oracle components. When a designer inserts an item of one
 * of the listed Oracle types, it is remembered in FItem. The connection property name is later
 * chosen from that remembered item, and connection lists are built as TOraConnectionList.
 */
using System;
using System.ComponentModel.Design;
using IDesigner = Borland.Vcl.Design.IDesigner;
using Borland.Vcl;
using Borland.Vcl.Design;
using JallaRel.Dac.Design;

namespace JallaRel.Odac.Design
{
	public class TOraDesignNotification : TDADesignNotification
	{
		public override void ItemInserted(IDesigner ADesigner, MarshalByRefObject AItem)
		{
			if (AItem != null)
			{
				// Other items leave FItem unchanged, so a later name lookup uses the last matching
				// insert.
				if ((AItem as TOraDataSet) != null || (AItem as TOraScript) != null ||
					(AItem as TOraAlerter) != null || (AItem as TOraLoader) != null ||
					(AItem as TOraErrorHandler) != null || (AItem as TOraDataSource) != null ||
					(AItem as TCustomOraPackage) != null || (AItem as TOraTransaction) != null ||
					(AItem as TOraQueue) != null || (AItem as TOraQueueTable) != null ||
					(AItem as TOraQueueAdmin) != null || (AItem as TOraTrace) != null ||
					(AItem as TOraSQL) != null || (AItem as TOraMetaData) != null)
				{
					FItem = AItem;
				}
			}
		}

		public override TDAConnectionList CreateConnectionList()
		{
			TDAConnectionList Result = new TOraConnectionList();
			return Result;
		}

		public override string GetConnectionPropertyName()
		{
			string Result = null;

			// A transaction links through DefaultSession; every other remembered item, including
			// none, links through Session.
			if (FItem is TOraTransaction) // Instance of TOraTransaction
				Result = "DefaultSession";
			else
				Result = "Session";

			return Result;
		}
	}
}
