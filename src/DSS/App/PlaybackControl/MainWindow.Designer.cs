namespace DSS.App.PlaybackControl
{
	partial class MainWindow
	{
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// MainWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Name = "MainWindow";
			this.ShowInTaskbar = false;
			this.Text = "MainWindow";
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.Load += new System.EventHandler(this.MainWindow_Load);
			this.ResumeLayout(false);
		}
	}
}
