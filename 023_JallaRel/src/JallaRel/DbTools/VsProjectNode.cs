/*
 * Ties one project's view hierarchy and events to an object list so the list is invalidated when
 * the project changes. SetProject unhooks and clears any previous project and view, then creates a
 * view and subscribes to five project events. Deletions, reparses and repository updates refresh
 * the view and invalidate the list; node additions are ignored. Dispose detaches through
 * SetProject(null).
 */
using System;

using Microsoft.VisualStudio.Shell.Interop;

namespace JallaRel.DbTools
{
	public class VsProjectNode : IDisposable
	{
		private IProject project;
		private VsObjectList library;
		private IProjectView viewer;

		public VsProjectNode(VsObjectList list, IHierarchy hier)
		{
			library = list;

			// A null hierarchy leaves no project, while a non-null one that is not an IProject
			// throws here.
			SetProject((IProject)hier);
		}

		public IProject Project
		{
			get { return project; }
		}

		public IHierarchy CodeHierarchy
		{
			get { return viewer; }
		}

		public void OnProjectNodeChanged(object sender, NodeEventArgs args)
		{
			// Only a change to the child returned for (null, 0) invalidates the list, using a
			// fixed change mask.
			if (project.GetChild(null, 0) == args.Node)
			{
				library.Invalidate((_VSTREEITEMCHANGESMASK)0x000C);
			}
		}

		public void OnProjectNodeAdded(object sender, NodeAddedEventArgs args)
		{
		}

		public void OnProjectNodeRemoved(object sender, NodeEventArgs args)
		{
			OnRepositoryChanged();
		}

		public void OnRepositoryChanged(object sender, EventArgs args)
		{
			OnRepositoryChanged();
		}

		public void OnRepositoryChanged()
		{
			viewer.StartRefresh(null);
			library.Invalidate();
		}

		#region IDisposable Members

		public void Dispose()
		{
			SetProject(null);
			library = null;
		}

		#endregion

		private void SetProject(IProject prj)
		{
			if (project != null)
			{
				// Fresh delegates unsubscribe correctly because delegate equality compares target
				// and method.
				project.Repository.RepositoryUpdated -= new EventHandler(OnRepositoryChanged);
				project.Reparsed -= new EventHandler(OnRepositoryChanged);
				project.NodeChanged -= new NodeEventHandler(OnProjectNodeChanged);
				project.NodeAdded -= new NodeAddedEventHandler(OnProjectNodeAdded);
				project.NodeDeleted -= new NodeEventHandler(OnProjectNodeRemoved);

				if (viewer != null)
				{
					viewer.ClearHierarchy();
					viewer = null;
				}

				project = null;
			}

			if (prj != null)
			{
				project = prj;
				viewer = project.CreateViewHierarchy();

				project.NodeChanged += new NodeEventHandler(OnProjectNodeChanged);
				project.NodeAdded += new NodeAddedEventHandler(OnProjectNodeAdded);
				project.NodeDeleted += new NodeEventHandler(OnProjectNodeRemoved);

				project.Reparsed += new EventHandler(OnRepositoryChanged);
				project.Repository.RepositoryUpdated += new EventHandler(OnRepositoryChanged);
			}
		}
	}
}
