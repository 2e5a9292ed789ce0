/*
 * Lets the user choose the log4net level, open or truncate the log file, and build a zip for the
 * hotline. A level choice goes to LogUtils at once, and ShowCurrentLevel then redraws the radio
 * buttons from the level LogUtils reports. For the hotline export, the click handler picks the zip
 * name, creates a temp folder, points dataModel's OutputPath and ExportPath at it and sets flags,
 * then starts backgroundWorker. DoWork fills and zips that folder, ProgressChanged feeds
 * progressWindow, and RunWorkerCompleted may send mail, restores dataModel.OutputPath and closes
 * the dialog. fileName, outputPath, reportOutputPath and flags are written on the UI thread before
 * RunWorkerAsync and only read afterwards.
 */
namespace TextControl.TPREdit {
	using System;
	using System.IO;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Diagnostics;


	using TXTextControl;

	using TextControl.Common;

	using log4net;
	using log4net.Core;
	using System.IO.Compression;

	public class ProtocolDialog : System.Windows.Forms.Form {
		private static readonly ILog LOGGER = LogManager.GetLogger(typeof(ProtocolDialog));

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton radioButtonLevelDebug;
		private System.Windows.Forms.RadioButton radioButtonLevelInfo;
		private System.Windows.Forms.RadioButton radioButtonLevelWarn;
		private System.Windows.Forms.RadioButton radioButtonLevelError;
		private System.Windows.Forms.Button buttonLevelDefault;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.Button buttonShowLog;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox textBoxLogFile;
		private System.Windows.Forms.Button buttonLogReset;
		private System.ComponentModel.BackgroundWorker backgroundWorker;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button buttonCreateHotlineExport;
		private System.Windows.Forms.Label labelHotline;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;

		/// <summary>
		/// Foreground color of a level button that is not highlighted. It is set in Load and read
		/// by ShowCurrentLevel.
		/// </summary>
		private Color defaultColor;
        private RuntimeConfig runtimeConfig;
        private DataModel dataModel;

		/// <summary>
		/// Zip path chosen in the save dialog. DoWork writes the archive there, and the completion
		/// handler attaches and reports it.
		/// </summary>
		private string fileName	= null;
		/// <summary>
		/// Temp folder for one export. The click handler creates it, and DoWork zips its files and
		/// then deletes it.
		/// </summary>
		private string outputPath = null;
		// The report's output folder, given back after the export has used its own.
		private string reportOutputPath = null;
		/// <summary>
		/// Bits passed to dataModel.Process. DATAEXPORT is always set, and EXPORT is added when a
		/// user report is loaded.
		/// </summary>
		private int flags = 0;

		/// <summary>
		/// Set only while an export runs. The completion handler closes it and sets it back to
		/// null.
		/// </summary>
		private ProgressWindow progressWindow;

		#region Designer Deklarationen
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion

		/// <summary>
		/// Only stores the collaborators and builds the controls. Configuration and log state are
		/// first read in Load.
		/// </summary>
		public ProtocolDialog(RuntimeConfig runtimeConfig, DataModel dataModel) {
            this.runtimeConfig = runtimeConfig;
            this.dataModel = dataModel;

			InitializeComponent();
		}

		private void ProtocolDialog_Load(object sender, System.EventArgs e) {
			// ReportProgress, which DoWork calls, throws InvalidOperationException unless
			// WorkerReportsProgress is true.
			backgroundWorker.WorkerReportsProgress = true;
			backgroundWorker.WorkerSupportsCancellation = true;

			// Captured before ShowCurrentLevel recolors the buttons, so it holds the unhighlighted
			// color.
			this.defaultColor = radioButtonLevelError.ForeColor;
			// Setting Checked here fires the matching CheckedChanged handler, which sets the same
			// level again and calls ShowCurrentLevel once more.
			this.ShowCurrentLevel();
			string path = LogUtils.GetLogFileName();
			// Read-only box, filled once on load. It is not refreshed after a reset.
			this.textBoxLogFile.Text = path;
		}

