/*
 * A user control in Tahoma with a 6x13 scaling basis. PerformFontScaling, when AutoScale is on,
 * switches to font scaling, runs PerformAutoScale, then restores Inherit mode and writes back the
 * dimensions read after scaling; errors are traced. ScaleControls decides whether children scale.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Controls
{
	public class ScalableControl : System.Windows.Forms.UserControl
	{
		bool m_scale = true;
		bool m_scaleChildren = true;

		public ScalableControl()
		{
			Font = WinUtils.FontTahoma;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		}

		public bool AutoScale
		{
			get { return m_scale; }
			set { m_scale = value; }
		}

		public bool ScaleControls
		{
			get { return m_scaleChildren; }
			set { m_scaleChildren = value; }
		}

		public void PerformFontScaling()
		{
			if (!m_scale)
				return;

			SuspendLayout();
			SizeF originalDim = SizeF.Empty;

			try
			{
				AutoScaleMode = AutoScaleMode.Font;
				PerformAutoScale();
				originalDim = AutoScaleDimensions;
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
			}
			finally
			{
				ResumeLayout(false);
				AutoScaleMode = AutoScaleMode.Inherit;
				AutoScaleDimensions = originalDim;
			}
		}

		protected override bool ScaleChildren
		{
			get
			{
				return m_scaleChildren;
			}
		}
	}
}
