using System.Diagnostics.CodeAnalysis;

namespace Meldanix.Diagnostics.DebugConsole
{
    partial class UserPref
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblLogCeiling;
        private System.Windows.Forms.Label lblLogDeck;
        private System.Windows.Forms.Button btnRestoreDefault;
        private System.Windows.Forms.Button btnAccept;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.NumericUpDown numLogCeiling;
        private System.Windows.Forms.NumericUpDown numLogDeck;
        private System.Windows.Forms.Label lblGridCellMaxHeight;
        private System.Windows.Forms.NumericUpDown numGridCellMaxHeight;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserPref));
            this.lblLogCeiling = new System.Windows.Forms.Label();
            this.lblLogDeck = new System.Windows.Forms.Label();
            this.btnRestoreDefault = new System.Windows.Forms.Button();
            this.btnAccept = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.numLogCeiling = new System.Windows.Forms.NumericUpDown();
            this.numLogDeck = new System.Windows.Forms.NumericUpDown();
            this.lblGridCellMaxHeight = new System.Windows.Forms.Label();
            this.numGridCellMaxHeight = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.numLogCeiling)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLogDeck)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numGridCellMaxHeight)).BeginInit();
            this.SuspendLayout();
            // 
            // lblLogCeiling
            // 
            this.lblLogCeiling.AutoSize = true;
            this.lblLogCeiling.Location = new System.Drawing.Point(14, 16);
            this.lblLogCeiling.Name = "lblLogCeiling";
            this.lblLogCeiling.Size = new System.Drawing.Size(59, 13);
            this.lblLogCeiling.TabIndex = 0;
            this.lblLogCeiling.Text = "Log Ceiling";
            // 
            // lblLogDeck
            // 
            this.lblLogDeck.AutoSize = true;
            this.lblLogDeck.Location = new System.Drawing.Point(14, 43);
            this.lblLogDeck.Name = "lblLogDeck";
            this.lblLogDeck.Size = new System.Drawing.Size(54, 13);
            this.lblLogDeck.TabIndex = 2;
            this.lblLogDeck.Text = "Log Deck";
            // 
            // btnRestoreDefault
            // 
            this.btnRestoreDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRestoreDefault.Location = new System.Drawing.Point(12, 127);
            this.btnRestoreDefault.Name = "btnRestoreDefault";
            this.btnRestoreDefault.Size = new System.Drawing.Size(75, 23);
            this.btnRestoreDefault.TabIndex = 7;
            this.btnRestoreDefault.Text = "Default";
            this.btnRestoreDefault.UseVisualStyleBackColor = true;
            this.btnRestoreDefault.Click += new System.EventHandler(this.btnRestoreDefault_Click);
            // 
            // btnAccept
            // 
            this.btnAccept.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAccept.Location = new System.Drawing.Point(224, 127);
            this.btnAccept.Name = "btnAccept";
            this.btnAccept.Size = new System.Drawing.Size(75, 23);
            this.btnAccept.TabIndex = 8;
            this.btnAccept.Text = "Accept";
            this.btnAccept.UseVisualStyleBackColor = true;
            this.btnAccept.Click += new System.EventHandler(this.btnAccept_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(305, 127);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // numLogCeiling
            // 
            this.numLogCeiling.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numLogCeiling.Location = new System.Drawing.Point(224, 14);
            this.numLogCeiling.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numLogCeiling.Name = "numLogCeiling";
            this.numLogCeiling.Size = new System.Drawing.Size(156, 20);
            this.numLogCeiling.TabIndex = 10;
            this.numLogCeiling.Value = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numLogCeiling.ValueChanged += new System.EventHandler(this.numLogCeiling_ValueChanged);
            // 
            // numLogDeck
            // 
            this.numLogDeck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numLogDeck.Location = new System.Drawing.Point(224, 41);
            this.numLogDeck.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numLogDeck.Name = "numLogDeck";
            this.numLogDeck.Size = new System.Drawing.Size(156, 20);
            this.numLogDeck.TabIndex = 11;
            this.numLogDeck.Value = new decimal(new int[] { 5000, 0, 0, 0 });
            this.numLogDeck.ValueChanged += new System.EventHandler(this.numLogDeck_ValueChanged);
            // 
            // lblGridCellMaxHeight
            // 
            this.lblGridCellMaxHeight.AutoSize = true;
            this.lblGridCellMaxHeight.Location = new System.Drawing.Point(14, 68);
            this.lblGridCellMaxHeight.Name = "lblGridCellMaxHeight";
            this.lblGridCellMaxHeight.Size = new System.Drawing.Size(144, 13);
            this.lblGridCellMaxHeight.TabIndex = 18;
            this.lblGridCellMaxHeight.Text = "Grid Cell Max Height (in lines)";
            // 
            // numGridCellMaxHeight
            // 
            this.numGridCellMaxHeight.Location = new System.Drawing.Point(224, 66);
            this.numGridCellMaxHeight.Name = "numGridCellMaxHeight";
            this.numGridCellMaxHeight.Size = new System.Drawing.Size(156, 20);
            this.numGridCellMaxHeight.TabIndex = 19;
            this.numGridCellMaxHeight.Value = new decimal(new int[] { 3, 0, 0, 0 });
            this.numGridCellMaxHeight.ValueChanged += new System.EventHandler(this.numGridCellMaxHeight_ValueChanged);
            // 
            // UserPref
            // 
            this.AcceptButton = this.btnAccept;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 184);
            this.Controls.Add(this.numGridCellMaxHeight);
            this.Controls.Add(this.lblGridCellMaxHeight);
            this.Controls.Add(this.numLogDeck);
            this.Controls.Add(this.numLogCeiling);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnAccept);
            this.Controls.Add(this.btnRestoreDefault);
            this.Controls.Add(this.lblLogDeck);
            this.Controls.Add(this.lblLogCeiling);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(400, 200);
            this.MinimumSize = new System.Drawing.Size(400, 200);
            this.Name = "UserPref";
            this.Text = "Preferences";
            ((System.ComponentModel.ISupportInitialize)(this.numLogCeiling)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLogDeck)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numGridCellMaxHeight)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
