/*
 * Text document specialised for XML, with its own icon, editor choice and file filter.
 */
using System;
using System.Collections;

using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	public class XmlTextDocument : TextDocument
	{
		public XmlTextDocument(string moniker, IHierarchy hierarchy, INode item, bool isNew)
			: base(moniker, hierarchy, item)
		{
			// New documents get an XML declaration line written straight into the editor. Modified
			// is then cleared so that seed text does not count as an edit, and IsNew is set again.
			if (isNew)
			{
				((ITextEditor)Views["Text"].Control).Text =
					"<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Environment.NewLine;
				SetModified(false);
				IsNew = true;
			}
		}

		protected override string EditorType
		{
			get
			{
				// Every IDE type but one gets the XML editor; that one falls back to the plain
				// text editor.
				if (ServiceManager.Shell.IdeType != "BDS") return "XmlEditor";
				return base.EditorType;
			}
		}

		public override int ImageId
		{
			get
			{
				return 140;
			}
		}

		public override void GetFormatList(System.Collections.IList formatList, ref int currentFormatIndex)
		{
			// The base inserts the text filter at index 0, and the XML filter inserted afterwards
			// pushes it to index 1 and becomes the selected format.
			base.GetFormatList(formatList, ref currentFormatIndex);
			formatList.Insert(0, GlossaryRes.XmlFileFilter);
			currentFormatIndex = 0;
		}
	}
}
