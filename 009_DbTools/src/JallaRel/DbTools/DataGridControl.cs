/*
 * A grid control for editing database rows. It registers editors for binary, long-text, date and
 * time columns on demand, opens a print preview that applies the user's print options to the view
 * being exported, and reports navigator update errors through the message service. The two
 * repository item classes at the end back the binary and long-text editors, and they differ only
 * in when the text box is hidden.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Preview;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Interfaces;

namespace JallaRel.DbTools
{
	internal class DataGridControl : CustomGridControl
	{
		internal DataGridControl() : base()
		{
			InitializeNavigator();

			EditImmediatelly = true;

			// Navigator failures go to the handler below, which shows them and then tells the
			// navigator to take no action of its own.
			EmbeddedNavigator.NavigatorException += new NavigatorExceptionEventHandler(EmbeddedNavigator_NavigatorException);
			this.CausesValidation = false;
		}

		public bool ShowEditorError(string errorText) {
			return EditorHelper.ShowEditorError(errorText);
		}

		/// <summary>
		/// Each editor property adds its item to RepositoryItems on first access and keeps the
		/// returned index in its field. -1 means the item has not been added yet, so later calls
		/// return the same item.
		/// </summary>
		internal RepositoryItem BinaryEdit
		{
			get
			{
				if (blobRepId == -1)
				{
					blobRepId = RepositoryItems.Add(LobEditInfo.BlobEditItem);
				}

				return RepositoryItems[blobRepId];
			}
		}

		internal RepositoryItem LongStringEdit 
		{
			get
			{
				if (clobRepId == -1)
				{
					clobRepId = RepositoryItems.Add(LobEditInfo.ClobEditItem);
				}

				return RepositoryItems[clobRepId];
			}
		}

		internal RepositoryItem DateEdit
		{
			get
			{
				if (dateRepId == -1)
				{
					dateRepId = RepositoryItems.Add(new RepositoryItemDateTimeEdit());
				}

				return RepositoryItems[dateRepId];
			}
		}

		internal RepositoryItem TimeEdit
		{
			get
			{
				if (timeRepId == -1)
				{
					timeRepId = RepositoryItems.Add(new RepositoryItemTimeSpanEdit());
				}

				return RepositoryItems[timeRepId];
			}
		}

		/// <summary>
		/// Adding an item that is already registered is a no-op, so callers may call this for every
		/// column.
		/// </summary>
		internal void AddRepositoryItem(RepositoryItem item)
		{
			if (!RepositoryItems.Contains(item))
				RepositoryItems.Add(item);
		}

		public override void ShowPrintPreview()
		{
			BaseView view = GetViewToExport();

			// Views with more than 5000 rows need the user's confirmation first; if the user
			// declines, no preview is shown.
			if (view.RowCount > 5000 &&
				!ServiceManager.Messages.AskQuestion(null, SR.PrintWarning))
				return;

			IOptionService os = ServiceManager.Options;

			// The option values are unboxed to bool, so each named option must hold a boolean; a
			// null value makes the cast throw.
			if (view is GridView)
			{
				DevExpress.XtraGrid.Views.Grid.GridOptionsPrint printOptions =
					(view as GridView).OptionsPrint;

				printOptions.AutoWidth = (bool)os.GetValue("AutoWidth");
				printOptions.PrintHorzLines = (bool)os.GetValue("PrintHorizontalLines");
				printOptions.PrintVertLines = (bool)os.GetValue("PrintVerticalLines");
			}
			else if (view is DevExpress.XtraGrid.Views.Card.CardView)
			{
				DevExpress.XtraGrid.Views.Card.CardOptionsPrint cardOptions =
					(view as DevExpress.XtraGrid.Views.Card.CardView).OptionsPrint;

				cardOptions.PrintCardCaption = (bool)os.GetValue("PrintCardCaptions");
				cardOptions.PrintEmptyFields = (bool)os.GetValue("PrintEmptyFields");
				cardOptions.AutoHorzWidth = (bool)os.GetValue("AutoWidth");
			}

			// The exported view briefly becomes the default view so that the preview prints it.
			// The previous default is put back once ShowPreview returns.
			BaseView saveView = DefaultView;
			SetDefaultView(view);

			// The layout keys are static, so every preview form and print bar manager stores its
			// layout under the product key's Printing subkey.
			string key = ServiceManager.Globals[ConfigRes.ProductKey] + @"Printing\";
			PrintPreviewFormExBase.fLayoutKey = key;
			PrintBarManagerConfigurator.LayoutVersionKey = key + "PrintManager";

			PrintHelper.ShowPreview(this, this.LookAndFeel);

			SetDefaultView(saveView);
		}

		// Private members

		private void InitializeNavigator()
		{
			ControlNavigatorButtons buttons = EmbeddedNavigator.Buttons;
			
      buttons.Edit.Visible = false;
			buttons.NextPage.Visible = false;
			buttons.PrevPage.Visible = false;

      EmbeddedNavigator.Font = this.Font;
		}

		private void EmbeddedNavigator_NavigatorException(object sender, NavigatorExceptionEventArgs e)
		{
			// An OperationAbortedException is dropped silently. Any other exception is wrapped by
			// DataColumnViewHelper before it is shown.
			if (!(e.Exception is OperationAbortedException))
				ServiceManager.Messages.ShowError(this, DataColumnViewHelper.WrapUpdateException(e.Exception));

      e.ExceptionMode = ExceptionMode.NoAction;
		}

		private int blobRepId = -1;
		private int clobRepId = -1;
		private int dateRepId = -1;
		private int timeRepId = -1;
	}

	/// <summary>
	/// Always hides the text box. Because this is set in the constructor, it is only the item's
	/// starting style.
	/// </summary>
	internal class RepositoryItemBlobEdit : RepositoryItemLobEdit
	{
		public RepositoryItemBlobEdit() {
			TextEditStyle = TextEditStyles.HideTextEditor;
		}

		public override string EditorTypeName {
			get {
				return "BlobEdit";
			}
		}

		protected override DevExpress.XtraEditors.Registrator.EditorClassInfo EditorClassInfo {
			get {
				return LobEditInfo.BlobInfo;
			}
		}
	}

	internal class RepositoryItemClobEdit : RepositoryItemLobEdit
	{
		public override string EditorTypeName
		{
			get
			{
				return "ClobEdit";
			}
		}

		/// <summary>
		/// Hides the text box only while the owning editor holds a value that
		/// LobEditInfo.IsLongString accepts. An item with no owner editor, as in the repository
		/// itself, reports the base style.
		/// </summary>
		public override TextEditStyles TextEditStyle
		{
			get
			{
				if (OwnerEdit != null && LobEditInfo.IsLongString(OwnerEdit.EditValue))
					return TextEditStyles.HideTextEditor;
				else
					return base.TextEditStyle;
			}
		}

		protected override DevExpress.XtraEditors.Registrator.EditorClassInfo EditorClassInfo
		{
			get
			{
				return LobEditInfo.ClobInfo;
			}
		}
	}
}
