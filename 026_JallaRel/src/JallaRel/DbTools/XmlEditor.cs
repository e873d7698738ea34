/*
 * Builds a TextEditor whose lexer is a Parser loaded from the embedded resource named xml.xml. In
 * in-place mode, when the option service exists, it applies the options at once and reapplies them
 * on every OptionsChanged event. Dispose detaches that handler only when the option service is
 * still loaded.
 */
using System;
using System.IO;
using System.Windows.Forms;

using JallaRel.Common;
using VelneNo.Syntax;
using VelneNo.Editor;

namespace JallaRel.DbTools
{
	internal class XmlEditor : TextEditor
	{
		public XmlEditor() : this(false)
		{
		}

		public XmlEditor(bool inplace) : base(inplace)
		{
			Parser xmlParser = new Parser();

			StreamReader reader = null;
			try
			{
				// A missing resource gives a null stream, and the StreamReader constructor then
				// throws.
				reader = new StreamReader(this.GetType().Assembly.GetManifestResourceStream("xml.xml"));
				xmlParser.LoadScheme(reader);
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}

			syntaxEdit.Lexer = xmlParser;

			if (inplace && ServiceManager.Options != null)
			{
				syntaxEdit.ApplyOptions();

				ServiceManager.Options.OptionsChanged += 
					new EventHandler(Options_OptionsChanged);
			}
		}

		private void Options_OptionsChanged(object sender, EventArgs e)
		{
			if(syntaxEdit != null)
			{
				syntaxEdit.ApplyOptions();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (ServiceManager.IsServiceLoaded(typeof(IOptionService)))
			{
				ServiceManager.Options.OptionsChanged -=
					new EventHandler(Options_OptionsChanged);
			}

			base.Dispose (disposing);
		}
	}
}
