using System.Diagnostics.CodeAnalysis;

namespace Meldanix.Diagnostics.DebugConsole
{
    partial class DetailView
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox txtDetail;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [ExcludeFromCodeCoverage]
        private void InitializeComponent()
        {
            this.txtDetail = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtDetail
            // 
            this.txtDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDetail.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9F);
            this.txtDetail.Multiline = true;
            this.txtDetail.Name = "txtDetail";
            this.txtDetail.ReadOnly = true;
            this.txtDetail.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtDetail.TabIndex = 0;
            this.txtDetail.WordWrap = false;
            // 
            // DetailView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 400);
            this.Controls.Add(this.txtDetail);
            this.Name = "DetailView";
            this.Text = "Detail View";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
