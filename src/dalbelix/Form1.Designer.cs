namespace dalbelix
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;
        private Microsoft.Web.WebView2.WinForms.WebView2 webView21;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            webView21 = new Microsoft.Web.WebView2.WinForms.WebView2();
            SuspendLayout();
            webView21.AllowExternalDrop = true;
            webView21.Dock = System.Windows.Forms.DockStyle.Fill;
            webView21.Location = new System.Drawing.Point(0, 0);
            webView21.Name = "webView21";
            webView21.Size = new System.Drawing.Size(1280, 800);
            webView21.TabIndex = 0;
            webView21.ZoomFactor = 1D;
            ClientSize = new System.Drawing.Size(1280, 800);
            Controls.Add(webView21);
            Name = "Form1";
            Text = "dalbelix";
            ResumeLayout(false);
        }
    }
}
