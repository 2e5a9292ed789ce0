using log4net;
using Microsoft.Win32;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;
using System.Management;
using System.Reflection;
using System.Windows.Forms;
using TXTextControl;
using Path = System.IO.Path;

namespace TextControl.TPREdit
{
    /// <summary>
    /// Text Control Report Editor
    /// </summary>
    public partial class TPREditForm : Form, IReportControlHandler
    {
        /// <summary>
        /// log4net logger
        /// </summary>
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Filter used when opening a document
        /// </summary>
        private static readonly string[][] openFilter = new string[8][]
        {
            //TextControl Datei
            new string[2] { "TextControl Datei", "*.tx" },
            //Text Datei
            new string[2] { "Text Datei", "*.txt" },
            //MS Word Datei
            new string[2] { "Word Datei", "*.doc" },
            //MS Word Datei
            new string[2] { "Word Datei", "*.docx" },
            //Hypertext Datei
            new string[2] { "Hypertext Datei", "*.html" },
            //Richtext Datei
            new string[2] { "Richtext Datei", "*.rtf" },
            //TPEdit Datei
            new string[2] { "Alte TPEdit Datei", "*.tx4" },
            //Alle Dateien
            new string[2] { "Alle Dateien", "*.*" },
        };

        /// <summary>
        /// Filter used when saving a document
        /// </summary>
        private static readonly string[][] saveFilter = new string[][]
        {
            //TextControl Datei
            new string[2] { "TextControl Datei", "*.tx" },
	        //Text Datei
	        new string[2] { "Text Datei", "*.txt" },
	        //MS Word Datei
	        new string[2] { "Word Datei", "*.doc" },
	        //MS Word Datei
	        new string[2] { "Word Datei", "*.docx" },
	        //Richtext Datei
	        new string[2] { "Richtext Datei", "*.rtf" },
        };

        /// <summary>
        /// Filter for datafiles
        /// </summary>
        private static readonly string[][] datafileFilter = new string[][] {
            //Report Daten Datei
            new string[2] { "Report Daten Datei", "*.rtx-dat" },
	        //Alle Dateien
	        new string[2] { "Alle Dateien", "*.*" },
        };

        /// <summary>
        /// Filter for RTX files
        /// </summary>
        private static readonly string[][] rtxFilter = new string[][] {
            //Report Datei
            new string[2] { "Report Datei", "*.rtx" },
            //Alle Dateien
            new string[2] { "Alle Dateien", "*.*" },
        };

        /// <summary>
        /// Filter for RLV files
        /// </summary>
        private static readonly string[][] rlvFilter = new string[][] {
            //RLV Datei
            new string[2] { "RLV Datei", "*.rlv" },
	        //Alle Dateien
	        new string[2] { "Alle Dateien", "*.*" } };

        /// <summary>
        /// Filter for PDF files
        /// </summary>
        private static readonly string[][] pdfFilter = new string[][] {
            //PDF Datei
            new string[2] { "PDF Datei", "*.pdf" },
	        //Alle Dateien
	        new string[2] { "Alle Dateien", "*.*" } };

        /// <summary>
        /// Filter for image files
        /// </summary>
        private static readonly string[][] imageFilter = new string[][] {
	        //Windows Bitmap
	        new string[2] { "Windows Bitmap", "*.bmp" },
	        //TIFF Datei
	        new string[2] { "Tagged Image Format", "*.tif" },
	        //Windows Metafile
	        new string[2] { "Windows Metafile", "*.wmf" },
	        //PNG Datei
	        new string[2] { "Portable Network Graphics", "*.png" },
	        //JPEG Datei
	        new string[2] { "JPEG File Interchange Format", "*.jpg" },
	        //GIF Datei
	        new string[2] { "Graphics Interchange Format", "*.gif" },
	        //EMF Datei
	        new string[2] { "Windows Enhanced Metafile", "*.emf" } };

        /// <summary>
        /// Parameterless, void-returning signature, so a block of work can be wrapped as a single
        /// delegate and handed off to run later or elsewhere without passing state along.
        /// </summary>
        private delegate void ProcessAction();

        /// <summary>
        /// Parameterless, void-returning signature kept apart from ProcessAction, so a call that
        /// opens the print dialog has a distinct delegate type of its own.
        /// </summary>
        private delegate void CallPrintDialog();
    }
}
