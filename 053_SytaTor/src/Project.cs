#region

using Devart.SytaTor;

#endregion

/// <summary>
/// One pending update. Result starts as Skipped and IsCompleted as false until a caller changes
/// them.
/// </summary>
internal class ProjectUpdateTask
{
    #region ProjectUpdateTask members
    public ProjectUpdateTask(IProject project, IProjectConfiguration configuration,
            ProjectUpdateOperation operation, bool isForced)
    {
        this.Project = project;
        this.Configuration = configuration;
        this.Operation = operation;
        this.Result = ProjectUpdateResult.Skipped;
        this.IsForced = isForced;
        this.IsCompleted = false;
    }

    // member variables
    public IProject Project;
    public IProjectConfiguration Configuration;
    public ProjectUpdateOperation Operation;
    public ProjectUpdateResult Result;
    public bool IsForced;
    public bool IsCompleted;
    /// <summary>Set while the update keeps the project locked.</summary>
    public bool ProjectLockedByUpdate;
    /// <summary>Whether the task runs in the calling thread instead of a worker thread.</summary>
    public bool PerformOperation;
    #endregion
}

internal sealed class ProjectUpdateTaskComparer : System.Collections.Generic.IComparer<ProjectUpdateTask>
{
    public int Compare(ProjectUpdateTask x, ProjectUpdateTask y)
    {
        return 0;
    }
}
