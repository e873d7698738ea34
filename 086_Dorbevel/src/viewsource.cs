/*
 * Renders a link button that toggles a view-state flag on postback and, while the flag is set,
 * writes a source file's contents below the link as color-marked HTML. CreateChildControls builds
 * the link, its Click handler flips SourceVisible, OnPreRender relabels the link, and Render
 * streams the file line by line through EncodeLine. The flag persists in view state across
 * postbacks, while the link is rebuilt on each request.
 */
using System;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;

namespace Dorbevel
{
	public class ViewSource : Control, INamingContainer
	{
		private const string FontBlue = "<font color='blue'>";
		private const string FontGreen = "<font color='green'>";
		private const string FontRed = "<font color='red'>";
		private const string FontMaroon = "<font color='maroon'>";
		private const string TagStartExpression = "(?i)(?<x>(<))";
		private const string TagEndExpression = "(?i)(?<x>(>))";

		private bool _mappath = true;

		public bool MapPath
		{
			get { return _mappath; }
			set { _mappath = value; }
		}

		private string _srcfile;
		public string SourceFile
		{
			get {return _srcfile;}
			set {_srcfile = value;}
		}

		public bool SourceVisible {
			get {
				// A flag that was never set reads as false, so source starts hidden.
				if (ViewState["srcvisible"] != null) return (bool)ViewState["srcvisible"];
				else return false;
			}
			set {ViewState["srcvisible"] = value;}
		}

		private LinkButton _b;
		protected override void CreateChildControls()
		{
			// The link keeps no view state, so its text starts as "View Source" on every request.
			_b = new LinkButton();
			_b.Text = "View Source";
			_b.EnableViewState = false;
			_b.Click += new EventHandler(ToggledSourceView);
			Controls.Add(_b);
		}

		protected void ToggledSourceView(Object Sender, EventArgs e) {
			if (!SourceVisible) SourceVisible = true;
			else SourceVisible = false;
			Context.Trace.Write("srcview", "State Toggled");
		}


		/// <summary>
		/// Runs after the Click handler, so the label reflects the state just toggled.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			if (SourceVisible) _b.Text = "Hide Source";
		}

		protected override void Render(HtmlTextWriter writer)
		{
			// Throws before anything is written, so even the link is not rendered.
			if (_srcfile == null) throw new Exception("No SourceFile specified");
			base.Render(writer);
			if (SourceVisible)
			{
				StreamReader mySr;
				string MapToPath;

				// When MapPath is true, SourceFile is treated as a virtual path and resolved to a
				// physical one.
				if (_mappath) MapToPath = Context.Server.MapPath(_srcfile);
				else MapToPath = _srcfile;

				mySr = File.OpenText(MapToPath);

				string InputLine = mySr.ReadLine();
				writer.RenderBeginTag("pre");
				while (InputLine != null)
				{
					writer.Write(EncodeLine(InputLine));
					writer.Write("<br />");
					InputLine = mySr.ReadLine();
				}
				writer.RenderEndTag();
				mySr.Close();
			}
		}

		/// <summary>
		/// The steps run in order on text already changed by earlier ones: "&lt;div&gt;" becomes
		/// "&amp;ltdiv&amp;gt", then maroon wraps "&amp;ltdiv", then blue wraps the "&amp;lt"
		/// inside it and the "&amp;gt".
		/// </summary>
		protected string EncodeLine(string InputLine)
		{
			if (Regex.IsMatch(InputLine, TagStartExpression)) 
				InputLine = Regex.Replace(InputLine, TagStartExpression, "&lt");
			if (Regex.IsMatch(InputLine, TagEndExpression)) 
				InputLine = Regex.Replace(InputLine, TagEndExpression, "&gt");

			string FindExpression;
			string ReplExpression;

			//comments
			FindExpression = "(?<x>&lt!--(.*))";
			ReplExpression = "<font color='green'>${x}</font>";
			if (Regex.IsMatch(InputLine, FindExpression)) 
				InputLine = Regex.Replace(InputLine, FindExpression, ReplExpression);

			//elements
			FindExpression = "(?<x>&lt/\\w*)|(?<x>&lt\\w*)";
			ReplExpression = "<font color='maroon'>${x}</font>";
			if (Regex.IsMatch(InputLine, FindExpression)) 
				InputLine = Regex.Replace(InputLine, FindExpression, ReplExpression);

			//tag markers
			FindExpression = "(?<x>&lt/)|(?<x>&lt)|(?<x>&gt)";
			ReplExpression = "<font color='blue'>${x}</font>";
			if (Regex.IsMatch(InputLine, FindExpression)) 
				InputLine = Regex.Replace(InputLine, FindExpression, ReplExpression);

			//Var keyword
			FindExpression = "(?<x>(var))";
			ReplExpression = "<font color='blue'>${x}</font>";
			if (Regex.IsMatch(InputLine, FindExpression)) 
				InputLine = Regex.Replace(InputLine, FindExpression, ReplExpression);

			return InputLine;
		}

	}
}
