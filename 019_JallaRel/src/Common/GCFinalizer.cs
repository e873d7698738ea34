/*
 * Detects garbage collections with a finalizable bait object that is held only through a weak
 * reference: when the bait's finalizer runs, the owning GCFinalizer records the generation the
 * bait reached and calls OnCollect with the generation it was in. A promoted generation-0 bait is
 * replaced by a fresh one, and baits re-register for finalization so they keep signalling. Once
 * process exit starts, or after Dispose, the callbacks stop.
 */
using System;
using System.Security.Permissions;

namespace JallaRel.Common
{
	abstract class GCFinalizer : IDisposable
	{
		WeakReference[]	generations;
		bool disposed;

		public GCFinalizer()
		{
			generations = new WeakReference[GC.MaxGeneration + 1];
			generations[0] = new WeakReference(new GCFinalizeBait(this), true);
		}

		public void FinalizeBait(GCFinalizeBait bait)
		{
			if(disposed)
				return;

			int iOldGeneration = bait.Generation;
			int iNewGeneration = GC.GetGeneration(bait);

			bait.Generation = iNewGeneration;
			if(iOldGeneration != iNewGeneration)
			{
				WeakReference baitWeak = generations[iOldGeneration];
				generations[iOldGeneration] = null;
				if(iOldGeneration == 0)
					generations[0] = new WeakReference(new GCFinalizeBait(this), true);
				if(generations[iNewGeneration] == null)
				{
					generations[iNewGeneration] = baitWeak;
					// Only the first bait to reach a generation is kept and re-registered; a later
					// one is left to be collected.
					GC.ReRegisterForFinalize(bait);
				}
			}
			else
				GC.ReRegisterForFinalize(bait);

			OnCollect(iOldGeneration);
		}

		protected abstract void OnCollect(int generation);

		#region IDisposable Members

		public void Dispose()
		{
			disposed = true;
		}

		#endregion
	}

	class GCFinalizeBait
	{
		GCFinalizer	root;
		public int	Generation;
		static bool	unload = false;

		static GCFinalizeBait()
		{
			AppDomain.CurrentDomain.ProcessExit += new EventHandler(CurrentDomainProcessExit);
		}

		public GCFinalizeBait(GCFinalizer root)
		{
			this.root = root;
		}

		~GCFinalizeBait()
		{
			if(!unload)
				root.FinalizeBait(this);
		}

		static void CurrentDomainProcessExit(object sender, EventArgs e)
		{
			unload = true;
		}
	}
}
