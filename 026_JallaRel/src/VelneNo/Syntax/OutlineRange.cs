/*
 * Holds a range between two points together with an outline level, a text and a visibility flag.
 * The four-argument constructor marks the range visible, while the parameterless one leaves every
 * field at its default.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using VelneNo.Common;

namespace VelneNo.Syntax
{
	[Serializable()]
	public class OutlineRange : VelneNo.Common.Range, IOutlineRange
	{
        private string text;
		private bool visible;
		private int level;

		public OutlineRange()
		{
		}

		public OutlineRange(Point start, Point end, int level, string text) : base(start, end)
		{
			this.text = text;
			this.level = level; 
			this.visible = true;
		}
		public OutlineRange(Point start, Point end, int level, string text, bool visible) : base(start, end)
		{
			this.text = text;
			this.level = level; 
			this.visible = visible;
		}

		//IOutlineRange

        public string Text
        {
            get {return text;}
            set {text = value;}
        }
        /// <summary>
        /// Returns the same text as Text here, but it is virtual so subclasses can display
        /// something else.
        /// </summary>
        public virtual string DisplayText
		{
			get {return text;}
		}
		#region Members

		public virtual bool Visible 
		{
			get {return visible;}
			set {visible = value;}
		}

		public int Level 
		{
			get {return level;}
			set {level = value;}
		}
		#endregion
    }
}
