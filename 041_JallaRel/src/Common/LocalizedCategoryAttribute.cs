/*
 * Attribute storing one category string that anyone can read, while only derived classes can write
 * it, through CategoryValue, which shares the same field.
 */
using System;

using System.ComponentModel;

namespace JallaRel.Common
{
	// Category attribute object
	public class LocalizedCategoryAttribute : Attribute
	{
		// Fields
		private string category;

		// Properties
		public virtual string Category
		{
			get
			{
				return this.category;
			}
		}

		protected string CategoryValue
		{
			get
			{
				return this.category;
			}
			set
			{
				this.category = value;
			}
		}
	}

}
