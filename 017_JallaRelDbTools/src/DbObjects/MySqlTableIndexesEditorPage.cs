/*
 * Adjusts the inherited index grid for the MySQL table editor: the constructor passes the editor
 * to the base page, then InitializeComponent gives the grid an accessible name, the table role and
 * a 640 by 386 size, all between BeginInit/EndInit and a layout suspend/resume pair.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.CommonRes;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

using JallaRel.XData;
using JallaRel.XEditors;
using JallaRel.XGrid;

namespace JallaRel.DbTools.DbObjects
{
	internal class MySqlTableIndexesEditorPage : DbTableIndexesEditorPage
  {
    private IContainer components = null;

    public MySqlTableIndexesEditorPage(DbObjectEditor editor)
      : base(editor)
    {
      InitializeComponent();
    }

    protected override void Dispose( bool disposing )
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }
    
    #region Designer Generate Code

    private void InitializeComponent()
    {
      ((ISupportInitialize)(dgIndexes)).BeginInit();
      this.SuspendLayout();
      // 
      // dgIndexes
      // 
			dgIndexes.AccessibleName = "DataGrid";
			dgIndexes.AccessibleRole = System.Windows.Forms.AccessibleRole.Table;
			dgIndexes.Size = new System.Drawing.Size(640, 386);
			((ISupportInitialize)(dgIndexes)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion
	}
}
