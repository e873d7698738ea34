/*
 * A wizard that runs the language service's SQL formatter over files. After the source page it
 * shows either the file-list page or the folder page, depending on the source kind, and then the
 * progress page. The pages exchange settings through the string-keyed property methods. On
 * execution it collects the files, either as given or by walking folders with a file mask, asks
 * for confirmation if needed, and formats each file. A changed file is either rewritten on disk or
 * replaced in an open editor. Progress is reported by bytes processed, and Abort sets a flag that
 * is checked between files.
 */
using System;
using System.Collections;
using System.Drawing;
using Devart.SytaTor;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using Microsoft.Win32;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Devart.SytaTor.Wizards
{
	public class SqlFormattingWizard: Wizard
	{
		/// <summary>
		/// Name of the registry value that records whether the confirmation dialog is shown.
		/// </summary>
		private const string confirmMessageKey = "ShowMessage";

		#region Private Fields
		private string registryKey;
		private ICodeFormatter formatter;
		/// <summary>
		/// Set by Abort and checked before each file, so the file currently being formatted is
		/// finished first.
		/// </summary>
		private bool cancelInProgress;

		/// <summary>
		/// When true, selectedPaths are files to format. When false, they are folders to scan with
		/// filemask.
		/// </summary>
		private bool isSourceFilesOrFolder = false;
		private bool isIncludeSubFolders = false;
		private bool keepFilesOpen;
		private string[] selectedPaths;
		private string filemask = string.Empty;
		#endregion

		public SqlFormattingWizard(ILanguageService languageService) : base(null)
		{
			this.formatter = languageService.CreateFormatter();

			Name = "SqlFormattingWizard";
      Caption = WizardSR.SqlFormatterWizard_Caption;
      actionText = WizardSR.SqlFormatterWizard_ActionText;

			// Per-user registry key path used by SetConfirmMessageState and
			// GetConfirmMessageState.
			registryKey = ServiceManager.Shell.RegistryRoot + @"Dialogs\Wizards" + Name;
		}
    
    public override void Abort()
    {
      base.Abort ();
      cancelInProgress = true;
    }

		#region Wizard page creation
		protected override void RegisterPages()
		{
			base.RegisterPages();
			
			RegisterPage(typeof(ChooseSourcePage2), "PageChooseSource", WizardSR.ChooseSourcePage_Caption, 
        WizardSR.ChooseSourcePage_Description, CommonHelpKeywords.ChooseSourcePage);
			RegisterPage(typeof(ChooseItemsPage), "PageChooseItemsFile", WizardSR.ChooseItemsPage_FileMode_Caption,
        WizardSR.ChooseItemsPage_FileMode_Description, CommonHelpKeywords.ChooseFilesPage);
			RegisterPage(typeof(ChooseItemsPage), "PageChooseItemsDirectory", WizardSR.ChooseItemsPage_DirectoryMode_Caption,
        WizardSR.ChooseItemsPage_DirectoryMode_Description, CommonHelpKeywords.ChooseDirectoriesPage);
			RegisterPage(typeof(ProgressPage), "PageProgress", WizardSR.SqlFormatterWizard_ProgressPageCaption,
        WizardSR.SqlFormatterWizard_ProgressPageDescription, CommonHelpKeywords.FormatterProgressPage);
		}

		/// <summary>
		/// Exactly one of the two item pages is shown, chosen by the source kind. Every other page
		/// is always allowed.
		/// </summary>
		protected override bool CanShowPage(bool forward, string currentPageId, string candidateId)
		{
			if (candidateId == "PageChooseItemsFile")
				return isSourceFilesOrFolder;

			if (candidateId == "PageChooseItemsDirectory")
				return !isSourceFilesOrFolder;

			return true;
		}

		public override UISequenceStep GetUISequenceStep()
		{
			if (CurrentPageId == "PageChooseItemsFile" || CurrentPageId == "PageChooseItemsDirectory")
				return UISequenceStep.ChooseFilesPage;

			if (CurrentPageId == "PageProgress")
				return UISequenceStep.ProcessingProgressPage;

			return base.GetUISequenceStep();
		}
		#endregion

		#region Doing Action
		protected override void DoExecuteInternal()
		{
			// The wait indicator is stopped even when formatting throws, including the
			// OperationAbortedException raised on cancel.
			base.DoExecuteInternal();

			try
			{
				ServiceManager.Wait.Start();
				DoFormatting();
			}
			finally
			{
        ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Stores 1 or 0. CreateSubKey creates the key if it is missing.
		/// </summary>
		private void SetConfirmMessageState(bool isShow)
		{
			RegistryKey key = null;

			try
			{
				key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(this.registryKey);
				if (key != null)
					key.SetValue (confirmMessageKey, isShow ? 1 : 0);
			}
			finally
			{
				if (key != null)
					key.Close ();
			}
		}

		/// <summary>
		/// Returns true (show the dialog) when the key or the value is missing. The stored value is
		/// cast to int.
		/// </summary>
		private bool GetConfirmMessageState()
		{
			RegistryKey key = null;

			try
			{
				key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey (this.registryKey);
				if (key != null)
					return (int)key.GetValue (confirmMessageKey, 1) != 0;
			}
			finally
			{
				if (key != null)
					key.Close ();
			}

			return true;
		}

		private void DoFormatting()
		{
			int progress = 0;
			int totalProcessed = 0;
			float totalSize = 0;
			float totalSizeProcessed = 0;
			ArrayList files = new ArrayList();
			string file;

			if (this.isSourceFilesOrFolder)
			{
				files.AddRange(selectedPaths);
			}
			else
			{
				Regex[] patterns = MiscUtils.MakeFileMaskPatterns(this.filemask);
				foreach (string path in selectedPaths)
				  AddFileFolder(path, files, patterns);
			}
			
			// Confirmation is asked only when files are not being kept open and the stored setting
			// allows it. Answering No reports the cancellation and aborts. Otherwise the dialog's
			// own choices update both the stored setting and keepFilesOpen for this run.
			if (!keepFilesOpen && GetConfirmMessageState())
			{
					FormatConfirmDialog confirmForm = new FormatConfirmDialog();
					if (confirmForm.ShowDialog() == DialogResult.No)
					{
						ServiceManager.Messages.ShowMessage (null, WizardSR.FormattingCancelled);
						throw new OperationAbortedException();
					}

					SetConfirmMessageState(confirmForm.CheckTagStatus());
					keepFilesOpen = confirmForm.KeepOpenStatus();
			}

			// Only existing files add to the byte total. Progress is weighted by size: with files
			// of 100 and 300 bytes, progress is 25 after the first one.
			foreach (string item in files)
				if (File.Exists(item))
					totalSize += new FileInfo(item).Length;

			OnProgress(new WizardProgressEventArgs(progress, String.Format(WizardSR.SqlFormatterWizard_ProgressText, 0, files.Count)));

			for (int i = 0; i < files.Count; i++)
			{
				if (cancelInProgress)
					throw new OperationAbortedException();

				file = (string)files[i];
				totalSizeProcessed += new FileInfo(file).Length;

				if (FormatFile(file))
					totalProcessed++;

				// If the total size is 0, for example when all files are empty, progress is
				// reported as 100.
				progress = totalSize > 0 ? (int)(totalSizeProcessed / totalSize * 100) : 100;
				OnProgress(new WizardProgressEventArgs(progress, String.Format(WizardSR.SqlFormatterWizard_ProgressText, (i + 1), files.Count)));
			}

			// Reports the number of files considered and the number actually changed.
			ServiceManager.Output.OutputString("General", String.Format(WizardSR.SqlFormatterWizard_Result, files.Count, totalProcessed), true);
		}

		/// <summary>
		/// Adds the files in path whose names match the mask patterns. It recurses into subfolders
		/// only when IncludeSubFolders is set.
		/// </summary>
		private void AddFileFolder(string path, ArrayList list, Regex[] patterns)
		{
			string[] files = Directory.GetFiles(path);
			
			foreach (string file in files)
			  if (MiscUtils.IsMatchPattern(file, patterns))
				list.Add(file);

			if (this.isIncludeSubFolders)
			{
				string[] folders = Directory.GetDirectories(path);
				foreach (string folder in folders)
					AddFileFolder(folder, list, patterns);
			}
		}

		private bool FormatFile(string path)
		{
			try
			{
				string sourceContent;
				Encoding encoding;
				string result; 
				// Reads with Encoding.Default as the fallback. StreamReader can detect a
				// byte-order mark, so CurrentEncoding is taken after reading.
				using (StreamReader sr = new StreamReader(path, System.Text.Encoding.Default))
				{
					sourceContent = sr.ReadToEnd();
					encoding = sr.CurrentEncoding;
				  // Content with a NUL character after the first position is skipped and not
				  // counted.
				  if (sourceContent.IndexOf('\0') > 0)
				    return false;

				  result = formatter.FormatText(sourceContent);

          // Files the formatter leaves unchanged return false, so they are not counted as
          // processed.
          if (result == sourceContent)
            return false;
				}

				// In keep-open mode the file is not written here. Instead its editor text is
				// replaced in full, from the start to the end of the last line.
				if (this.keepFilesOpen && result.CompareTo(sourceContent) != 0)
				{
					IDocumentWindow doc = ServiceManager.UIShell.OpenEditor(path, "Text", Guid.Empty, null, null);
					if (doc != null && doc.Document.Views["Text"] != null)
					{
						ITextEditor view = doc.Document.Views["Text"].Control as ITextEditor;
						view.ReplaceText(new Point(0, 0), new Point(view.GetLine(view.LinesCount - 1).Length, view.LinesCount), result);
						view.CaretPosition = new Point(0, 0);
					}
				}
				else
				{
					// Written back with the same encoding that the reader used or detected.
					using (StreamWriter sw = new StreamWriter(path, false, encoding))
						sw.Write(result);
				}
	
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
		#endregion

		#region IPropertyProvider
		/// <summary>
		/// Handles the five settings shared with the wizard pages and passes every other name to
		/// the base class.
		/// </summary>
		public override bool IsPropertySupported(string propertyName)
		{
			if (propertyName == "WizardPropertySourceIsFiles" ||
				propertyName == "WizardPropertyIncludeSubFolders" ||
				propertyName == "WizardPropertySelectedItems" ||
				propertyName == "WizardPropertyFileMask" ||
				propertyName == "WizardPropertyKeepModifiedfilesOpen"
      )
			{
				return true;
			}
			else
				return base.IsPropertySupported(propertyName);
		}

		public override object GetProperty(string propertyName)
		{
			if (propertyName == "WizardPropertySourceIsFiles")
			{
				return this.isSourceFilesOrFolder;
			}

			if (propertyName == "WizardPropertyIncludeSubFolders")
			{
				return this.isIncludeSubFolders;
			}

			if (propertyName == "WizardPropertySelectedItems")
			{
				return this.selectedPaths;
			}

			if (propertyName == "WizardPropertyFileMask")
			{
				return this.filemask;
			}

			if (propertyName == "WizardPropertyKeepModifiedfilesOpen")
			{
				return this.keepFilesOpen;
			}

			return base.GetProperty (propertyName);
		}

		/// <summary>
		/// Each value is cast without a check, so a value of the wrong type throws
		/// InvalidCastException.
		/// </summary>
		public override void SetProperty(string propertyName, object value)
		{
			if (propertyName == "WizardPropertySourceIsFiles")
			{
				isSourceFilesOrFolder = (bool)value;
				return;
			}

			if (propertyName == "WizardPropertyIncludeSubFolders")
			{
				isIncludeSubFolders = (bool)value;
				return;
			}

			if (propertyName == "WizardPropertySelectedItems")
			{
				selectedPaths = (string[])value;
				return;
			}

			if (propertyName == "WizardPropertyFileMask")
			{
				filemask = (string)value;
				return;
			}

			if (propertyName == "WizardPropertyKeepModifiedfilesOpen")
			{
				keepFilesOpen = (bool)value;
				return;
			}

			base.SetProperty(propertyName, value);
		}
		#endregion
	}
}
