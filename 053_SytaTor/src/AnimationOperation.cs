/*
 * Runs the given ProjectUpdateManager's current task as this AsyncUIOperation's work, and can
 * store a bitmap in the inherited animation field.
 */
using JallaRel.DbTools.Utils;

internal sealed class AnimationOperation : AsyncUIOperation {
	private ProjectUpdateManager updateManager;

	internal void SetAnimation(System.Drawing.Bitmap image) {
		animation = image;
	}
	public AnimationOperation(ProjectUpdateManager manager) {
		this.updateManager = manager;
	}
	protected override void DoWork() {
		updateManager.ExecuteCurrentTask();
	}
}
