namespace JallaRel.DbTools
{
	#region HelpTopic Class

	/// <summary>
	/// Defines a help topic.
	/// </summary>
	public class HelpTopic
	{
		/// <summary>
		/// Declared as ulong, so the id can never be negative.
		/// </summary>
		private ulong topicId;
		/// <summary>
		/// The category to which this help topic belongs
		/// </summary>
		public string Category
		{
			get { return category; }
			set { category = value; }
		}
		private string name;

		private string category;
		/// <summary>
		/// The help topic name
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		/// <summary>
		/// An unique ULong key for the help topic
		/// </summary>
		public ulong TopicId
		{
			// HelpTopic does not enforce uniqueness; callers must keep ids distinct.
			get { return topicId; }
			set { topicId = value; }
		}
		#endregion
	}
}
