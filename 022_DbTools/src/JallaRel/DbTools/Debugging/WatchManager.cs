/*
 * Holds the debugger's watch expressions and raises events as they change. Each insert through
 * List fires WatchExpressionChanged via OnInsertComplete. UpdateWatches evaluates every watch
 * against a stack frame, stores the text and the success flag, and fires WatchValueChanged once
 * per watch. Clear fires Cleared after the base class has emptied the list.
 */
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Debugging;
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JallaRel.DbTools.Debugging
{
	#region WatchEventArgs

	public class WatchEventArgs : CancelEventArgs
	{
		private Watch watch;

		public WatchEventArgs(Watch watch)
		{
			this.watch = watch;
		}

		public Watch Watch
		{
			get {return watch;}
		}
	}

	#endregion

	public class WatchManager : CollectionBase, IWatchCollection
	{
		public WatchManager() : base() {}

		public Watch this[int index]
		{
			get {return (Watch)List[index];}
		}

		public void Add(string expression)
		{
			List.Add(new Watch(expression));
		}

		protected override void OnInsertComplete(int index, object value)
		{
			OnWatchExpressionChanged(this, new WatchEventArgs((Watch)value));
		}

		public void UpdateWatches(IStackFrame frame)
		{
			// With no watches nothing is evaluated; otherwise frame is used for each one.
			foreach (Watch watch in InnerList)
			{
				string val;
				watch.IsCorrect = frame.EvaluateExpression(watch.Expression, out val);
				// Value takes whatever the frame wrote out, even when evaluation failed, and
				// IsCorrect tells readers whether to trust it.
				watch.Value = val;
				OnWatchValueChanged(this, new WatchEventArgs(watch));
			}
		}

		#region Implementation of the IWatchCollection interface

		public int Add(Watch watch)
		{
			return List.Add(watch);
		}

		public void CopyTo(Array array)
		{
			InnerList.CopyTo(array);
		}

		public int IndexOf(Watch value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, Watch value)
		{
			// An index past Count appends instead of throwing; for example, Insert(5, w) on three
			// watches adds w as the fourth. Both branches go through List, so the
			// expression-changed event fires.
			if (Count == 0 || index > Count)
			{
				List.Add(value);
			}
			else
			{
				List.Insert(index, value);
			}
		}
		
		public void Remove(Watch value)
		{
			// Null is ignored rather than passed on to List.Remove.
			if (value != null) List.Remove(value);
		}

		public void Sort()
		{
			// Sorting InnerList raises no events and relies on the default comparer, so the Watch
			// items must be comparable.
			InnerList.Sort();
		}

		public event WatchEventHandler WatchValueChanged;
		public event WatchEventHandler WatchExpressionChanged;
		public event EventHandler Cleared;

		public void OnWatchValueChanged(object sender, WatchEventArgs e)
		{
			if (WatchValueChanged != null)
				WatchValueChanged(sender, e);
		}

		public void OnWatchExpressionChanged(object sender, WatchEventArgs e)
		{
			if (WatchExpressionChanged != null)
				WatchExpressionChanged(sender, e);
		}

		private void OnCleared(EventArgs e)
		{
			if (Cleared != null)
				Cleared(this, e);
		}

		protected override void OnClear()
		{
			base.OnClear();
			OnCleared(new EventArgs());
		}

		#endregion
	}
}
