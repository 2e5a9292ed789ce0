/*
 * Entry point that hands the command-line arguments to Start.start and, when an exception escapes
 * it, shows the message and stack trace in a FailureDetailsDialog instead of letting the process
 * end with an unhandled exception.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using log4net;

namespace TextControl.TPREdit
{
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // sichert den Sprung ins OOP

                String executablePath = Path.GetDirectoryName(Application.ExecutablePath);

                Start start = new Start();
                start.start(args);
            }
            catch (Exception ex)
            {
                string msg = String.Format("Unerwarteter Fehler bei der Verarbeitung!\n{0}\n{1}", ex.Message, ex.StackTrace.ToString());
                List<string> details = new List<string>();
                details.Add(msg);
                // Unlike the handlers in Start, this path writes nothing to the log and does not
                // call Environment.Exit; Main simply returns after the dialog is closed.
                FailureDetailsDialog failureDetailsDialog = new FailureDetailsDialog("Hinweis (Programm)", new string[] { "Bei der Verarbeitung sind Fehler aufgetreten.", "", "Bitte prüfen Sie die Log-Datei!" }, details);
                failureDetailsDialog.StartPosition = FormStartPosition.CenterParent;
                failureDetailsDialog.ShowDialog();
            }
        }
    }
}
