namespace JallaRel.DbTools.QueryBuilder
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// The query builder that a query document or dialog embeds: the diagram of the statement's
	/// tables (DataDiagram) over the tabs that edit its clauses (TabbedQueryEditor). Both edit one
	/// SelectStatement; ContentChanged tells the host to regenerate the SQL text with SqlGenerator.
	/// </summary>
	public class QueryBuilderControl : UserControl
	{
		private readonly DataDiagramEditor dataDiagram = new DataDiagramEditor();
		private readonly TabbedQueryEditor queryEditor = new TabbedQueryEditor();
		private readonly Splitter splitter = new Splitter();
		private SelectStatement selectStatement = new SelectStatement();
		private SqlGenerator sqlGenerator = new SqlGenerator();
		private IDocument document;
		private int updateCount;
		private bool loading;

		public event EventHandler ContentChanged;

		public QueryBuilderControl()
		{
			queryEditor.Dock = DockStyle.Bottom;
			queryEditor.Height = 180;
			splitter.Dock = DockStyle.Bottom;
			dataDiagram.Dock = DockStyle.Fill;
			dataDiagram.QueryBuilder = this;
			Controls.Add(dataDiagram);
			Controls.Add(splitter);
			Controls.Add(queryEditor);
			dataDiagram.ContentChanged += delegate { queryEditor.SynchronizeContent(); OnContentChanged(); };
			queryEditor.ContentChanged += delegate { SynchronizeContent(); OnContentChanged(); };
			SelectStatement = selectStatement;
			SqlGenerator = sqlGenerator;
		}

		public DataDiagramEditor DataDiagram
		{
			get { return dataDiagram; }
		}

		public IDocument Document
		{
			get { return document; }
			set { document = value; }
		}

		/// <summary>True while a statement is being loaded into the diagram.</summary>
		public bool Loading
		{
			get { return loading; }
			set { loading = value; }
		}

		/// <summary>Set by every change of the query (but while loading); the host clears it when saved.</summary>
		public bool Modified { get; set; }

		public SelectStatement SelectStatement
		{
			get { return selectStatement; }
			set
			{
				selectStatement = value;
				dataDiagram.SelectStatement = value;
				queryEditor.SelectStatement = value;
				SynchronizeContent();
			}
		}

		public SqlGenerator SqlGenerator
		{
			get { return sqlGenerator; }
			set
			{
				sqlGenerator = value;
				queryEditor.SqlGenerator = value;
			}
		}

		public void BeginUpdate()
		{
			updateCount++;
		}

		public void EndUpdate()
		{
			if (updateCount > 0 && --updateCount == 0)
				SynchronizeContent();
		}

		/// <summary>Rebuilds the diagram and the clause editors from the statement.</summary>
		public void SynchronizeContent()
		{
			if (updateCount > 0 || selectStatement == null) return;
			loading = true;
			try
			{
				dataDiagram.BuildDiagram();
				queryEditor.SynchronizeContent();
			}
			finally
			{
				loading = false;
			}
		}

		protected virtual void OnContentChanged()
		{
			if (!loading)
				Modified = true;
			if (ContentChanged != null)
				ContentChanged(this, EventArgs.Empty);
		}
	}
}
