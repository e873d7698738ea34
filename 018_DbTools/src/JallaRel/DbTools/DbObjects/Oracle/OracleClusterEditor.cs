using System;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Oracle;
using System.Windows.Forms;
using JallaRel.DbTools;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Summary description for OracleClusterEditor.
	/// </summary>
	internal class OracleClusterEditor : OracleTableEditor
	{
		private TabPage partitionsTabPage;

		public OracleClusterEditor() : base()
		{
			#region Designer generated code
			
			//This call is required by the Windows.Form Designer.
			InitializeComponent();
			//This call is required by the localization software.
			InitResource();
			// The options page is removed and added again so it goes through the AddTab override
			// below, which puts it at position 1, right after the General tab.
			RemoveTab(partitionsTabPage);
			AddTab(partitionsTabPage);
			RemoveTab(tpIndexes);
			RemoveTab(tpConstraints);
			RemoveTab(tpPartition);
			tpGeneral.ImageIndex = DbTools.ServiceManager.ImageRepository.GetImageIndex(
				34);
			tpGeneral.Tag = DbTools.HelpKeywords.ClusterEditorGeneral;
			partitionsTabPage.ImageIndex = DbTools.ServiceManager.ImageRepository.GetImageIndex(
				119);
			partitionsTabPage.Tag = DbTools.HelpKeywords.ClusterEditorAdvanced;

			#endregion Designer generated code

			// The options page is served by OracleClusterOptionsEditorPage; InternalIndexChange
			// relies on finding that page here.
			this.editorPages.Add(partitionsTabPage, 
				typeof(DbObjects.OracleClusterOptionsEditorPage));
			noColumnsText = OracleSR.ClusterMustHaveColumn;
			tableMenuName = OracleSR.ClusterMenu;
			identForComment = 0;

			//В кластере нет комментариев для столбцов, поэтому переопределяем названия сообщений
			objectCreated = OracleSR.OracleClusterEditor_ClusterCreated;
			objectAltered = OracleSR.OracleClusterEditor_ClusterAltered;
		}

		/// <summary>
		/// Кластер можно добавить ключ только в случае, если он индексированный, а не
		/// хэшированный, иначе - ниже
		/// </summary>
		protected override bool CanAddIndex
		{
			get
			{
				// A hash cluster takes no key, and an indexed cluster takes at most one, so adding
				// is offered only while none exists.
				return base.CanAddIndex && !LocalCluster.IsHash &&
					(LocalCluster.Indexes.Count == 0);
			}
		}

		/// <summary>
		/// Редактируем ключ только в случае, если он есть
		/// </summary>
		protected virtual bool CanEditIndex
		{
			get
			{
				return LocalCluster.Indexes.Count > 0;
			}
		}

		private OracleCluster LocalCluster
		{
			get
			{
				return LocalObject as OracleCluster;
			}
		}

		/// <summary>
		/// Столбец можно добавлять, только если кластер не создан
		/// </summary>
		protected override bool CanAddColumn()
		{
			// Columns can only be changed while the cluster is not yet created in the database.
			return LocalObject.IsNotCreated && base.CanAddColumn();
		}

		/// <summary>
		/// Столбец можно удалить, только если кластер не создан
		/// </summary>
		protected override bool CanDropColumn()
		{
			return LocalObject.IsNotCreated && base.CanDropColumn();
		}


		/// <summary>
		/// Переопределяется для вызова нужного метода страницы опций
		/// </summary>
		protected override void ModifyIndex()
		{
			InternalIndexChange(false);
		}

		/// <summary>
		/// Переопределяется для вызова нужного метода страницы опций
		/// </summary>
		protected override void AddIndex()
		{
			InternalIndexChange(true);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// The column list and grid move up by 28 pixels and the grid grows by the same amount,
			// so its bottom edge stays where it was.
			lbColumns.Top -= 28;
			dgColumns.Top -= 28;
			dgColumns.Height += 28;
		}

		public override void RefreshColumns()
		{			
			base.RefreshColumns();
			// A cluster column has no comment, primary key, nullability or default, so these grid
			// columns are hidden each time the grid is refreshed.
			dgColumnsView.Columns[colComment.ColumnName].Visible = false;
			dgColumnsView.Columns[colPrimary.ColumnName].Visible = false;						
			dgColumnsView.Columns[colNullable.ColumnName].Visible = false;
			dgColumnsView.Columns[colDefault.ColumnName].Visible = false;

		}

		protected override void AddTab(TabPage page)
		{
			// The index, constraint and partition pages never apply to a cluster, so AddTab
			// ignores them even if the base class adds them again.
			if(page == tpPartition ||
				page == tpIndexes ||
				page == tpConstraints)
			{
				return;
			}
			else if(page == partitionsTabPage)
			{
				tabControl.TabPages.Insert(1, page);
			}
			else
			{
				base.AddTab(page);
			}
		}

		protected override void BeforeApplyChanges()
		{
			base.BeforeApplyChanges();
			// A hash cluster keeps no key, so any key left from when the cluster was indexed is
			// dropped before the changes are applied.
			if (((OracleCluster)localObject).IsHash)
			{
				((OracleCluster)localObject).Indexes.Clear();
			}
		}

		#region Private Methods

		/// <summary>
		/// The options page is made current first, and then its EditIndex opens the key editor;
		/// true adds a key, false modifies the existing one.
		/// </summary>
		private void InternalIndexChange(bool insert)
		{
			//эмулируем добавление страницы на стек
			OnTabPageChanged(partitionsTabPage);

			//добавляем/модифицируем индекс
			((OracleClusterOptionsEditorPage)editorPages[partitionsTabPage]).
				EditIndex(insert);
		}

		#endregion Private Methods

		#region Designer generated code

		/// <summary>
		/// Do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.partitionsTabPage = new TabPage();
			this.partitionsTabPage.SuspendLayout();
			this.tabControl.SuspendLayout();
			gbType.Visible = false;
			gbType.Enabled = false;
			lbType.Visible = false;
			// 
			// tabControl
			// 
			this.tabControl.TabPages.Add(this.partitionsTabPage);
			// 
			// partitionsTabPage
			// 
			this.partitionsTabPage.Size = new System.Drawing.Size(398, 269);
			this.partitionsTabPage.TabIndex = 4;
			// 
			// lbComment
			// 
			this.lbComment.Visible = false;
			// 
			// edComment
			// 
			this.edComment.Visible = false;
			// 
			// OracleClusterEditor
			// 
			this.Name = "OracleClusterEditor";
			this.tabControl.ResumeLayout(false);
			this.partitionsTabPage.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void InitResource()
		{
			this.lbColumns.Text = OracleObjectEditorsRes.OracleClusterEditor_lbColumnsText;
			this.partitionsTabPage.ToolTip = OracleObjectEditorsRes.OracleClusterEditor_tpAdvancedToolTip;
			this.partitionsTabPage.Title = OracleObjectEditorsRes.OracleClusterEditor_tpAdvancedTitle;
		}

		#endregion Designer generated code
	}
}
