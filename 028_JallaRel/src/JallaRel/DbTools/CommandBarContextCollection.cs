/*
 * Holds command bar contexts whose names must be unique; a lookup by a missing name creates the
 * context through the owning CommandService.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools
{
	internal class CommandBarContextCollection : CollectionBase, ICommandBarContextCollection
	{
		private CommandService commandService;

		public CommandBarContextCollection(CommandService commandService)
		{
			this.commandService = commandService;
		}

		public int Add(ICommandBarContext context)
		{
			if (IndexOf(context.Name) > -1)
				throw new Exception(string.Format("Context {0} already exists.", context.Name));
			return List.Add(context);
		}

		/// <summary>
		/// Linear search on exact name; returns the first match or -1.
		/// </summary>
		private int IndexOf(string name)
		{
			int ind = -1;
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Name == name)
				{
					ind = i;
					break;
				}
			}
			return ind;
		}

		public ICommandBarContext this[int index]
		{
			get 
			{
				return (ICommandBarContext)List[index];
			}
		}

		public ICommandBarContext this[string name]
		{
			get
			{
				int ind = IndexOf(name);
				if (ind > -1)
					return this[ind];
				// A missing name is not an error here: the context is created, appended and
				// returned.
				return Add(name);
			}
		}
		
		public ICommandBarContext Add(string name)
		{
			if (IndexOf(name) > -1)
				throw new Exception(string.Format("Context {0} already exists.", name));
			ICommandBarContext context = commandService.CreateContext(name, this);
			List.Add(context);
			return context;
		}

		public void Remove(ICommandBarContext context)
		{
			// The base list's Remove throws ArgumentException when the context is not present.
			List.Remove(context);
		}
	}
}
