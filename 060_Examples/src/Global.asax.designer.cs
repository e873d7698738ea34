namespace Examples
{
	public partial class Global
	{
		private System.ComponentModel.IContainer components;

		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
	}
}
