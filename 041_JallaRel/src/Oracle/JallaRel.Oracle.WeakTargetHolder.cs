/*
 * Pairs a strongly held value with a weakly referenced target, so the target can be collected
 * while the value stays. GetTarget returns null before any SetTarget or once the target is
 * collected.
 */
namespace JallaRel.Oracle
{
  internal class WeakTargetHolder
  {
    private object value;
    private System.WeakReference targetReference;

    public WeakTargetHolder(object value) => this.value = value;

    public object GetValue() => this.value;

    public void SetValue(object value) => this.value = value;

    public JallaRel.Common.a GetTarget() => this.targetReference != null ? (JallaRel.Common.a) this.targetReference.Target : null;

    /// <summary>
    /// Each call replaces the WeakReference; passing null stores one whose Target is null.
    /// </summary>
    public void SetTarget(JallaRel.Common.a target) => this.targetReference = new System.WeakReference((object) target);
  }
}