		/// <summary>
		/// If the level is none of the four, such as All or Off, no button is checked. All is below
		/// Debug, so all four turn blue. Off is above Error, so none do.
		/// </summary>
		private void ShowCurrentLevel() {
			Level level = LogUtils.GetLogLevel();

			radioButtonLevelError.Checked = (level == Level.Error);
			radioButtonLevelWarn.Checked = (level == Level.Warn);
			radioButtonLevelInfo.Checked = (level == Level.Info);
			radioButtonLevelDebug.Checked = (level == Level.Debug);

			// Levels at or above the selected one are highlighted, since log4net orders Debug <
			// Info < Warn < Error. With Warn selected, Error and Warn turn blue and Info and Debug
			// keep defaultColor.
			radioButtonLevelError.ForeColor = level <= Level.Error ? Color.Blue : defaultColor;
			radioButtonLevelWarn.ForeColor = level <= Level.Warn ? Color.Blue : defaultColor;
			radioButtonLevelInfo.ForeColor = level <= Level.Info ? Color.Blue : defaultColor;
			radioButtonLevelDebug.ForeColor = level <= Level.Debug ? Color.Blue : defaultColor;
		}
            
		private void buttonLevelDefault_Click(object sender, System.EventArgs e) {
			// Stores the currently active level as the startup value in the local settings.
			this.runtimeConfig.localSettings.SetParameter("System.LogLevel", LogUtils.GetLogLevel().Name);
		}

