using System;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Asks which database provider a new document or connection is for. With one provider
	/// registered there is nothing to ask; with none, or when the user cancels, the operation stops.
	/// </summary>
	internal class ProviderSelectionDialog : SizeableDialog
	{
		private ListBox providerList = new ListBox();

		private ProviderSelectionDialog()
		{
			Text = SR.SelectProviderCaption;
			Button okButton = new Button();
			okButton.Text = "OK";
			okButton.DialogResult = DialogResult.OK;
			okButton.Dock = DockStyle.Bottom;
			Button cancelButton = new Button();
			cancelButton.Text = SR.CancelButton;
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Dock = DockStyle.Bottom;
			AcceptButton = okButton;
			CancelButton = cancelButton;
			Controls.Add(okButton);
			Controls.Add(cancelButton);
			providerList.Dock = DockStyle.Fill;
			providerList.DisplayMember = "DisplayName";
			foreach (IDatabaseProvider provider in ServiceManager.Providers)
				providerList.Items.Add(provider);
			providerList.SelectedIndex = 0;
			providerList.DoubleClick += delegate { DialogResult = DialogResult.OK; };
			Controls.Add(providerList);
		}

		public static IDatabaseProvider GetProvider()
		{
			if (ServiceManager.Providers.Count == 0)
				throw new OperationAbortedException();
			if (ServiceManager.Providers.Count == 1)
				foreach (IDatabaseProvider provider in ServiceManager.Providers)
					return provider;
			using (ProviderSelectionDialog dialog = new ProviderSelectionDialog())
			{
				if (dialog.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK)
					throw new OperationAbortedException();
				return (IDatabaseProvider)dialog.providerList.SelectedItem;
			}
		}
	}
}
