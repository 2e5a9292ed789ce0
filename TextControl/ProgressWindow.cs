/*
 * Shows a small progress dialog tied to a BackgroundWorker, with optional cancellation. The caller
 * sets Cancellation and then calls SetText and SetProgress. Once a cancellation is pending, both
 * calls stop updating, so the message set by the Cancel button stays on screen. ProcessData
 * bundles flags and handler delegates, and NoCancellation and NoStatusAdapter are no-op
 * implementations of the two interfaces.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Resources;
using TextControl.Common;

namespace TextControl 
{
    public partial class ProgressWindow : Form
    {
        private BackgroundWorker backgroundWorker;
        private ProcessData processData;
        private ICancellation cancellation;

        public ProgressWindow(BackgroundWorker backgroundWorker, ProcessData processData) {
            this.backgroundWorker = backgroundWorker;
            this.processData = processData;
            InitializeComponent();
            String moduleName = Utils.GetModuleName();
            String resourcesPath = "TextControl." + moduleName + ".renmeNix.BMP";
            // Replaces the logo loaded by InitializeComponent with a bitmap resource whose name
            // includes the module name.
            logoPictureBox.Image = (Bitmap) Utils.GetBitmapResourceByName(resourcesPath, null);
        }
        public ProcessData ProcessData
        {
            get { return processData; }
            set { processData = value; }
        }
        public ICancellation Cancellation
        {
            get { return cancellation; }
            set { 
                cancellation = value;
                // The Cancel button is shown only while a cancellation object is set.
                cancelButton.Visible = cancellation != null;
            }
        }
        public void SetText(string text)
        {
            // After cancellation is requested, updates are ignored so the label keeps the
            // cancelling text.
            if(cancellation == null || !cancellation.IsCancellationPending())
            {
                cancelButton.Visible = cancellation != null;
                progressLabel.Text = text;
            }
        }
        public void SetProgress(int value)
        {
            if(cancellation == null || !cancellation.IsCancellationPending())
            {
                cancelButton.Visible = cancellation != null;
                // A negative value hides the bar, so -1 hides it, while 40 shows it at 40. A
                // non-negative value must lie within the bar's Minimum..Maximum (0..100 unless
                // changed), or ProgressBar throws.
                progressBar.Visible = (value >= 0);
                if(value >= 0)
                {
                    progressBar.Value = value;
                }
            }
        }
        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Only marks the cancellation as pending; the running work has to check
            // IsCancellationPending itself.
            if(backgroundWorker != null && cancellation != null)
            {
                cancellation.SetCancellationPending(true);
                progressBar.Visible = false;
                progressLabel.Text = "Wird abgebrochen...";
                cancelButton.Visible = false;
            }
        }
        private void ProgressWindow_Load(object sender, EventArgs e)
        {
            if(Owner != null && Owner.WindowState == FormWindowState.Normal)
            {
                // Offsets the dialog 70 and 60 pixels from the owner's top-left corner, but only
                // when the owner is neither minimized nor maximized.
                Location = new Point(Owner.Location.X + 70, Owner.Location.Y + 60);
            }
            String moduleName = Utils.GetModuleName();
            // Overrides the designer's title with one built from the module name.
            this.Text = moduleName + " arbeitet...";
            progressBar.Visible = false;
            progressLabel.Text = "Bitte warten...";
            cancelButton.Visible = cancellation != null;
        }
    }
    /// <summary>
    /// If used as Cancellation, the button is shown, but IsCancellationPending stays false, so
    /// later SetText and SetProgress calls keep updating.
    /// </summary>
    public class NoCancellation : ICancellation
    {
        public bool IsCancellationPending()
        {
            return false;
        }
        public void SetCancellationPending(bool value)
        {
            // do nothing
        }
    }
    public class NoStatusAdapter : IStatusAdapter
    {
        public void printProgress(int percent, string state) {
            // do nothing
        }
    }
    public class ProcessData
    {
        public int flags;
        public ProcessHandler processHandler;
        public CompleteWorkHandler completeWorkHandler;
        public CancelWorkHandler cancelWorkHandler;
        
        public ProcessData(int flags, ProcessHandler processHandler, 
                           CompleteWorkHandler completeWorkHandler, CancelWorkHandler cancelWorkHandler)
        {
            this.flags = flags;
            this.processHandler = processHandler;
            this.completeWorkHandler = completeWorkHandler;
            this.cancelWorkHandler = cancelWorkHandler;
        }
    }
}
