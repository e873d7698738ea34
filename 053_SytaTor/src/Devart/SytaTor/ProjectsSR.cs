namespace Devart.SytaTor
{
    /// <summary>
    /// Looks up the part's texts, kept in ProjectsSR.resx beside this file.
    /// </summary>
    internal class ProjectsSR
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager(typeof(ProjectsSR));
                return resourceMan;
            }
        }

        internal static string AddFolderCmdText
        {
            get { return ResourceManager.GetString("AddFolderCmdText"); }
        }

        internal static string AddFolderCmdTooltip
        {
            get { return ResourceManager.GetString("AddFolderCmdTooltip"); }
        }

        internal static string BuildCanceledStatusText
        {
            get { return ResourceManager.GetString("BuildCanceledStatusText"); }
        }

        internal static string BuildFailedStatusText
        {
            get { return ResourceManager.GetString("BuildFailedStatusText"); }
        }

        internal static string BuildMustBeStopped
        {
            get { return ResourceManager.GetString("BuildMustBeStopped"); }
        }

        internal static string BuildStarted
        {
            get { return ResourceManager.GetString("BuildStarted"); }
        }

        internal static string BuildStartedStatusText
        {
            get { return ResourceManager.GetString("BuildStartedStatusText"); }
        }

        internal static string BuildSucceededStatusText
        {
            get { return ResourceManager.GetString("BuildSucceededStatusText"); }
        }

        internal static string ConfigurationAlreadyExists
        {
            get { return ResourceManager.GetString("ConfigurationAlreadyExists"); }
        }

        internal static string ConfigurationManagerItem
        {
            get { return ResourceManager.GetString("ConfigurationManagerItem"); }
        }

        internal static string ConfigurationNameNotValid
        {
            get { return ResourceManager.GetString("ConfigurationNameNotValid"); }
        }

        internal static string DeployCanceledStatusText
        {
            get { return ResourceManager.GetString("DeployCanceledStatusText"); }
        }

        internal static string DeployFailedStatusText
        {
            get { return ResourceManager.GetString("DeployFailedStatusText"); }
        }

        internal static string DeployMustBeStopped
        {
            get { return ResourceManager.GetString("DeployMustBeStopped"); }
        }

        internal static string DeployStarted
        {
            get { return ResourceManager.GetString("DeployStarted"); }
        }

        internal static string DeployStartedStatusText
        {
            get { return ResourceManager.GetString("DeployStartedStatusText"); }
        }

        internal static string DeploySucceededStatusText
        {
            get { return ResourceManager.GetString("DeploySucceededStatusText"); }
        }

        internal static string EnterSearchString
        {
            get { return ResourceManager.GetString("EnterSearchString"); }
        }

        internal static string FileCloseProjectCmdText
        {
            get { return ResourceManager.GetString("FileCloseProjectCmdText"); }
        }

        internal static string FileCloseProjectCmdTooltip
        {
            get { return ResourceManager.GetString("FileCloseProjectCmdTooltip"); }
        }

        internal static string FileProjectOpenCmdText
        {
            get { return ResourceManager.GetString("FileProjectOpenCmdText"); }
        }

        internal static string FileProjectOpenCmdTooltip
        {
            get { return ResourceManager.GetString("FileProjectOpenCmdTooltip"); }
        }

        internal static string FileRecentProjectsBar_DisplayName
        {
            get { return ResourceManager.GetString("FileRecentProjectsBar_DisplayName"); }
        }

        internal static string GroupByObjectType_CmdText
        {
            get { return ResourceManager.GetString("GroupByObjectType_CmdText"); }
        }

        internal static string GroupByObjectType_CmdToolTip
        {
            get { return ResourceManager.GetString("GroupByObjectType_CmdToolTip"); }
        }

        internal static string InvalidRecentProject
        {
            get { return ResourceManager.GetString("InvalidRecentProject"); }
        }

        internal static string MoveToProject
        {
            get { return ResourceManager.GetString("MoveToProject"); }
        }

        internal static string ObjectView_ClearSearchItemText
        {
            get { return ResourceManager.GetString("ObjectView_ClearSearchItemText"); }
        }

        internal static string ObjectView_StartSearchItemText
        {
            get { return ResourceManager.GetString("ObjectView_StartSearchItemText"); }
        }

        internal static string OpenProjectDialogCaption
        {
            get { return ResourceManager.GetString("OpenProjectDialogCaption"); }
        }

        internal static string ProjectAddConnectionCmdText
        {
            get { return ResourceManager.GetString("ProjectAddConnectionCmdText"); }
        }

        internal static string ProjectAddConnectionCmdTooltip
        {
            get { return ResourceManager.GetString("ProjectAddConnectionCmdTooltip"); }
        }

        internal static string ProjectAddExFileCmdText
        {
            get { return ResourceManager.GetString("ProjectAddExFileCmdText"); }
        }

        internal static string ProjectAddExFileCmdTooltip
        {
            get { return ResourceManager.GetString("ProjectAddExFileCmdTooltip"); }
        }

        internal static string ProjectAddNewFileCmdText
        {
            get { return ResourceManager.GetString("ProjectAddNewFileCmdText"); }
        }

        internal static string ProjectAddNewFileCmdTooltip
        {
            get { return ResourceManager.GetString("ProjectAddNewFileCmdTooltip"); }
        }

        internal static string ProjectBar_DisplayName
        {
            get { return ResourceManager.GetString("ProjectBar_DisplayName"); }
        }

        internal static string ProjectBuildCmdText
        {
            get { return ResourceManager.GetString("ProjectBuildCmdText"); }
        }

        internal static string ProjectBuildCmdTooltip
        {
            get { return ResourceManager.GetString("ProjectBuildCmdTooltip"); }
        }

        internal static string ProjectBuildOrderCmdText
        {
            get { return ResourceManager.GetString("ProjectBuildOrderCmdText"); }
        }

        internal static string ProjectBuildOrderCmdTooltip
        {
            get { return ResourceManager.GetString("ProjectBuildOrderCmdTooltip"); }
        }

        internal static string ProjectCancelBuildCmdText
        {
            get { return ResourceManager.GetString("ProjectCancelBuildCmdText"); }
        }

        internal static string ProjectCancelBuildCmdTooltip
        {
            get { return ResourceManager.GetString("ProjectCancelBuildCmdTooltip"); }
        }

        internal static string ProjectCancelDeployCmdText
        {
            get { return ResourceManager.GetString("ProjectCancelDeployCmdText"); }
        }

        internal static string ProjectCancelDeployCmdTooltip
        {
            get { return ResourceManager.GetString("ProjectCancelDeployCmdTooltip"); }
        }

        internal static string ProjectCfgManagerCmdText
        {
            get { return ResourceManager.GetString("ProjectCfgManagerCmdText"); }
        }

        internal static string ProjectCfgManagerCmdTooltip
        {
            get { return ResourceManager.GetString("ProjectCfgManagerCmdTooltip"); }
        }

        internal static string ProjectConfigurationCmdText
        {
            get { return ResourceManager.GetString("ProjectConfigurationCmdText"); }
        }

        internal static string ProjectConfigurationCmdToolTip
        {
            get { return ResourceManager.GetString("ProjectConfigurationCmdToolTip"); }
        }

        internal static string ProjectDeployCmdText
        {
            get { return ResourceManager.GetString("ProjectDeployCmdText"); }
        }

        internal static string ProjectDeployCmdTooltip
        {
            get { return ResourceManager.GetString("ProjectDeployCmdTooltip"); }
        }

        internal static string ProjectExcludeCmdText
        {
            get { return ResourceManager.GetString("ProjectExcludeCmdText"); }
        }

        internal static string ProjectExcludeCmdTooltip
        {
            get { return ResourceManager.GetString("ProjectExcludeCmdTooltip"); }
        }

        internal static string ProjectFileConflictChange
        {
            get { return ResourceManager.GetString("ProjectFileConflictChange"); }
        }

        internal static string ProjectFileReload
        {
            get { return ResourceManager.GetString("ProjectFileReload"); }
        }

        internal static string SelectProjectLocation
        {
            get { return ResourceManager.GetString("SelectProjectLocation"); }
        }

        internal static string SortAlphabetically_CmdText
        {
            get { return ResourceManager.GetString("SortAlphabetically_CmdText"); }
        }

        internal static string SortAlphabetically_CmdToolTip
        {
            get { return ResourceManager.GetString("SortAlphabetically_CmdToolTip"); }
        }

        internal static string SortByObjectType_CmdText
        {
            get { return ResourceManager.GetString("SortByObjectType_CmdText"); }
        }

        internal static string SortByObjectType_CmdToolTip
        {
            get { return ResourceManager.GetString("SortByObjectType_CmdToolTip"); }
        }

        internal static string ViewInProjectExplorerCmdText
        {
            get { return ResourceManager.GetString("ViewInProjectExplorerCmdText"); }
        }

        internal static string ViewObjectViewCmdText
        {
            get { return ResourceManager.GetString("ViewObjectViewCmdText"); }
        }

        internal static string ViewObjectViewCmdToolTip
        {
            get { return ResourceManager.GetString("ViewObjectViewCmdToolTip"); }
        }

        internal static string ViewProjectManagerCmdText
        {
            get { return ResourceManager.GetString("ViewProjectManagerCmdText"); }
        }

        internal static string ViewProjectManagerCmdToolTip
        {
            get { return ResourceManager.GetString("ViewProjectManagerCmdToolTip"); }
        }
    }
}
