/*
 * Runs build and deploy requests as a queue of per-project tasks that execute one after another.
 * StartUpdateProject collects and sorts the tasks, saves and locks their projects, and raises a
 * batch-level UpdateStarting. MoveToNextProject then walks the shared index through updateState
 * and starts each task on the animation operation. That operation's Done event lands in
 * DoneUpdateOperation, which records the task result and advances the queue. FinishUpdate combines
 * the results, reports them, unlocks the projects and resets the state, so IsBusy becomes false
 * again; the same state also drives the enabled and visible state of the build, deploy and cancel
 * commands.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using Devart.SytaTor;
using Devart.SytaTor.Projects;
using JallaRel.DbTools.Utils;

// project update (build, deploy) processing
internal sealed class ProjectUpdateManager : IProjectUpdateManager, IProjectUpdateFeedback
{
	/// <summary>
	/// Each finished task comes back through the Done handler to advance the queue, and the
	/// ProjectClosing subscription lets a running update veto closing the projects it uses.
	/// </summary>
	public ProjectUpdateManager()
	{
		updatePaneOperation = new AnimationOperation(this);
		updatePaneOperation.Name = "ProjectUpdate";
		updatePaneOperation.Done += new AsyncOperationEventHandler(this.DoneUpdateOperation);
		ServiceManager.Projects.ProjectClosing += new ProjectClosingEventHandler(OnProjectClosing);
	}

	/// <summary>
	/// A null project while busy blocks closing unconditionally; otherwise closing is blocked only
	/// for a project that has a task in the queue. The warning appears only once a task has started
	/// (index &gt;= 0) and names the current task's operation. For example, closing project A while
	/// index 0 is building A sets cancel and shows BuildMustBeStopped.
	/// </summary>
	private void OnProjectClosing(IProject project, ref bool cancel)
	{
		if (project == null && IsBusy)
		{
			cancel = true;
		}
		else if (updateState != null)
		{
			foreach (ProjectUpdateTask state in updateState)
			{
				if (state.Project == project)
				{
					cancel = true;
					break;
				}
			}
		}

		if (cancel && index >= 0)
		{
			ProjectUpdateOperation operation = updateState[index].Operation;
			if (operation == ProjectUpdateOperation.Deploy)
				ServiceManager.Messages.ShowWarning(null, ProjectsSR.DeployMustBeStopped);
			else if (operation == ProjectUpdateOperation.Build)
				ServiceManager.Messages.ShowWarning(null, ProjectsSR.BuildMustBeStopped);
		}
	}

	/// <summary>
	/// The map from each queued project to its open documents is built first, from each document's
	/// Hierarchy, so every project can be saved together with its documents. Add throws if the same
	/// project is queued twice.
	/// </summary>
	private bool SaveBeforeUpdateBegin()
	{
		// save all projects

		SortedDictionary<IProject, List<IDocument>> documentsIndex = new SortedDictionary<IProject, List<IDocument>>();

		foreach (ProjectUpdateTask state in updateState)
		{
			documentsIndex.Add(state.Project, new List<IDocument>());
		}

		List<IDocument> documents;
		foreach (IDocument document in ServiceManager.Documents)
		{
			if (document.Hierarchy is IProject 
				&& documentsIndex.TryGetValue((IProject)document.Hierarchy, out documents))
			{
				documents.Add(document);
			}
		}

		// Saving stops at the first refusal and returns false, so later projects stay unsaved and
		// no project gets locked.
		foreach (ProjectUpdateTask state in updateState)
		{
			if (!ServiceManager.UIShell.SaveProject(state.Project, SaveOptions.None))
				return false;

			documents = documentsIndex[state.Project];
			if (documents.Count > 0
				&& !ServiceManager.Documents.SaveDocuments(documents, SaveOptions.None))
				return false;
		}

		// Projects are locked only after every save succeeded, and the flag records that this
		// manager owns the lock.
		foreach (ProjectUpdateTask state in updateState)
		{
			state.Project.Lock();
			state.ProjectLockedByUpdate = true;
		}

		return true;
	}

	/// <summary>
	/// Only locks taken by SaveBeforeUpdateBegin are released, and the flag is cleared before
	/// Unlock so a repeated call does not unlock twice.
	/// </summary>
	private void UnlockProjects()
	{
		foreach (ProjectUpdateTask state in updateState)
		{
			if (state.ProjectLockedByUpdate)
			{
				state.ProjectLockedByUpdate = false;
				state.Project.Unlock();
			}
		}
	}

	#region Update Project queue

	/// <summary>
	/// Passing the last task ends the batch. For example, with two tasks the index goes -1, 0, 1,
	/// 2, and at 2 FinishUpdate runs.
	/// </summary>
	private void MoveToNextProject()
	{
		index++;
		if (index >= updateState.Count)
		{
			FinishUpdate();
			return;
		}

		// update status bar
		ProjectUpdateTask state = updateState[index];
		string iconName = null;
		switch (state.Operation)
		{
			case ProjectUpdateOperation.Build:
				ServiceManager.Output.OutputString("General", String.Format(ProjectsSR.BuildStarted, state.Project.Name, state.Configuration.Name), true);
				updatePaneOperation.StatusText = ProjectsSR.BuildStartedStatusText;
				iconName = "Images.build.gif";
				break;
			case ProjectUpdateOperation.Deploy:
				ServiceManager.Output.OutputString("General", String.Format(ProjectsSR.DeployStarted, state.Project.Name, state.Configuration.Name), true);
				updatePaneOperation.StatusText = ProjectsSR.DeployStartedStatusText;
				iconName = "Images.deploy.gif";
				break;
			
			default:
				updatePaneOperation.StatusText = string.Empty;
				updatePaneOperation.SetAnimation(null);
				break;
		}
		if (!string.IsNullOrEmpty(iconName))
		{
			// If the resource is missing, no new icon is set.
			Stream stream = GetType().Assembly.GetManifestResourceStream(iconName);
			if (stream != null)
			{
				updatePaneOperation.SetAnimation(Image.FromStream(stream) as Bitmap);
			}
		}

		// Per-project UpdateStarting handlers run first, then the configuration's
		// BeforePerformOperation, and either can cancel. An OperationAbortedException counts as a
		// cancel. Any other exception is reported, and the task still starts unless cancel was
		// already true.
		bool cancel = false;
		try
		{
			cancel = RaiseUpdateStarting(new ProjectUpdateStartingEventArgs(state.Project, state.Configuration, state.Operation, options));
			if (!cancel)
				state.Configuration.BeforePerformOperation(state.Operation, options, ref cancel);
		}
		catch (OperationAbortedException)
		{
			cancel = true;
		}
		catch (Exception exc)
		{
			ServiceManager.HandleException(this, exc);
		}

		// Canceling one task ends the whole batch, not just that project, and FinishUpdate then
		// reports the batch as Canceled because this task is marked Canceled.
		if (cancel)
		{
			state.Result = ProjectUpdateResult.Canceled;
			FinishUpdate();
		}
		else
			updatePaneOperation.Start(state.PerformOperation);
	}

	#endregion

	#region Update Project Routines

	/// <summary>
	/// The settings of the running batch; FinishUpdate resets them to their default.
	/// </summary>
	private ProjectUpdateSettings options;
	/// <summary>
	/// The operation of the running batch. None means idle, and this field alone decides IsBusy.
	/// </summary>
	private ProjectUpdateOperation operation;
	/// <summary>
	/// Handlers are kept in a list so RaiseUpdateStarting can call them in order and stop at the
	/// first one that cancels.
	/// </summary>
	private List<ProjectUpdateStartingEventHandler> m_UpdateStarting;
	private event ProjectUpdateDoneEventHandler m_UpdateDone;
	private AnimationOperation updatePaneOperation;
	/// <summary>
	/// Tasks in sorted execution order. The list is null before the first batch or after a batch
	/// found no tasks; otherwise it is left cleared. index points at the running task, and -1 means
	/// no task has started.
	/// </summary>
	private List<ProjectUpdateTask> updateState;

	
	// executing
	private int index = -1;

	public bool CanCancelProjectUpdate
	{
		get { return IsBusy; }
	}

	/// <summary>
	/// Gives the current task's operation while busy and None when idle.
	/// </summary>
	public ProjectUpdateOperation ExecutingOperation
	{
		get
		{
			if (IsBusy)
				return updateState[index].Operation;

			return ProjectUpdateOperation.None;
		}
	}

	/// <summary>
	/// Becomes true when StartUpdateProject assigns operation and false when FinishUpdate resets
	/// it.
	/// </summary>
	public bool IsBusy
	{
		get
		{
			return operation != ProjectUpdateOperation.None;
		}
	}

	/// <summary>
	/// With a project, one task is made from the named configuration, or from the active one when
	/// the name is null or empty. Without a project, each open project's active configuration is
	/// used. Only configurations whose SupportsOperation returns true get a task, which keeps the
	/// needToClean flag. Example: three projects, one of which has an active configuration without
	/// Deploy support, give two Deploy tasks.
	/// </summary>
	public void StartUpdateProject(IProject project, 
		string configurationName, ProjectUpdateOperation operation, ProjectUpdateSettings updateSettings)
	{
		if (IsBusy)
			throw new InvalidOperationException("Another project update is already running.");

		updateState = new List<ProjectUpdateTask>();

		// collecting configurations to update
		if (project != null)
		{
			// update state for project
			IProjectConfigurationProvider configurationProvider = project.Configurations;
			if (configurationProvider != null)
			{
				bool needToClean = false;
				IProjectConfiguration configuration =	(String.IsNullOrEmpty(configurationName)) 
					? configurationProvider.ActiveConfiguration 
					: configurationProvider.FindConfiguration(configurationName);
				if (configuration != null 
					&& configuration.SupportsOperation(operation, ref needToClean))
				{
					updateState.Add(new ProjectUpdateTask(project, configuration, operation, needToClean));
				}
			}
		}
		else
		{
			// update state for all projects in the workspace
			IProjectCollection projects = ServiceManager.Projects.Projects;
			if (projects != null)
			{
				foreach (IProject proj in projects)
				{
					IProjectConfigurationProvider configurationProvider = proj.Configurations;
					if (configurationProvider != null)
					{
						bool needToClean = false;
						IProjectConfiguration configuration =
							configurationProvider.ActiveConfiguration;

						if (configuration != null 
							&& configuration.SupportsOperation(operation, ref needToClean))
						{
							updateState.Add(new ProjectUpdateTask(proj, configuration, operation, needToClean));
						}
					}
				}
			}
		}
		// An empty queue is reset to null and rejected before anything is saved or locked.
		if (updateState.Count == 0)
		{
			updateState = null;
			throw new InvalidOperationException("No projects to update.");
		}

		// sorting configurations to update
		if (updateState.Count > 1)
		{
			updateState.Sort(new ProjectUpdateTaskComparer());
		}
		// Saving happens before operation is assigned, so IsBusy is still false while saving.
		bool saved = SaveBeforeUpdateBegin();

		// start updating
		this.options = updateSettings;
		this.operation = operation;

		// Cancel comes before FinishUpdate, which checks CancelRequested first when it picks the
		// batch result.
		if (!saved)
		{
			updatePaneOperation.Cancel();
			FinishUpdate();
			return;
		}

		ServiceManager.StatusBar.SetText(ProjectsSR.BuildStartedStatusText);

		bool batchCanceled;
		try
		{
			// The batch-level notification carries null project and configuration. If a handler
			// throws, the state is reset and the exception is rethrown; if a handler cancels, the
			// batch ends before any task runs.
			batchCanceled = RaiseUpdateStarting(new ProjectUpdateStartingEventArgs(null, null, this.operation, updateSettings));
		}
		catch
		{
			FinishUpdate();
			throw;
		}
		if (batchCanceled)
		{
			FinishUpdate();
			return;
		}

		MoveToNextProject();
	}

	/// <summary>
	/// The running configuration is asked to stop, and then the animation operation is canceled;
	/// DoneUpdateOperation and FinishUpdate both check its CancelRequested.
	/// </summary>
	public void CancelUpdateProject()
	{
		if (!IsBusy)
			throw new InvalidOperationException("Nothing to cancel.");

		if (index >= 0)	// to be sure that index is valid
			updateState[index].Configuration.CancelOperation();

		updatePaneOperation.Cancel();
	}

	public void ShowConfigurationDialog()
	{
		IProjectCollection projects = ServiceManager.Projects.Projects;

		if (projects.Count == 0)
			throw new InvalidOperationException("You should open any project first in order to configure it.");

		// The configurations of the first open project are edited, and the modified flag is set on
		// that same project.
		projects[0].Modified |= ConfigurationManagerForm.EditCfgs(projects[0].Configurations);

		((ProjectService)ServiceManager.Projects).RefreshConfigurationList(ServiceManager.Projects.CurrentProject);
	}

	#endregion

	#region Update Project Events

	public event ProjectUpdateStartingEventHandler UpdateStarting
	{
		// Adding the same handler twice makes it run twice, and removing an unknown handler does
		// nothing.
		add
		{
			if (m_UpdateStarting == null)
				m_UpdateStarting = new List<ProjectUpdateStartingEventHandler>();
			m_UpdateStarting.Add(value);
		}
		remove
		{
			if (m_UpdateStarting != null)
				m_UpdateStarting.Remove(value);
		}
	}

	public event ProjectUpdateDoneEventHandler UpdateDone
	{
		add
		{
			m_UpdateDone += value;
		}
		remove
		{
			m_UpdateDone -= value;
		}
	}

	#endregion

	#region IProjectUpdateFeedback implementation

	/// <summary>
	/// Configurations receive this object as their feedback, so they see the same cancel request as
	/// the animation operation.
	/// </summary>
	public bool CancelRequested
	{
		get { return updatePaneOperation.CancelRequested; }
	}

	public void ShowProgress(int progress)
	{
	}

	#region UI

	/// <summary>
	/// Build and Deploy share one status and exec pair, and the two cancel commands share another;
	/// each handler picks the operation from cmd.Name.
	/// </summary>
	internal void RegisterCommands(ICommandTarget target)
	{
		target.RegisterCommandHandlers("BuildProject", "Project", new CommandHandler(BuildCommand_Exec),
			new CommandHandler(BuildCommand_Status));
		target.RegisterCommandHandlers("CancelBuild", "Project", new CommandHandler(CancelBuildCommand_Exec),
			new CommandHandler(CancelBuildCommand_Status));
		target.RegisterCommandHandlers("Deploy", "Project", new CommandHandler(BuildCommand_Exec),
			new CommandHandler(BuildCommand_Status));
		target.RegisterCommandHandlers("CancelDeploy", "Project", new CommandHandler(CancelBuildCommand_Exec),
			new CommandHandler(CancelBuildCommand_Status));
	}

	// sets command text and tooltip for the current project
	private void UpdateCommandText(ICommand cmd)
	{
		// A command name other than the four registered ones leaves the text and tooltip
		// unchanged.
		string projectName = ServiceManager.Projects.CurrentProject.Name;
		if (cmd.Name == "BuildProject")
		{
			cmd.Text = string.Format(CultureInfo.CurrentCulture, ProjectsSR.ProjectBuildCmdText, projectName);
			cmd.ToolTip = string.Format(CultureInfo.CurrentCulture, ProjectsSR.ProjectBuildCmdTooltip, projectName);
		}
		else if (cmd.Name == "Deploy")
		{
			cmd.Text = string.Format(CultureInfo.CurrentCulture, ProjectsSR.ProjectDeployCmdText, projectName);
			cmd.ToolTip = string.Format(CultureInfo.CurrentCulture, ProjectsSR.ProjectDeployCmdTooltip, projectName);
		}
		else if (cmd.Name == "CancelBuild")
		{
			cmd.Text = string.Format(CultureInfo.CurrentCulture, ProjectsSR.ProjectCancelBuildCmdText, projectName);
			cmd.ToolTip = string.Format(CultureInfo.CurrentCulture, ProjectsSR.ProjectCancelBuildCmdTooltip, projectName);
		}
		else if (cmd.Name == "CancelDeploy")
		{
			cmd.Text = string.Format(CultureInfo.CurrentCulture, ProjectsSR.ProjectCancelDeployCmdText, projectName);
			cmd.ToolTip = string.Format(CultureInfo.CurrentCulture, ProjectsSR.ProjectCancelDeployCmdTooltip, projectName);
		}
	}

	// determines can the project be updated or not
	private bool DetermineProjectIsUpdateable(ProjectUpdateOperation update,out bool projectIsLocked)
	{
		// The result is true when any open project's active configuration supports the operation.
		// Lock state is merged only from those supporting projects. Example: A supports the
		// operation and is unlocked, B supports it and is locked, so the result is true with
		// projectIsLocked true and the command is shown but disabled.
		projectIsLocked = false;

		IProjectCollection projects = ServiceManager.Projects.Projects;
		if (projects == null)
			return false;

		bool projectIsUpdateable = false;
		foreach (IProject project in projects)
		{
			IProjectConfigurationProvider provider = project.Configurations;
			if (provider == null)
				continue;

			IProjectConfiguration configuration = provider.ActiveConfiguration;
			if (configuration == null)
				continue;

			bool needToClean = false;
			if (configuration.SupportsOperation(update, ref needToClean))
			{
				projectIsUpdateable = true;

				// merge project is locked states
				projectIsLocked = projectIsLocked || project.IsLocked;
			}
		}
		return projectIsUpdateable;
	}

	private void BuildCommand_Status(ICommand cmd, ref CommandStatus status, object tag)
	{
		ProjectUpdateOperation updateOperation = ProjectUpdateOperation.None;
		if (cmd.Name == "BuildProject")
			updateOperation = ProjectUpdateOperation.Build;
		else if (cmd.Name == "Deploy")
			updateOperation = ProjectUpdateOperation.Deploy;

		bool projectIsLocked;
		cmd.Visible = DetermineProjectIsUpdateable(updateOperation, out projectIsLocked);
		// During an update both IsBusy and the locks taken by SaveBeforeUpdateBegin keep the
		// command disabled.
		cmd.Enabled = cmd.Visible && !IsBusy && !projectIsLocked;
		if (cmd.Visible)
			UpdateCommandText(cmd);
	}

	private void BuildCommand_Exec(ICommand cmd, ref CommandStatus status, object tag)
	{
		ProjectUpdateOperation updateOperation = ProjectUpdateOperation.None;
		if (cmd.Name == "BuildProject")
			updateOperation = ProjectUpdateOperation.Build;
		else if (cmd.Name == "Deploy")
			updateOperation = ProjectUpdateOperation.Deploy;

		// The commands always update every open project with default settings, and exceptions from
		// StartUpdateProject propagate to the caller.
		StartUpdateProject(null, null, updateOperation, ProjectUpdateSettings.Default);
	}

	private void CancelBuildCommand_Status(ICommand cmd, ref CommandStatus status, object tag)
	{
		ProjectUpdateOperation updateOperation = ProjectUpdateOperation.None;
		if (cmd.Name == "CancelBuild")
			updateOperation = ProjectUpdateOperation.Build;
		else if (cmd.Name == "CancelDeploy")
			updateOperation = ProjectUpdateOperation.Deploy;

		// CanCancelProjectUpdate equals IsBusy, so Enabled here always equals Visible.
		cmd.Visible = (IsBusy && ExecutingOperation == updateOperation);
		cmd.Enabled = cmd.Visible && CanCancelProjectUpdate;
		if (cmd.Visible)
			UpdateCommandText(cmd);
	}

	private void CancelBuildCommand_Exec(ICommand cmd, ref CommandStatus status, object tag)
	{
		CancelUpdateProject();
	}

	#endregion UI

	#endregion IProjectUpdateFeedback implementation

	#region Update Project Support

	/// <summary>
	/// A cancel request makes the batch Canceled. Otherwise the first task in queue order that is
	/// Canceled, or neither Succeeded nor UpToDate, decides the result. Example: [Succeeded,
	/// UpToDate] gives Succeeded, and [Succeeded, Failed, Canceled] gives Failed because Failed is
	/// met first.
	/// </summary>
	private void FinishUpdate()
	{
		ProjectUpdateResult result = ProjectUpdateResult.Succeeded;

		// check for cancelations
		if (updatePaneOperation.CancelRequested)
		{
			result = ProjectUpdateResult.Canceled;
		}
		else
		{
			foreach (ProjectUpdateTask state in updateState)
			{
				if (state.Result == ProjectUpdateResult.Canceled)
				{
					result = ProjectUpdateResult.Canceled;
					break;
				}
				else if (state.Result != ProjectUpdateResult.Succeeded
					&& state.Result != ProjectUpdateResult.UpToDate)
				{
					result = ProjectUpdateResult.Failed;
					break;
				}
			}// ~ foreach
		}

		// status text and image
		switch (result)
		{
			case ProjectUpdateResult.Succeeded:
				switch (operation)
				{
					case ProjectUpdateOperation.Build:
						ServiceManager.StatusBar.SetText(ProjectsSR.BuildSucceededStatusText);
						ServiceManager.Output.OutputString("General", ProjectsSR.BuildSucceededStatusText, true);
						break;
					case ProjectUpdateOperation.Deploy:
						ServiceManager.StatusBar.SetText(ProjectsSR.DeploySucceededStatusText);
						ServiceManager.Output.OutputString("General", ProjectsSR.DeploySucceededStatusText, true);
						break;
				}
				break;
			case ProjectUpdateResult.Canceled:
				switch (operation)
				{
					case ProjectUpdateOperation.Build:
						ServiceManager.StatusBar.SetText(ProjectsSR.BuildCanceledStatusText);
						ServiceManager.Output.OutputString("General", ProjectsSR.BuildCanceledStatusText, true);
						break;
					case ProjectUpdateOperation.Deploy:
						ServiceManager.StatusBar.SetText(ProjectsSR.DeployCanceledStatusText);
						ServiceManager.Output.OutputString("General", ProjectsSR.DeployCanceledStatusText, true);
						break;
				}
				break;
			case ProjectUpdateResult.Failed:
				switch (operation)
				{
					case ProjectUpdateOperation.Build:
						ServiceManager.StatusBar.SetText(ProjectsSR.BuildFailedStatusText);
						ServiceManager.Output.OutputString("General", ProjectsSR.BuildFailedStatusText, true);
						break;
					case ProjectUpdateOperation.Deploy:
						ServiceManager.StatusBar.SetText(ProjectsSR.DeployFailedStatusText);
						ServiceManager.Output.OutputString("General", ProjectsSR.DeployFailedStatusText, true);
						break;
				}
				break;
		}

		try
		{
			// The batch-level UpdateDone carries null project and configuration, which sets it
			// apart from the per-task notifications.
			RaiseUpdateDone(new ProjectUpdateDoneEventArgs(
				null, null, operation, result));
		}
		catch (Exception exc)
		{
			ServiceManager.HandleException(this, exc);
		}
		try
		{
			UnlockProjects();
		}
		finally
		{
			// The finally block resets the state even if unlocking throws, so IsBusy becomes false
			// and a new batch can start.
			if (result == ProjectUpdateResult.Failed && ServiceManager.ErrorList.Count > 0)
				ServiceManager.ErrorList.Window.Activate();

			// cleanup
			options = default(ProjectUpdateSettings);
			operation = ProjectUpdateOperation.None;

			updateState.Clear();
			index	= -1;
		}
	}

	/// <summary>
	/// A task that left its result at None, such as one whose configuration threw
	/// NotSupportedException, counts as Succeeded. AfterPerformOperation and the per-task
	/// UpdateDone are each caught on their own, so a failure in one still lets the other run and
	/// the queue still advances.
	/// </summary>
	private void DoneUpdateOperation(object sender, AsyncOperationEventArgs e)
	{
		ProjectUpdateTask state = updateState[index];
		if (state.Result == ProjectUpdateResult.None)
			state.Result = ProjectUpdateResult.Succeeded;

		updateState[index] = state;

		try
		{
			state.Configuration.AfterPerformOperation(state.Operation, options, state.Result);
		}
		catch (Exception exc)
		{
			ServiceManager.HandleException(this, exc);
		}
		try
		{
			RaiseUpdateDone(new ProjectUpdateDoneEventArgs(state.Project,
				state.Configuration, state.Operation, state.Result));
		}
		catch (Exception exc)
		{
			ServiceManager.HandleException(this, exc);
		}

		if (updatePaneOperation.CancelRequested)
			FinishUpdate();
		else
			MoveToNextProject();
	}

	/// <summary>
	/// Do update item.
	/// </summary>
	internal void ExecuteCurrentTask()
	{
		// The manager itself is passed as feedback so the configuration can poll CancelRequested.
		// Exceptions become results: NotSupported becomes None, canceled or aborted becomes
		// Canceled, and anything else becomes Failed and is reported through the thread-safe
		// handler.
		ProjectUpdateTask state = updateState[index];
		ProjectUpdateResult result = ProjectUpdateResult.Succeeded;
		try
		{
			result = state.Configuration.PerformOperation(state.Operation, this, options);
		}
		catch (NotSupportedException)
		{
			result = ProjectUpdateResult.None;
		}
		catch (OperationCanceledException)
		{
			result = ProjectUpdateResult.Canceled;
		}
		catch (OperationAbortedException)
		{
			result = ProjectUpdateResult.Canceled;
		}
		catch (Exception exc)
		{
			result = ProjectUpdateResult.Failed;
			ServiceManager.HandleExceptionThreadSafe(this, exc);
		}

		state.Result = result;
		updateState[index] = state;
	}

	/// <summary>
	/// All handlers share one args object and run in subscription order, and those after the first
	/// cancel are skipped. Their exceptions reach the caller. Adding or removing an UpdateStarting
	/// handler during the loop changes the list being enumerated, which makes the enumerator throw.
	/// </summary>
	private bool RaiseUpdateStarting(ProjectUpdateStartingEventArgs e)
	{
		if (m_UpdateStarting != null)
		{
			foreach (ProjectUpdateStartingEventHandler handler in m_UpdateStarting)
			{
				handler(this, e);
				if (e.Cancel)
					return true;
			}
		}
		// everything is okay
		return false;
	}

	/// <summary>
	/// A multicast call stops at the first handler that throws, so later handlers are skipped; both
	/// callers catch the exception.
	/// </summary>
	private void RaiseUpdateDone(ProjectUpdateDoneEventArgs e)
	{
		if (m_UpdateDone != null)
			m_UpdateDone(this, e);
	}
	#endregion
}
