/*
 * Hosts an ActiveX control, identified by the class id passed to AxHost, and forwards Open, Close,
 * Play and Stop to its IAnimation interface. AttachInterfaces fetches that interface once the
 * control is created; until then the field is null and WindowHandle throws
 * InvalidActiveXStateException.
 */
using System;
using System.Windows.Forms;
using JallaRel.DbTools.Wizards.Export;

class AnimationControl : AxHost
{
	private IAnimation animation;

	public AnimationControl() : base("b09de715-87c1-11d1-8be3-0000f8754da1") {}

	public virtual int WindowHandle
	{
		get
		{
			if (animation == null)
				throw new InvalidActiveXStateException("hWnd", ActiveXInvokeKind.PropertyGet);
			return animation.hWnd;
		}
	}

	protected override void AttachInterfaces()
	{
		try 
		{
			animation = (IAnimation) GetOcx();
		}
		catch (Exception) {}
	}

	public void Open(ref string fileName)
	{
		animation.Open(fileName);
	}

	public void Close()
	{
		animation.Close();
	}

	public void Play(ref object repeat, ref object reverse, ref object notify)
	{
		animation.Play(repeat, reverse, notify);
	}

	public void Stop()
	{
		animation.Stop();
	}

	private bool AutoPlay
	{
		set { animation.AutoPlay = value; }
		get { return animation.AutoPlay; }
	}
}