		/// <summary>
		/// The designer gives this button DialogResult OK, so a dialog shown modally also closes
		/// once this handler returns.
		/// </summary>
		private void buttonShowLog_Click(object sender, System.EventArgs e) {
			string logfileName = LogUtils.GetLogFileName();

			// No log file means nothing to open, and no message is shown.
			if (string.IsNullOrEmpty(logfileName) || !File.Exists(logfileName)) {
				return;
			}

			try {
				// Optional path to an external editor in the local settings. An empty or missing
				// file falls back to the shell association below.
				string strEditor = runtimeConfig.localSettings.GetParameter("System.LogFileEditor");
				if (!string.IsNullOrEmpty(strEditor) && File.Exists(strEditor)) {
					// The path is quoted so a name with spaces reaches the editor as one argument.
					// Without a configured, existing editor, the file is opened through its shell
					// association.
					System.Diagnostics.Process.Start(strEditor, "\"" + logfileName + "\"");
				} 
				else {
					System.Diagnostics.Process.Start(logfileName);
				}
			} 
			catch (System.Exception ex) {
				MessageBox.Show("Editor konnte nicht geöffnet werden!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				LOGGER.Error("Editor für Log-Datei konnte nicht geöffnet werden!", ex);
			}
		}

		/// <summary>
		/// CheckedChanged also fires on the button being unchecked. The Checked guard lets only the
		/// newly selected level be applied.
		/// </summary>
		private void radioButtonLevelError_CheckedChanged(object sender, System.EventArgs e) {
			if (radioButtonLevelError.Checked) {
				LogUtils.SetLogLevel(Level.Error);
				this.ShowCurrentLevel();
			}
		}

		private void radioButtonLevelWarn_CheckedChanged(object sender, System.EventArgs e) {
			if (radioButtonLevelWarn.Checked) {
				LogUtils.SetLogLevel(Level.Warn);
				this.ShowCurrentLevel();
			}
		}

		private void radioButtonLevelInfo_CheckedChanged(object sender, System.EventArgs e) {
			if (radioButtonLevelInfo.Checked) {
				LogUtils.SetLogLevel(Level.Info);
				this.ShowCurrentLevel();
			}
		}

		private void radioButtonLevelDebug_CheckedChanged(object sender, System.EventArgs e) {
			if (radioButtonLevelDebug.Checked) {
				LogUtils.SetLogLevel(Level.Debug);
				this.ShowCurrentLevel();
			}
		}

		/// <summary>
		/// The steps run in order: back up the old file, remember the level, reconfigure logging,
		/// then restore the level.
		/// </summary>
		private void buttonLogReset_Click(object sender, System.EventArgs e) {
			string backupName = LogUtils.BackupLogFile();
			Level level = LogUtils.GetLogLevel();

            // The level read before reconfiguring is set again afterwards, so the user's choice
            // carries over to the new file.
            LogUtils.ConfigureLogFile(true);
			LOGGER.Info("Abgeschnitten per Bedienung");
			LogUtils.SetLogLevel(level);

			// Reset is allowed once per opening of the dialog.
			buttonLogReset.Enabled = false;
			MessageBox.Show("Eine neue leere Protokolldatei wurde erstellt.", "Hinweis...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		/// <summary>
		/// Runs on the worker thread. Copies the log, the logo if present and the exported data
		/// into the fresh outputPath, zips every file directly in it, then removes the folder. Any
		/// exception is logged and rethrown so it reaches RunWorkerCompleted as e.Error.
		/// </summary>
		private void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e) {
			try {
				LOGGER.Debug("Prozess Hotline-File erzeugen getartet");

				// Progress is always -1 here, and only the text changes.
				backgroundWorker.ReportProgress(-1, "Log Datei kopieren");

                string logFileName = LogUtils.GetLogFileName();
				// File.Copy does not overwrite. outputPath is newly created per export, so the
				// target does not exist yet.
				File.Copy(logFileName, outputPath + Path.DirectorySeparatorChar + Path.GetFileName(logFileName));

                // The logo belongs to a user report, so it is looked up only when one is loaded. A
                // null result from GetLogoFileName means there is no logo to copy.
                if(dataModel.UserReport != null) {
                    backgroundWorker.ReportProgress(-1, "Logo Datei kopieren");
                    string logo = TextControlUtils.GetLogoFileName(runtimeConfig.config.defaultLogoName, dataModel.GetDocumentPath());
                    if (logo != null) File.Copy(logo, outputPath + Path.DirectorySeparatorChar + Path.GetFileName(logo));
                }

				dataModel.BackgroundWorker = backgroundWorker;
				// Writes its export into outputPath through OutputPath and ExportPath, set before
				// the worker started. It must run before the zip is built.
				dataModel.Process(flags);
	
				backgroundWorker.ReportProgress(-1, "Zip Datei erstellen");

				ZipStorer zipHotline = ZipStorer.Create(fileName, "Hotline File for TPREdit");
				// Only top-level files are packed. Subfolders are not searched.
				string[] files = Directory.GetFiles(outputPath);
				foreach(string file in files) {
					backgroundWorker.ReportProgress(-1, string.Format("{0} packen", Path.GetFileName(file)));

					// Each entry is stored under its bare file name with Deflate and an empty
					// comment, so the archive has no folder structure.
					zipHotline.AddFile(ZipStorer.Compression.Deflate, file, Path.GetFileName(file), "");
				}
				
				// Close finishes the archive, which must happen before the completion handler
				// attaches it to the mail.
				zipHotline.Close();

				// Recursive delete of the temp folder, once its files are inside the zip.
				Directory.Delete(outputPath, true);

				LOGGER.Debug("Prozess Hotline-File erzeugen beendet");
			} 
			catch (Exception ex) {
				LOGGER.ErrorFormat("Laden der Daten gescheitert: \n{0}", ex.ToString());
                throw ex;
			}
		}

		/// <summary>
		/// Runs on the UI thread. The cast expects a string state, which every ReportProgress call
		/// in DoWork passes.
		/// </summary>
		private void backgroundWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e) {
			// Progress can arrive after completion has closed the window and set it to null.
			if (progressWindow != null && progressWindow.Visible) {
				progressWindow.SetText((string) e.UserState);
				progressWindow.SetProgress(e.ProgressPercentage);
			}
		}

		/// <summary>
		/// Mail is attempted only on success without cancellation and with a configured hotline
		/// address. A MAPI error is only logged, and the success message still follows. Every path
		/// ends by closing this dialog with OK.
		/// </summary>
		private void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e) {
			if (e.Error == null) {
				if (!e.Cancelled) {
					if(!string.IsNullOrEmpty(runtimeConfig.config.eMailHotline)) {
						progressWindow.SetText("Mail senden...");
						progressWindow.SetProgress(-1);
						progressWindow.Cancellation = null;

					    global::TextControl.Mail.MAPI mapi = new global::TextControl.Mail.MAPI();

						mapi.AddAttachment(fileName);
						mapi.AddRecipientTo(runtimeConfig.config.eMailHotline);
						// Opens a mail window with the zip attached and placeholder text. A
						// nonzero return is treated as failure and only logged.
						int err = mapi.SendMailPopup("TPREdit Problem", "<<Beschreibung>>");
						if(err != 0) LOGGER.ErrorFormat("Fehler beim Senden der Hotline-Mail: {0}", mapi.GetLastError());
					}
					LOGGER.InfoFormat("Exportdatei für die Hotline erfolgreich erstellt: {0}", fileName);
					MessageBox.Show(string.Format("Exportdatei für die Hotline erfolgreich erstellt: \n\n{0}", fileName), "Hinweis...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}

				progressWindow.Close();
				progressWindow = null;
			} 
			else {
				// Both the message and the stack trace of the worker's exception go into the
				// details dialog, shown modal over this form before the progress window closes.
				string message = string.Format("Unerwarteter Fehler bei der Verarbeitung!\n{0}\n{1}", e.Error.Message, e.Error.StackTrace.ToString());
				List<string> lines = new List<string>();
				lines.Add(message);

				FailureDetailsDialog dialog = new FailureDetailsDialog("Hinweis", new string[] { "Bei der Verarbeitung sind Fehler aufgetreten.", "", "Bitte prüfen Sie die Log-Datei!" }, lines);
				dialog.StartPosition = FormStartPosition.CenterParent;
				dialog.ShowDialog(this);

				progressWindow.Close();
				progressWindow = null;
			}

			// Gives back the output folder saved before the export, on success, cancellation and
			// error alike.
			dataModel.OutputPath = reportOutputPath;
			this.UseWaitCursor = false;
			Cursor.Current = Cursors.Default;

			// The dialog always closes after an export, so another export needs the dialog to be
			// opened again.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void buttonCreateHotlineExport_Click(object sender, System.EventArgs e) {
			saveFileDialog.DefaultExt = "*.zip";
			// Without a user report, the default name is "Hotline_ex" followed by 14 digits for
			// yyyyMMddHHmmss. The quoted 'ex' is copied literally.
			saveFileDialog.FileName = dataModel.UserReport != null ? Path.GetFileNameWithoutExtension(dataModel.UserReport.UserFileName) : "Hotline_" + DateTime.Now.ToString("'ex'yyyyMMddHHmmss");
			saveFileDialog.Filter = "Hotline-Datei (*.zip)|*.zip";
			saveFileDialog.Title = "Hotline-Datei speichern";

			// Checking IsBusy before the save dialog is shown prevents a second export from
			// starting while one is running.
			if(!backgroundWorker.IsBusy && saveFileDialog.ShowDialog(this) == DialogResult.OK) {
				fileName	= saveFileDialog.FileName;
				
				// The second-resolution timestamp gives "ex" plus 14 digits as the folder name,
				// unique per export.
				outputPath = Path.GetTempPath() + Path.DirectorySeparatorChar + DateTime.Now.ToString("'ex'yyyyMMddHHmmss");
				Directory.CreateDirectory(outputPath);

				// Saved here and restored by RunWorkerCompleted, because the next line sends the
				// export into the temp folder.
				reportOutputPath = dataModel.OutputPath;
				dataModel.OutputPath = outputPath;
				// Default export file name, used when no user report is loaded.
				dataModel.ExportPath = outputPath + Path.DirectorySeparatorChar + "DATA.RTX-DAT";
				// EXPORT is added only when a user report is loaded, and the export file is then
				// named after that report.
				flags = DataModel.DATAEXPORT;
				if(dataModel.UserReport != null) {
					flags |= DataModel.EXPORT;
					dataModel.ExportPath = outputPath + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(dataModel.UserReport.UserFileName) + ".RTX-DAT";
				}
	
				this.UseWaitCursor = true;
				Cursor.Current = Cursors.WaitCursor;
				// Lets the wait cursor paint before the worker starts.
				Application.DoEvents();

				// The worker is started only when it is idle.
				if(!backgroundWorker.IsBusy) {
					// foreground process
					progressWindow = new ProgressWindow(backgroundWorker, null);
					// Shown modeless with this form as owner, so this handler returns and the UI
					// thread can deliver progress events.
					progressWindow.Show(this);
					progressWindow.BringToFront();
					
					LOGGER.DebugFormat("Hintergrundprozess starten");

					// start background process
					backgroundWorker.RunWorkerAsync(dataModel);

					LOGGER.DebugFormat("Hintergrundprozess starten abgeschlossen");
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// disposing is true only for an explicit Dispose call, not a finalizer. Only then are
			// the designer components released.
			if( disposing ) {
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form-Designer-generierter Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonLevelDefault = new System.Windows.Forms.Button();
            this.radioButtonLevelDebug = new System.Windows.Forms.RadioButton();
            this.radioButtonLevelInfo = new System.Windows.Forms.RadioButton();
            this.radioButtonLevelWarn = new System.Windows.Forms.RadioButton();
            this.radioButtonLevelError = new System.Windows.Forms.RadioButton();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonShowLog = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonLogReset = new System.Windows.Forms.Button();
            this.textBoxLogFile = new System.Windows.Forms.TextBox();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.labelHotline = new System.Windows.Forms.Label();
            this.buttonCreateHotlineExport = new System.Windows.Forms.Button();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.buttonLevelDefault);
            this.groupBox1.Controls.Add(this.radioButtonLevelDebug);
            this.groupBox1.Controls.Add(this.radioButtonLevelInfo);
            this.groupBox1.Controls.Add(this.radioButtonLevelWarn);
            this.groupBox1.Controls.Add(this.radioButtonLevelError);
            this.groupBox1.Location = new System.Drawing.Point(12, 15);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(271, 145);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Level";
            // 
            // buttonLevelDefault
            // 
            this.buttonLevelDefault.Location = new System.Drawing.Point(6, 111);
            this.buttonLevelDefault.Name = "buttonLevelDefault";
            this.buttonLevelDefault.Size = new System.Drawing.Size(127, 23);
            this.buttonLevelDefault.TabIndex = 5;
            this.buttonLevelDefault.Text = "Als Startwert setzen";
            this.buttonLevelDefault.UseVisualStyleBackColor = true;
            this.buttonLevelDefault.Click += new System.EventHandler(this.buttonLevelDefault_Click);
            // 
            // radioButtonLevelDebug
            // 
            this.radioButtonLevelDebug.AutoSize = true;
            this.radioButtonLevelDebug.Location = new System.Drawing.Point(6, 88);
            this.radioButtonLevelDebug.Name = "radioButtonLevelDebug";
            this.radioButtonLevelDebug.Size = new System.Drawing.Size(57, 17);
            this.radioButtonLevelDebug.TabIndex = 4;
            this.radioButtonLevelDebug.TabStop = true;
            this.radioButtonLevelDebug.Text = "Debug";
            this.radioButtonLevelDebug.UseVisualStyleBackColor = true;
            this.radioButtonLevelDebug.CheckedChanged += new System.EventHandler(this.radioButtonLevelDebug_CheckedChanged);
            // 
            // radioButtonLevelInfo
            // 
            this.radioButtonLevelInfo.AutoSize = true;
            this.radioButtonLevelInfo.Location = new System.Drawing.Point(6, 65);
            this.radioButtonLevelInfo.Name = "radioButtonLevelInfo";
            this.radioButtonLevelInfo.Size = new System.Drawing.Size(77, 17);
            this.radioButtonLevelInfo.TabIndex = 3;
            this.radioButtonLevelInfo.TabStop = true;
            this.radioButtonLevelInfo.Text = "Information";
            this.radioButtonLevelInfo.UseVisualStyleBackColor = true;
            this.radioButtonLevelInfo.CheckedChanged += new System.EventHandler(this.radioButtonLevelInfo_CheckedChanged);
            // 
            // radioButtonLevelWarn
            // 
            this.radioButtonLevelWarn.AutoSize = true;
            this.radioButtonLevelWarn.Location = new System.Drawing.Point(6, 42);
            this.radioButtonLevelWarn.Name = "radioButtonLevelWarn";
            this.radioButtonLevelWarn.Size = new System.Drawing.Size(69, 17);
            this.radioButtonLevelWarn.TabIndex = 2;
            this.radioButtonLevelWarn.TabStop = true;
            this.radioButtonLevelWarn.Text = "Warnung";
            this.radioButtonLevelWarn.UseVisualStyleBackColor = true;
            this.radioButtonLevelWarn.CheckedChanged += new System.EventHandler(this.radioButtonLevelWarn_CheckedChanged);
            // 
            // radioButtonLevelError
            // 
            this.radioButtonLevelError.AutoSize = true;
            this.radioButtonLevelError.Location = new System.Drawing.Point(6, 19);
            this.radioButtonLevelError.Name = "radioButtonLevelError";
            this.radioButtonLevelError.Size = new System.Drawing.Size(54, 17);
            this.radioButtonLevelError.TabIndex = 1;
            this.radioButtonLevelError.TabStop = true;
            this.radioButtonLevelError.Text = "Fehler";
            this.radioButtonLevelError.UseVisualStyleBackColor = true;
            this.radioButtonLevelError.CheckedChanged += new System.EventHandler(this.radioButtonLevelError_CheckedChanged);
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonClose.Location = new System.Drawing.Point(193, 335);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(90, 23);
            this.buttonClose.TabIndex = 13;
            this.buttonClose.Text = "Schliessen";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // buttonShowLog
            // 
            this.buttonShowLog.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonShowLog.Location = new System.Drawing.Point(175, 45);
            this.buttonShowLog.Name = "buttonShowLog";
            this.buttonShowLog.Size = new System.Drawing.Size(90, 23);
            this.buttonShowLog.TabIndex = 9;
            this.buttonShowLog.Text = "Anzeigen";
            this.buttonShowLog.UseVisualStyleBackColor = true;
            this.buttonShowLog.Click += new System.EventHandler(this.buttonShowLog_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.buttonLogReset);
            this.groupBox2.Controls.Add(this.textBoxLogFile);
            this.groupBox2.Controls.Add(this.buttonShowLog);
            this.groupBox2.Location = new System.Drawing.Point(12, 166);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(271, 79);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Datei";
            // 
            // buttonLogReset
            // 
            this.buttonLogReset.Location = new System.Drawing.Point(79, 45);
            this.buttonLogReset.Name = "buttonLogReset";
            this.buttonLogReset.Size = new System.Drawing.Size(90, 23);
            this.buttonLogReset.TabIndex = 8;
            this.buttonLogReset.Text = "Abschneiden";
            this.buttonLogReset.UseVisualStyleBackColor = true;
            this.buttonLogReset.Click += new System.EventHandler(this.buttonLogReset_Click);
            // 
            // textBoxLogFile
            // 
            this.textBoxLogFile.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxLogFile.Location = new System.Drawing.Point(6, 19);
            this.textBoxLogFile.Name = "textBoxLogFile";
            this.textBoxLogFile.ReadOnly = true;
            this.textBoxLogFile.Size = new System.Drawing.Size(259, 20);
            this.textBoxLogFile.TabIndex = 7;
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.labelHotline);
            this.groupBox3.Controls.Add(this.buttonCreateHotlineExport);
            this.groupBox3.Location = new System.Drawing.Point(12, 251);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(271, 78);
            this.groupBox3.TabIndex = 10;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Hotline";
            // 
            // labelHotline
            // 
            this.labelHotline.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.labelHotline.Location = new System.Drawing.Point(6, 16);
            this.labelHotline.Name = "labelHotline";
            this.labelHotline.Size = new System.Drawing.Size(259, 26);
            this.labelHotline.TabIndex = 11;
            this.labelHotline.Text = "Erstellen einer Datei für die Hotline zum Nachstellen von Problemen";
            this.labelHotline.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonCreateHotlineExport
            // 
            this.buttonCreateHotlineExport.Location = new System.Drawing.Point(175, 45);
            this.buttonCreateHotlineExport.Name = "buttonCreateHotlineExport";
            this.buttonCreateHotlineExport.Size = new System.Drawing.Size(90, 23);
            this.buttonCreateHotlineExport.TabIndex = 12;
            this.buttonCreateHotlineExport.Text = "Erzeugen";
            this.buttonCreateHotlineExport.UseVisualStyleBackColor = true;
            this.buttonCreateHotlineExport.Click += new System.EventHandler(this.buttonCreateHotlineExport_Click);
            // 
            // ProtocolDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(297, 368);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProtocolDialog";
            this.Text = "Protokoll";
            this.Load += new System.EventHandler(this.ProtocolDialog_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
