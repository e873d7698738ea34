using System;

using System.Drawing;
using VelneNo.Common;

namespace VelneNo.Syntax
{
	/// <summary>
	/// It contains offset and id of the snippet
	/// </summary>
	public class SnippetRange : Range
	{
        /// <summary>
        /// It contains id of the snippet.
        /// </summary>
        private string _snippetId;

        /// <summary>
        /// Tooltip of the snippet range.
        /// </summary>
        private string _tooltip;

        /// <summary>
        /// Indicates whether the text within the range is editable.
        /// </summary>
        private bool _isEditable;

		/// <summary>
		/// Constructor
		/// </summary>
        public SnippetRange ( Point start, Point end, string id, string tooltip, bool isEditable )
			: base ( start, end )
		{
			// The id and tooltip are stored as given, with no null or empty check, so callers
			// reading Id or Tooltip must allow for null.
			_snippetId = id;
            _tooltip = tooltip;
            _isEditable = isEditable;
		}

        /// <summary>
        /// Identity of the snippet range.
        /// </summary>
        public string Id
        {
            get { return _snippetId; }
            set { _snippetId = value; }
        }

        /// <summary>
        /// Tooltip of the snippet.
        /// </summary>
        public string Tooltip
        {
            get { return _tooltip; }
            set { _tooltip = value; }
        }

        /// <summary>
        /// Indicates whether the text within the range is editable.
        /// </summary>
        public bool IsEditable
        {
            get { return _isEditable; }
            // Editability can be changed after construction; setting it only updates this flag and
            // does not touch the range's start or end.
            set { _isEditable = value; }
        }
	}
}
