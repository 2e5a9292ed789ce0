using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TextControl
{
    partial class ProgressWindow
    {
        private IContainer components;
        private Label progressLabel;
        private PictureBox logoPictureBox;
        private ProgressBar progressBar;
        private Button cancelButton;

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProgressWindow));
            this.progressLabel = new Label();
            this.logoPictureBox = new PictureBox();
            this.progressBar = new ProgressBar();
            this.cancelButton = new Button();
            ((ISupportInitialize)this.logoPictureBox).BeginInit();
            this.SuspendLayout();
            // 
            // progressLabel
            // 
            this.progressLabel.AutoSize = true;
            this.progressLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.progressLabel.ForeColor = SystemColors.HotTrack;
            this.progressLabel.Location = new Point(98, 9);
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Size = new Size(106, 20);
            this.progressLabel.TabIndex = 0;
            this.progressLabel.Text = "Bitte warten...";
            this.progressLabel.TextAlign = ContentAlignment.TopCenter;
            // 
            // logoPictureBox
            // 
            this.logoPictureBox.Image = ((Image)(resources.GetObject("logoPictureBox.Image")));
            this.logoPictureBox.Location = new Point(12, 9);
            this.logoPictureBox.Name = "logoPictureBox";
            this.logoPictureBox.Size = new Size(75, 75);
            this.logoPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            this.logoPictureBox.TabIndex = 13;
            this.logoPictureBox.TabStop = false;
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(102, 32);
            this.progressBar.MarqueeAnimationSpeed = 50;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(293, 20);
            this.progressBar.TabIndex = 14;
            this.progressBar.Visible = false;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(209, 58);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 15;
            this.cancelButton.Text = "Abbrechen";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            // 
            // ProgressWindow
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(424, 92);
            this.ControlBox = false;
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.logoPictureBox);
            this.Controls.Add(this.progressLabel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "ProgressWindow";
            this.Text = "TPEdit arbeitet...";
            this.Load += new EventHandler(this.ProgressWindow_Load);
            ((ISupportInitialize)this.logoPictureBox).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
