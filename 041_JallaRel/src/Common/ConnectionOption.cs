/*
 * Holds a named option value with a start and an end position, and exposes a length derived from
 * them.
 */
namespace JallaRel.Common
{
	internal class ConnectionOption
	{
		// Fields
		private string name;
		private string value;
		private int end;
		private int start;

		// Properties
		public string Name
		{
			get
			{
				return this.name;
			}
		}

		public string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}

		public int End
		{
			get
			{
				return this.end;
			}
			set
			{
				this.end = value;
			}
		}

		public int Start
		{
			get
			{
				return this.start;
			}
		}

		/// <summary>
		/// Length is end minus start minus one, and the setter inverts it: with start 10, setting
		/// Length 4 makes end 15, which reads back as 4.
		/// </summary>
		public int Length
		{
			get
			{
				return (this.end - this.start) - 1;
			}
			set
			{
				this.end = value + this.start + 1;
			}
		}
	}

}
