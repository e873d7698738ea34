/*
 * Adapts the shared parameter-editing control to MySQL. The base class calls these overrides to
 * create a parameter, list the selectable type values, and read or write a parameter's type by
 * index. Each entry in Parameters must be a MySqlParameter, or the casts throw.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.Utils;
using JallaRel.MySql;

namespace JallaRel.DbTools.MySql
{
	internal class MySqlParametersControl : ParametersControl
	{
		private System.ComponentModel.IContainer components;

		public MySqlParametersControl()
		{
			InitializeComponent();			
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Overrides

		protected override IDataParameter CreateParameter()
		{
			return new MySqlParameter();
		}

		protected override Array GetDbTypeValues()
		{
			return Enum.GetValues(typeof(MySqlType));
		}

		protected override Enum GetDbType(int paramIndex)
		{
			return ((MySqlParameter)(Parameters[paramIndex])).MySqlType;
		}

		protected override void SetDbType(int paramIndex, Enum dbType)
		{
			((MySqlParameter)(Parameters[paramIndex])).MySqlType = (MySqlType)dbType;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// After the base layout runs on large-font systems, the size box is placed under its
			// label at a fixed top of 134.
			if (WinUtils.SystemHasLargeFonts)
				edSize.Location = new System.Drawing.Point(lbSize.Left, 134);
		}

		protected override void ParameterDbTypeChanged(Enum dbType)
		{
			if (SelectedParameter != null)
			{
				cbDirection.SelectedIndex = cbDirection.Items.IndexOf(SelectedParameter.Direction);
			}
			// The direction controls are enabled only when the collection is editable, whether or
			// not a parameter is selected.
			lbDirection.Enabled = cbDirection.Enabled = EditableCollection;
		}

		#endregion		

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}
}
