/*
 * Runs a modal print dialog where the user picks a printer, page range, copies, collation, duplex
 * mode and paper trays for the first and the remaining pages, and writes those choices into one
 * shared PrinterSettings object. Before showing it, the caller sets PrinterSettings, Schacht1,
 * SchachtN and AktuelleSeite. On Load the printer list and duplex choices are filled and
 * UpdateData copies the current settings into the controls. Changing the printer selection fills
 * the tray combo boxes through UpdateSchacht and FillPaperSourceComboBox. Drucken validates and
 * stores everything through SubmitPrinterSettings, then records the chosen tray RawKind values.
 * Einstellungen opens the printer driver's own dialog on the same settings.
 */
using log4net;
using System;
using System.Management;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Printing;

namespace TextControl.TPREdit
{
    public class PageSettings : Form
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(TextControl.TPREdit.PageSettings));

        /// <summary>
        /// Win32 call used twice by OpenPrinterPropertiesDialog: once to ask for the driver's
        /// buffer size and once to show the driver dialog and fill that buffer.
        /// </summary>
        [DllImport("winspool.Drv", EntryPoint = "DocumentPropertiesW", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int DocumentProperties(IntPtr hwnd, IntPtr hPrinter, [MarshalAs(UnmanagedType.LPWStr)] string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, int fMode);

        /// <summary>
        /// The three kernel32 imports handle the global memory blocks behind the DEVMODE handles
        /// that PrinterSettings.GetHdevmode hands out.
        /// </summary>
        [DllImport("kernel32.dll", ExactSpelling = true)]
        public static extern IntPtr GlobalFree(IntPtr handle);

        [DllImport("kernel32.dll", ExactSpelling = true)]
        public static extern IntPtr GlobalLock(IntPtr handle);

        [DllImport("kernel32.dll", ExactSpelling = true)]
        public static extern IntPtr GlobalUnlock(IntPtr handle);

        /// <summary>
        /// The settings object the dialog edits in place; the caller reads its results back through
        /// the PrinterSettings property after the dialog closes.
        /// </summary>
        PrinterSettings printerSettings = new PrinterSettings();

        /// <summary>
        /// Tray selections are stored as PaperSource.RawKind values; -1 means no tray chosen, and
        /// UpdateSchacht then keeps the printer's default source.
        /// </summary>
        private int schacht1 = -1;
        private int schachtN = -1;
        /// <summary>
        /// Page number used for the "Aktuelle Seite" option; while it is negative, UpdateData
        /// disables that radio button.
        /// </summary>
        private int aktuelleSeite = -1;

        Dictionary<string, string> printerStatus = new Dictionary<string, string>();

        public PageSettings(Control parent)
        {
            this.StartPosition = FormStartPosition.CenterParent;
            InitializeComponent();

            printerStatus.Add("1", "Andere");
            printerStatus.Add("2", "Unbekannt");
            printerStatus.Add("3", "Bereit");
            printerStatus.Add("4", "Drucken");
            printerStatus.Add("5", "Aufwärmen");
            printerStatus.Add("6", "Drucken abgebrochen");
            printerStatus.Add("7", "Offline");
        }

        public PrinterSettings PrinterSettings
        {
            get { return printerSettings; }
            set { printerSettings = value; }
        }

        public int Schacht1
        {
            get { return schacht1; }
            set { schacht1 = value; }
        }

        public int SchachtN
        {
            get { return schachtN; }
            set { schachtN = value; }
        }

        public int AktuelleSeite
        {
            get { return aktuelleSeite; }
            set { aktuelleSeite = value; }
        }

        private void PageSettings_Load(object sender, EventArgs e)
        {
            // Binds the Duplex enum values to German labels, so SelectedValue reads and writes
            // Duplex values directly in UpdateData, listPrinter_SelectedIndexChanged and
            // SubmitPrinterSettings.
            System.Data.DataTable dataSourceDuplex = new DataTable("duplex");
            dataSourceDuplex.Columns.Add("value", typeof(Duplex));
            dataSourceDuplex.Columns.Add("text", typeof(string));
            dataSourceDuplex.Rows.Add(new object[] { Duplex.Simplex, "1-Seitig" });
            dataSourceDuplex.Rows.Add(new object[] { Duplex.Vertical, "Wenden, lange Kante" });
            dataSourceDuplex.Rows.Add(new object[] { Duplex.Horizontal, "Wenden, kurze Kante" });
            comboBoxDuplex.ValueMember = "value";
            comboBoxDuplex.DisplayMember = "text";
            comboBoxDuplex.DataSource = dataSourceDuplex;

            // Every list item refers to the single "printer" image by key, so this list only has
            // to hold that one icon.
            ImageList imageListSmall = new ImageList();
            imageListSmall.ColorDepth = ColorDepth.Depth8Bit;
            imageListSmall.TransparentColor = Color.Transparent;
            imageListSmall.ImageSize = new System.Drawing.Size(16, 16);

            imageListSmall.Images.Add("printer", Properties.Resources.Printer);

            this.listPrinter.SmallImageList = imageListSmall;

            // The item shows a shortened name while Tag keeps the full printer name, and later
            // code reads the name from Tag. The item matching the current PrinterName starts
            // selected.
            foreach (string s in PrinterSettings.InstalledPrinters)
            {
                ListViewItem lvi = this.listPrinter.Items.Add(GetDisplayName(s));
                lvi.Tag = s;
                lvi.Selected = s.Equals(printerSettings.PrinterName);
                lvi.ImageKey = "printer";
            }

            UpdateData();
        }

        /// <summary>
        /// Copies the shared settings into the controls. It must run after the duplex combo box is
        /// bound in Load, otherwise SelectedValue has no rows to match.
        /// </summary>
        private void UpdateData()
        {
            numericUpDownExemplare.Value = printerSettings.Copies;
            
            checkBoxSortieren.Checked = printerSettings.Collate;

            radioButtonSeiten.Checked = printerSettings.PrintRange == PrintRange.SomePages;
            // Example: FromPage 3 and ToPage 7 give "3-7", while FromPage 5 and ToPage 5 give "5".
            // In every other case the text box is left as it was.
            if (printerSettings.FromPage > 0 && printerSettings.FromPage < printerSettings.ToPage)
            {
                textBoxSeiten.Text = printerSettings.FromPage.ToString() + "-" + printerSettings.ToPage.ToString();
            }
            else if (printerSettings.FromPage > 0 && printerSettings.FromPage == printerSettings.ToPage)
            {
                textBoxSeiten.Text = printerSettings.FromPage.ToString() ?? "";
            }
            // These lines must come after the text assignment. Setting the text fires
            // textBoxSeiten_TextChanged, which checks "Seiten", and checking "Alles" or "Aktuelle
            // Seite" here unchecks it again for those ranges.
            radioButtonAlleSeiten.Checked = printerSettings.PrintRange == PrintRange.AllPages;

            radioButtonAktuelleSeite.Checked = printerSettings.PrintRange == PrintRange.CurrentPage;
            radioButtonAktuelleSeite.Enabled = aktuelleSeite >= 0;

            comboBoxDuplex.Enabled = printerSettings.CanDuplex;
            // A printer without duplex support always shows Simplex in a disabled box.
            comboBoxDuplex.SelectedValue = printerSettings.CanDuplex ? printerSettings.Duplex : Duplex.Simplex;
        }

        /// <summary>
        /// Shortens network printer names. Example: "\\server\laser" splits into "", "", "server",
        /// "laser" and becomes "laser an server". Names without a leading double backslash are
        /// returned unchanged.
        /// </summary>
        private static string GetDisplayName(string name)
        {
            string displayName = name;

            if (name.StartsWith("\\\\"))
            {
                try
                {
                    string[] _parts = name.Split('\\');

                    // A name such as "\\server" has only three parts, so index 3 throws; the catch
                    // then shows and logs the error and falls back to the full name.
                    displayName = _parts[3] + " an " + _parts[2];
                }
                catch(Exception e)
                {
                    MessageBox.Show(string.Format("Fehler beim Konvertieren des Druckernamens: {0}", e.Message));
                    LOGGER.Error(string.Format("Fehler beim Konvertieren des Druckernamens: {0}", e.Message), e);
                    displayName = name;
                }
            }

            return displayName;
        }
        /// <summary>
        /// Swaps the preview image so that it matches the collation setting.
        /// </summary>
        private void checkBoxSortieren_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxSortieren.Checked)
                this.pictureBoxSorieren.Image = TextControl.TPREdit.Properties.Resources.sorted;
            else
                this.pictureBoxSorieren.Image = TextControl.TPREdit.Properties.Resources.unsorted;
        }

        /// <summary>
        /// Resets the tray boxes, the duplex box and the print button first. When the selection is
        /// simply cleared, nothing can then be printed and no stale trays remain.
        /// </summary>
        private void listPrinter_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.comboBoxSchacht1.DataSource = null;
            this.comboBoxSchachtN.DataSource = null;
            this.comboBoxSchacht1.Enabled = false;
            this.comboBoxSchachtN.Enabled = false;

            this.comboBoxDuplex.Enabled = false;
            this.comboBoxDuplex.SelectedValue = Duplex.Simplex;

            this.buttonDrucken.Enabled = false;

            if (this.listPrinter.SelectedItems.Count > 0)
            {
                ListViewItem lvi = this.listPrinter.SelectedItems[0];

                string printerName = (string)lvi.Tag;

                // A separate PrinterSettings object queries the selected printer's trays and
                // duplex ability without changing the shared settings until the user submits.
                PrinterSettings s = new PrinterSettings();
                s.PrinterName = printerName;

                UpdateSchacht(s);

                this.comboBoxDuplex.Enabled = s.CanDuplex;
                this.comboBoxDuplex.SelectedValue = s.CanDuplex ? s.Duplex : Duplex.Simplex;

                this.buttonDrucken.Enabled = true;
            }
        }

        private string GetPropertyValue(PropertyData data)
        {
            if (data == null || data.Value == null) return "";
            else return data.Value.ToString();
        }

        /// <summary>
        /// Both combo boxes start from the printer's default paper source. The stored Schacht1 and
        /// SchachtN values are applied only when the queried printer is the one already in the
        /// shared settings, because RawKind values from another printer would not refer to the same
        /// trays. Example: with Schacht1 = 2 and a tray whose RawKind is 2, that tray is
        /// preselected for the first page.
        /// </summary>
        private void UpdateSchacht(PrinterSettings ps)
        {
            PaperSource schachtDefault = ps.DefaultPageSettings.PaperSource;
            PaperSource schachtNDefault = ps.DefaultPageSettings.PaperSource;

            if ((ps.PrinterName.Equals(this.printerSettings.PrinterName)) && (ps.PaperSources.Count > 0))
            {
                foreach (PaperSource ps1 in ps.PaperSources)
                {
                    if (this.schacht1 >= 0 && ps1.RawKind == this.schacht1)
                    {
                        schachtDefault = ps1;
                    }
                    if (this.schachtN >= 0 && ps1.RawKind == this.schachtN)
                    {
                        schachtNDefault = ps1;
                    }
                }
            }

            FillPaperSourceComboBox(this.comboBoxSchacht1, ps.PaperSources, schachtDefault);
            FillPaperSourceComboBox(this.comboBoxSchachtN, ps.PaperSources, schachtNDefault);
        }

        /// <summary>
        /// Collation only makes sense for more than one copy. The designer starts the checkbox
        /// disabled, to match the initial value of 1.
        /// </summary>
        private void numericUpDownExemplare_ValueChanged(object sender, EventArgs e)
        {
            this.checkBoxSortieren.Enabled = this.numericUpDownExemplare.Value > 1;
        }

        /// <summary>
        /// Clears and disables the box first, so a printer with no paper sources leaves it empty
        /// and disabled. buttonDrucken_Click relies on that state to leave the stored tray
        /// unchanged.
        /// </summary>
        private void FillPaperSourceComboBox(ComboBox comboBox, PrinterSettings.PaperSourceCollection paperSources, PaperSource current)
        {
            comboBox.DataSource = null;
            comboBox.Enabled = false;

            if (paperSources.Count > 0)
            {
                System.Data.DataTable dataSource = new DataTable("paperSources");
                dataSource.Columns.Add("id", typeof(int));
                dataSource.Columns.Add("name", typeof(string));
                dataSource.Columns.Add("source", typeof(PaperSource));

                foreach (PaperSource p in paperSources)
                {
                    dataSource.Rows.Add(new object[] { p.RawKind, p.SourceName, p });
                    // Replaces the preferred source with the matching instance from the bound
                    // rows, matched by RawKind, so the SelectedValue assignment below points at an
                    // object that is actually in the list.
                    if (current != null && p.RawKind == current.RawKind)
                    {
                        current = p;
                    }
                }

                comboBox.DataSource = dataSource;
                comboBox.DisplayMember = "name";
                comboBox.ValueMember = "source";
                comboBox.SelectedValue = current;
                comboBox.Enabled = true;
            }
        }
        
        private void buttonAbbrechen_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// Nothing is stored and the dialog stays open when SubmitPrinterSettings rejects the page
        /// range. Tray values are updated only from enabled combo boxes, so a printer without trays
        /// keeps the earlier Schacht1 and SchachtN.
        /// </summary>
        private void buttonDrucken_Click(object sender, EventArgs e)
        {
            if (SubmitPrinterSettings())
            {
                 if (this.comboBoxSchacht1.Enabled)
                 {
                     if (this.comboBoxSchacht1.SelectedValue != null)
                     {
                         this.schacht1 = ((PaperSource)this.comboBoxSchacht1.SelectedValue).RawKind;
                     }
                     else
                     {
                         this.schacht1 = -1;
                     }
                 }

                 if (this.comboBoxSchachtN.Enabled)
                 {
                     if (this.comboBoxSchachtN.SelectedValue != null)
                     {
                         this.schachtN = ((PaperSource)this.comboBoxSchachtN.SelectedValue).RawKind;
                     }
                     else
                     {
                         this.schachtN = -1;
                     }
                 }

                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Turns the form state into page limits and writes everything into the shared settings. It
        /// returns false only when the page text cannot be parsed, and in that case nothing has
        /// been written yet.
        /// </summary>
        private bool SubmitPrinterSettings()
        {
            // The range defaults to the full allowed span and is used as is when "Alles" is
            // selected.
            int _fromPage = this.printerSettings.MinimumPage;
            int _toPage = this.printerSettings.MaximumPage;

            string seitenbereich = this.textBoxSeiten.Text;

            if(this.radioButtonSeiten.Checked)
            {
                if (seitenbereich.Contains('-'))
                {
                    // Example: "5-12" gives 5 and 12. "5-" fails on the empty second part, and in
                    // "3-4-5" only the first two parts are read.
                    string[] seitenbereichteile = seitenbereich.Split('-');

                    if (!int.TryParse(seitenbereichteile[0].Trim(), out _fromPage))
                    {
                        MessageBox.Show("Die Syntax für den Seitenbereich ist ungültig.\nGeben Sie entweder eine Seitenzahl oder einen Seitenbereich ein. Rum Beispiel: 5-12.",
                                        "Drucken",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation);

                        return false;
                    }

                    if (!int.TryParse(seitenbereichteile[1].Trim(), out _toPage))
                    {
                        MessageBox.Show("Die Syntax für den Seitenbereich ist ungültig.\nGeben Sie entweder eine Seitenzahl oder einen Seitenbereich ein. Rum Beispiel: 5-12.",
                                        "Drucken",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation);

                        return false;
                    }
                }
                else
                {
                    if (!int.TryParse(seitenbereich.Trim(), out _fromPage))
                    {
                        MessageBox.Show("Die Syntax für den Seitenbereich ist ungültig.\nGeben Sie entweder eine Seitenzahl oder einen Seitenbereich ein. Rum Beispiel: 5-12.",
                                        "Drucken",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation);

                        return false;
                    }

                    // A single number such as "7" prints just that page, from 7 to 7.
                    _toPage = _fromPage;
                }
            }
            else if(this.radioButtonAktuelleSeite.Checked)
            {
                _fromPage = this.aktuelleSeite;
                _toPage = this.aktuelleSeite;
            }

            // Clamps the range to the allowed limits. Example: with MinimumPage 1 and MaximumPage
            // 10, the entry "0-20" becomes 1 to 10.
            if (_fromPage < this.printerSettings.MinimumPage)
            {
                _fromPage = this.printerSettings.MinimumPage;
            }
            if (_toPage > this.printerSettings.MaximumPage)
            {
                _toPage = this.printerSettings.MaximumPage;
            }
            // Needs a selected printer. Drucken is enabled only while one is selected, and
            // buttonEinstellungen checks the count before calling here.
            if (!this.printerSettings.PrinterName.Equals((string)listPrinter.SelectedItems[0].Tag))
            {
                this.printerSettings.PrinterName = (string)listPrinter.SelectedItems[0].Tag;
            }
            // The spin box starts at 1 and its upper limit is short.MaxValue, so the value fits
            // in a short.
            this.printerSettings.Copies = (short)this.numericUpDownExemplare.Value;

            // This runs after the printer name is updated, so CanDuplex reports the newly selected
            // printer.
            if (this.printerSettings.CanDuplex)
            {
                this.printerSettings.Duplex = (System.Drawing.Printing.Duplex)this.comboBoxDuplex.SelectedValue;
            }

            this.printerSettings.Collate = this.checkBoxSortieren.Checked;
            this.printerSettings.FromPage = _fromPage;
            this.printerSettings.ToPage = _toPage;

            // "Seiten" is the fallback: any state other than "Alles" or "Aktuelle Seite" becomes
            // SomePages.
            this.printerSettings.PrintRange = (this.radioButtonAlleSeiten.Checked ? System.Drawing.Printing.PrintRange.AllPages :
                                              (this.radioButtonAktuelleSeite.Checked ? System.Drawing.Printing.PrintRange.CurrentPage :System.Drawing.Printing.PrintRange.SomePages));

            return true;
        }

        /// <summary>
        /// Shows the printer driver's own settings dialog for the current default page settings.
        /// The first DocumentProperties call, with no buffers, returns the number of bytes the
        /// driver needs. The second call passes the locked current DEVMODE as input and the new
        /// buffer as output. It returns false when either call reports a negative result.
        /// </summary>
        private bool OpenPrinterPropertiesDialog(PrinterSettings printerSettings)
        {
            IntPtr devModeData = IntPtr.Zero;
            IntPtr buffer = IntPtr.Zero;
            string printerName = printerSettings.PrinterName;

            try
            {
                devModeData = printerSettings.GetHdevmode(printerSettings.DefaultPageSettings);
                IntPtr ptrPrinterType = GlobalLock(devModeData);


                int sizeNeeded = DocumentProperties(this.Handle,IntPtr.Zero,printerName,IntPtr.Zero,IntPtr.Zero,0);
                if (sizeNeeded < 0)
                {
                    LOGGER.Error("Größe der Triberinformation konnte nicht ermittelt werden");
                    MessageBox.Show("Größe der Triberinformation konnte nicht ermittelt werden", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    Marshal.FreeHGlobal(buffer);
                    Marshal.FreeHGlobal(devModeData);
                    buffer = IntPtr.Zero;
                    devModeData = IntPtr.Zero;

                    return false;
                }

                buffer = Marshal.AllocHGlobal(sizeNeeded);

                int res = DocumentProperties(this.Handle, IntPtr.Zero, printerName, buffer, ptrPrinterType, 14);
                if (res < 0)
                {
                    LOGGER.Error("Der Treiberdialog konnte nicht angezeigt werden");
                    MessageBox.Show("Der Treiberdialog konnte nicht angezeigt werden", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    Marshal.FreeHGlobal(buffer);
                    Marshal.FreeHGlobal(devModeData);
                    buffer = IntPtr.Zero;
                    devModeData = IntPtr.Zero;

                    return false;
                }

                // Abbrechen
                if (res == 2)
                {
                    GlobalUnlock(devModeData);
                    if (devModeData != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(devModeData);
                        devModeData = IntPtr.Zero;
                    }

                    if (buffer != IntPtr.Zero)
                    {
                        GlobalFree(buffer);
                        buffer = IntPtr.Zero;
                    }
                }

                GlobalUnlock(devModeData);
                if (devModeData != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(devModeData);
                    devModeData = IntPtr.Zero;
                }

                if (buffer != IntPtr.Zero)
                {
                    // Applies the driver's output buffer to both the printer settings and their
                    // default page settings, so later printing and any later driver dialog see the
                    // same values.
                    printerSettings.SetHdevmode(buffer);
                    printerSettings.DefaultPageSettings.SetHdevmode(buffer);

                    GlobalFree(buffer);
                    buffer = IntPtr.Zero;
                }
            }
            catch (Exception e)
            {
                LOGGER.Error(string.Format("Es ist ein Fehler aufgetreten: \n{0}", e.Message), e);
                MessageBox.Show("Es ist ein Fehler aufgetreten: \n" + e.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            finally
            {
                if (devModeData != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(devModeData);
                }

                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }

            return true;
        }

        /// <summary>
        /// SubmitPrinterSettings writes the form values into the shared settings before the driver
        /// dialog opens. These snapshots let the listed fields be put back when
        /// OpenPrinterPropertiesDialog returns false.
        /// </summary>
        private void buttonEinstellungen_Click(object sender, EventArgs e)
        {
            PrintRange tempRange = printerSettings.PrintRange;
            int tempFromPage = printerSettings.FromPage;
            int tempToPage = printerSettings.ToPage;
            short tempCopies = printerSettings.Copies;
            bool tempCollate = printerSettings.Collate;
            Duplex tempDuplex = printerSettings.Duplex;
            bool tempPrintToFile = printerSettings.PrintToFile;

            if (this.listPrinter.SelectedItems.Count > 0 && SubmitPrinterSettings())
            {
                if (OpenPrinterPropertiesDialog(printerSettings))
                {
                    // Refreshes the controls, because the driver dialog may have changed copies,
                    // collation or duplex.
                    UpdateData();
                }
                else
                {
                    printerSettings.PrintRange = tempRange;
                    printerSettings.FromPage = tempFromPage;
                    printerSettings.ToPage = tempToPage;
                    printerSettings.Copies = tempCopies;
                    printerSettings.Collate = tempCollate;
                    printerSettings.Duplex = tempDuplex;
                    printerSettings.PrintToFile = tempPrintToFile;
                }
            }
        }

        /// <summary>
        /// Typing a page range selects the "Seiten" option. The same handler also runs when
        /// UpdateData sets the text.
        /// </summary>
        private void textBoxSeiten_TextChanged(object sender, EventArgs e)
        {
            this.radioButtonSeiten.Checked = true;
        }
        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Dispose	

        #region Designer
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button buttonEinstellungen;
        private System.Windows.Forms.ListView listPrinter;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxSeiten;
        private System.Windows.Forms.RadioButton radioButtonSeiten;
        private System.Windows.Forms.RadioButton radioButtonAlleSeiten;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.NumericUpDown numericUpDownExemplare;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.PictureBox pictureBoxSorieren;
        private System.Windows.Forms.CheckBox checkBoxSortieren;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox comboBoxSchachtN;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox comboBoxSchacht1;
        private System.Windows.Forms.Button buttonDrucken;
        private System.Windows.Forms.Button buttonAbbrechen;
        private System.Windows.Forms.ComboBox comboBoxDuplex;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.RadioButton radioButtonAktuelleSeite;

        /// <summary>
        /// Creates and lays out the controls and attaches every event handler of this form,
        /// including Load. The constructor calls it before the printer list or any data is filled
        /// in.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageSettings));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.listPrinter = new System.Windows.Forms.ListView();
            this.buttonEinstellungen = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxSeiten = new System.Windows.Forms.TextBox();
            this.radioButtonSeiten = new System.Windows.Forms.RadioButton();
            this.radioButtonAlleSeiten = new System.Windows.Forms.RadioButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.comboBoxDuplex = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.pictureBoxSorieren = new System.Windows.Forms.PictureBox();
            this.checkBoxSortieren = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.numericUpDownExemplare = new System.Windows.Forms.NumericUpDown();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.comboBoxSchachtN = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.comboBoxSchacht1 = new System.Windows.Forms.ComboBox();
            this.buttonDrucken = new System.Windows.Forms.Button();
            this.buttonAbbrechen = new System.Windows.Forms.Button();
            this.radioButtonAktuelleSeite = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSorieren)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownExemplare)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.listPrinter);
            this.groupBox1.Controls.Add(this.buttonEinstellungen);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(431, 177);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Drucker auswählen";
            // 
            // listPrinter
            // 
            this.listPrinter.HideSelection = false;
            this.listPrinter.LabelWrap = false;
            this.listPrinter.Location = new System.Drawing.Point(9, 19);
            this.listPrinter.Name = "listPrinter";
            this.listPrinter.Size = new System.Drawing.Size(414, 121);
            this.listPrinter.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listPrinter.TabIndex = 1;
            this.listPrinter.UseCompatibleStateImageBehavior = false;
            this.listPrinter.View = System.Windows.Forms.View.List;
            this.listPrinter.SelectedIndexChanged += new System.EventHandler(this.listPrinter_SelectedIndexChanged);
            // 
            // buttonEinstellungen
            // 
            this.buttonEinstellungen.Location = new System.Drawing.Point(307, 146);
            this.buttonEinstellungen.Name = "buttonEinstellungen";
            this.buttonEinstellungen.Size = new System.Drawing.Size(117, 23);
            this.buttonEinstellungen.TabIndex = 3;
            this.buttonEinstellungen.Text = "Einstellungen";
            this.buttonEinstellungen.UseVisualStyleBackColor = true;
            this.buttonEinstellungen.Click += new System.EventHandler(this.buttonEinstellungen_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.radioButtonAktuelleSeite);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.textBoxSeiten);
            this.groupBox2.Controls.Add(this.radioButtonSeiten);
            this.groupBox2.Controls.Add(this.radioButtonAlleSeiten);
            this.groupBox2.Location = new System.Drawing.Point(12, 195);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(223, 125);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Seitenbereich";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(7, 92);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(205, 29);
            this.label2.TabIndex = 3;
            this.label2.Text = "Geben Sie entweder eine Seitenzahl oder einen Seitenbereich ein. Z.B.: 5-12";
            // 
            // textBoxSeiten
            // 
            this.textBoxSeiten.Location = new System.Drawing.Point(122, 68);
            this.textBoxSeiten.Name = "textBoxSeiten";
            this.textBoxSeiten.Size = new System.Drawing.Size(85, 20);
            this.textBoxSeiten.TabIndex = 7;
            this.textBoxSeiten.TextChanged += new System.EventHandler(this.textBoxSeiten_TextChanged);
            // 
            // radioButtonSeiten
            // 
            this.radioButtonSeiten.AutoSize = true;
            this.radioButtonSeiten.Location = new System.Drawing.Point(9, 68);
            this.radioButtonSeiten.Name = "radioButtonSeiten";
            this.radioButtonSeiten.Size = new System.Drawing.Size(58, 17);
            this.radioButtonSeiten.TabIndex = 6;
            this.radioButtonSeiten.TabStop = true;
            this.radioButtonSeiten.Text = "Seiten:";
            this.radioButtonSeiten.UseVisualStyleBackColor = true;
            // 
            // radioButtonAlleSeiten
            // 
            this.radioButtonAlleSeiten.AutoSize = true;
            this.radioButtonAlleSeiten.Checked = true;
            this.radioButtonAlleSeiten.Location = new System.Drawing.Point(9, 21);
            this.radioButtonAlleSeiten.Name = "radioButtonAlleSeiten";
            this.radioButtonAlleSeiten.Size = new System.Drawing.Size(47, 17);
            this.radioButtonAlleSeiten.TabIndex = 4;
            this.radioButtonAlleSeiten.TabStop = true;
            this.radioButtonAlleSeiten.Text = "Alles";
            this.radioButtonAlleSeiten.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.comboBoxDuplex);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Controls.Add(this.pictureBoxSorieren);
            this.groupBox3.Controls.Add(this.checkBoxSortieren);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.numericUpDownExemplare);
            this.groupBox3.Location = new System.Drawing.Point(246, 195);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(197, 125);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            // 
            // comboBoxDuplex
            // 
            this.comboBoxDuplex.FormattingEnabled = true;
            this.comboBoxDuplex.Location = new System.Drawing.Point(56, 97);
            this.comboBoxDuplex.Name = "comboBoxDuplex";
            this.comboBoxDuplex.Size = new System.Drawing.Size(135, 21);
            this.comboBoxDuplex.TabIndex = 10;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(6, 100);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(43, 13);
            this.label8.TabIndex = 4;
            this.label8.Text = "Duplex:";
            // 
            // pictureBoxSorieren
            // 
            this.pictureBoxSorieren.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxSorieren.Image")));
            this.pictureBoxSorieren.Location = new System.Drawing.Point(89, 48);
            this.pictureBoxSorieren.Name = "pictureBoxSorieren";
            this.pictureBoxSorieren.Size = new System.Drawing.Size(100, 50);
            this.pictureBoxSorieren.TabIndex = 3;
            this.pictureBoxSorieren.TabStop = false;
            // 
            // checkBoxSortieren
            // 
            this.checkBoxSortieren.AutoSize = true;
            this.checkBoxSortieren.Enabled = false;
            this.checkBoxSortieren.Location = new System.Drawing.Point(9, 59);
            this.checkBoxSortieren.Name = "checkBoxSortieren";
            this.checkBoxSortieren.Size = new System.Drawing.Size(68, 17);
            this.checkBoxSortieren.TabIndex = 9;
            this.checkBoxSortieren.Text = "Sortieren";
            this.checkBoxSortieren.UseVisualStyleBackColor = true;
            this.checkBoxSortieren.CheckedChanged += new System.EventHandler(this.checkBoxSortieren_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 23);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(94, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "Anzahl Exemplare:";
            // 
            // numericUpDownExemplare
            // 
            this.numericUpDownExemplare.Location = new System.Drawing.Point(128, 19);
            this.numericUpDownExemplare.Maximum = short.MaxValue;
            this.numericUpDownExemplare.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownExemplare.Name = "numericUpDownExemplare";
            this.numericUpDownExemplare.Size = new System.Drawing.Size(48, 20);
            this.numericUpDownExemplare.TabIndex = 8;
            this.numericUpDownExemplare.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownExemplare.ValueChanged += new System.EventHandler(this.numericUpDownExemplare_ValueChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label7);
            this.groupBox4.Controls.Add(this.comboBoxSchachtN);
            this.groupBox4.Controls.Add(this.label6);
            this.groupBox4.Controls.Add(this.comboBoxSchacht1);
            this.groupBox4.Location = new System.Drawing.Point(13, 326);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(429, 51);
            this.groupBox4.TabIndex = 3;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Schächte";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(222, 22);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(74, 13);
            this.label7.TabIndex = 12;
            this.label7.Text = "Übrige Seiten:";
            // 
            // comboBoxSchachtN
            // 
            this.comboBoxSchachtN.Enabled = false;
            this.comboBoxSchachtN.FormattingEnabled = true;
            this.comboBoxSchachtN.Location = new System.Drawing.Point(305, 19);
            this.comboBoxSchachtN.Name = "comboBoxSchachtN";
            this.comboBoxSchachtN.Size = new System.Drawing.Size(117, 21);
            this.comboBoxSchachtN.TabIndex = 12;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(7, 22);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(61, 13);
            this.label6.TabIndex = 10;
            this.label6.Text = "Erste Seite:";
            // 
            // comboBoxSchacht1
            // 
            this.comboBoxSchacht1.Enabled = false;
            this.comboBoxSchacht1.FormattingEnabled = true;
            this.comboBoxSchacht1.Location = new System.Drawing.Point(90, 19);
            this.comboBoxSchacht1.Name = "comboBoxSchacht1";
            this.comboBoxSchacht1.Size = new System.Drawing.Size(117, 21);
            this.comboBoxSchacht1.TabIndex = 11;
            // 
            // buttonDrucken
            // 
            this.buttonDrucken.Enabled = false;
            this.buttonDrucken.Location = new System.Drawing.Point(262, 383);
            this.buttonDrucken.Name = "buttonDrucken";
            this.buttonDrucken.Size = new System.Drawing.Size(88, 23);
            this.buttonDrucken.TabIndex = 13;
            this.buttonDrucken.Text = "Drucken";
            this.buttonDrucken.UseVisualStyleBackColor = true;
            this.buttonDrucken.Click += new System.EventHandler(this.buttonDrucken_Click);
            // 
            // buttonAbbrechen
            // 
            this.buttonAbbrechen.Location = new System.Drawing.Point(356, 383);
            this.buttonAbbrechen.Name = "buttonAbbrechen";
            this.buttonAbbrechen.Size = new System.Drawing.Size(88, 23);
            this.buttonAbbrechen.TabIndex = 14;
            this.buttonAbbrechen.Text = "Abbrechen";
            this.buttonAbbrechen.UseVisualStyleBackColor = true;
            this.buttonAbbrechen.Click += new System.EventHandler(this.buttonAbbrechen_Click);
            // 
            // radioButtonAktuelleSeite
            // 
            this.radioButtonAktuelleSeite.AutoSize = true;
            this.radioButtonAktuelleSeite.Checked = true;
            this.radioButtonAktuelleSeite.Location = new System.Drawing.Point(9, 46);
            this.radioButtonAktuelleSeite.Name = "radioButtonAktuelleSeite";
            this.radioButtonAktuelleSeite.Size = new System.Drawing.Size(90, 17);
            this.radioButtonAktuelleSeite.TabIndex = 5;
            this.radioButtonAktuelleSeite.TabStop = true;
            this.radioButtonAktuelleSeite.Text = "Aktuelle Seite";
            this.radioButtonAktuelleSeite.UseVisualStyleBackColor = true;
            // 
            // PageSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(454, 416);
            this.Controls.Add(this.buttonAbbrechen);
            this.Controls.Add(this.buttonDrucken);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PageSettings";
            this.ShowInTaskbar = false;
            this.Text = "Seite einrichten";
            this.Load += new System.EventHandler(this.PageSettings_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSorieren)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownExemplare)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion Designer
    }
}
