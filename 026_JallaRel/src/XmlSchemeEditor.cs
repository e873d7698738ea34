/*
 * Builds an XML-highlighting editor by loading a lexer scheme from the embedded resource "xml.xml"
 * into a new Parser and assigning it to the edit. Only the in-place editor applies the user's
 * options and follows their changes. Dispose unsubscribes whenever the option service is loaded.
 */
using System;
using System.IO;
using VelneNo.Syntax;
using JallaRel.DbTools;

internal class XmlSchemeEditor : TextEditorControl {
	public XmlSchemeEditor() : this(false) {}
	public XmlSchemeEditor(bool inplace) : base(inplace) {
		Parser parser = new Parser();
		StreamReader streamreader = null;
		try {
			streamreader = new StreamReader(GetType().Assembly.GetManifestResourceStream("xml.xml"));
			parser.LoadScheme(streamreader);
		}
		finally {
			if (streamreader != null)
				streamreader.Close();
		}

		syntaxEdit.Lexer = parser;
		if (inplace && ServiceManager.Options != null) {
			syntaxEdit.ApplyOptions();
			ServiceManager.Options.OptionsChanged += new EventHandler(OptionsChanged);
		}
	}

	void OptionsChanged(object sender, EventArgs e) {
		if (syntaxEdit != null)
			syntaxEdit.ApplyOptions();
	}

	protected override void Dispose(bool disposing) {
		if (ServiceManager.IsServiceLoaded(typeof(IOptionService)))
			ServiceManager.Options.OptionsChanged -= new EventHandler(OptionsChanged);
		base.Dispose(disposing);
	}
}
