/*
 * Ties a project to a VsObjectList so the object browser follows project changes. SetProject
 * subscribes to the project's node, reparse and repository events and builds a view hierarchy.
 * Node removal, reparsing and repository updates refresh that view and invalidate the list, while
 * a change to the project's root node only invalidates the list.
 */
using System;

using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools.DbObjects;
namespace JallaRel.DbTools
{
	public class VsProjectNode : IDisposable
	{
		private IProject project;
		private VsObjectList hierarchy;
		private IProjectView viewHier;

		public VsProjectNode(VsObjectList list, IHierarchy hier)
		{
			this.hierarchy = list;

			// The hierarchy must be an IProject; the cast throws otherwise.
			SetProject((IProject)hier);
		}

		public IProject Project
		{
			get {return project;}
		}

		public IHierarchy CodeHierarchy
		{
			get {return this.viewHier;}
		}

		public void OnProjectNodeChanged(object sender, NodeEventArgs args)
		{
			// If the root node changes we are probably opening, so
			// refresh the object browser.
			if(project.GetChild(null, 0) == args.Node)
			{
				this.hierarchy.Invalidate((_VSTREEITEMCHANGESMASK)
					(_VSTREEITEMCHANGESMASK.VSTREECHANGE_STATE |
					_VSTREEITEMCHANGESMASK.VSTREECHANGE_TREESTRUCTURE));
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
			// Inform hierarchies that tree structure has changed
			viewHier.StartRefresh(null);

			// Make VS ask object browsers to refresh too.
			hierarchy.Invalidate();
		}

		/// <summary>
		/// Unsubscribing through SetProject(null) stops project events from calling into this
		/// object and from keeping it reachable.
		/// </summary>
		public void Dispose()
		{
			SetProject(null);
			hierarchy = null;
		}

		private void SetProject(IProject newProj)
		{
			// Unregister from the previous project.
			if(project != null)
			{
				// Removing a newly created delegate works because delegates compare equal by
				// target and method.
				project.Repository.RepositoryUpdated -= 
					new RepositoryUpdatedHandler(OnRepositoryChanged);
				project.Reparsed -=
					new EventHandler(OnRepositoryChanged);
				project.NodeChanged -=
					new NodeEventHandler(this.OnProjectNodeChanged);
				project.NodeAdded -=
					new NodeAddedEventHandler(OnProjectNodeAdded);
				project.NodeDeleted -=
					new NodeEventHandler(this.OnProjectNodeRemoved);

				if(viewHier != null)
				{
					viewHier.ClearHierarchy();
					viewHier = null;
				}

				project = null;
			}

			// Register on the new project.
			if(newProj != null)
			{
				project = newProj;
				viewHier = (IProjectView)project.CreateViewHierarchy();
				project.NodeChanged +=
					new NodeEventHandler(this.OnProjectNodeChanged);
				project.NodeAdded += 
					new NodeAddedEventHandler(OnProjectNodeAdded);
				project.NodeDeleted +=
					new NodeEventHandler(this.OnProjectNodeRemoved);
				project.Reparsed +=
					new EventHandler(OnRepositoryChanged);
				project.Repository.RepositoryUpdated +=
					new RepositoryUpdatedHandler(OnRepositoryChanged);
			}
		}
	}
}
