/*
 * Contracts for a paged wizard: IWizard picks the next or previous page from the current one,
 * reports button state through UISequenceState, runs or aborts the work and loads or saves
 * templates, while each IWizardPage copies its state to and from the wizard and XML and signals
 * when CanContinue changes.
 */
using System;
using System.Xml;

namespace JallaRel.DbTools.Wizards
{
	public interface IWizard : IDisposable
	{
		string Caption { get;}
		string Name { get;}
		bool NeedShowWizard { get;}
		IWizardPage GetNextPage(IWizardPage currentPage);
		IWizardPage GetPrevPage(IWizardPage currentPage);
		UISequenceState GetUISequenceState(IWizardPage currentPage);
		void Execute();
		void Abort();
		void LoadTemplate(string fileName);
		void SaveTemplate(string fileName);
	}

	public interface IWizardPage
	{
		string Caption { get;}
		string Description { get;}
		bool CanContinue { get;}
		string HelpKeyword { get;}
		void LoadState(IWizard wizard);
		void SaveState(IWizard wizard);
		void LoadFromXml(XmlTextReader reader);
		void SaveToXml(XmlTextWriter writer);

	    event EventHandler CanContinueChanged;
		event EventHandler ImmediateChanges;
	}
}
