/*
 * Modal form listing the fields of a Config in a read-only grid, with a combo box that filters
 * them by the datakind of their sources. On load the combo box receives the distinct datakinds and
 * the grid receives all fields; each selection change rebuilds the grid from config.fields.
 * Double-clicking a row or pressing the show button opens a ReportFieldDialog for the field found
 * by its name. When that dialog returns OK, the grid is rebuilt with the current filter.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TextControl.TPREdit.Config;
using TextControl.TPREdit.Xml;

namespace TextControl.TPREdit
{
    /// <summary>
    /// Dialog zur Anzeige der Felder der teamBAU-Datenbank
    /// </summary>
    public partial class ConfigFieldsDialog : Form
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(ConfigFieldsDialog));

        private Config.Config config = null;

        // interne Felder des teamBAU-Editors, werden nicht angezeigt
        private List<String> memoryFields = new List<String>();

        /// <summary>
        /// Konstruktor mit der Konfiguration.
        /// </summary>
        public ConfigFieldsDialog(Config.Config config)
        {
            this.config = config;
            InitializeComponent();
        }


        /// <summary>
        /// Handler für das Laden des Dialogs
        /// </summary>		
        private void ConfigFieldsDialog_Load(object sender, EventArgs e)
        {
            // Setting the empty combo entry may already raise a selection change; the explicit
            // FillTable(-1) fills the grid either way, then focus moves to the combo box.
            FillComboBox();
            FillTable(-1);
            this.comboBoxDatakind.Select();
        }


        /// <summary>
        /// Füllt die ComboBox mit Werten
        /// </summary>
        private void FillComboBox()
        {
            // alle vorhandenen Datakinds aus den Feldern zusammensuchen
            List<long> datakinds = new List<long>();
            foreach (Xml.Field field in config.fields)
            {
                if (memoryFields.Contains(field.name)) continue;

                foreach (Xml.Source source in field.sources)
                {
                    // Collects each datakind once across all sources of all fields, e.g. sources
                    // 7, 3 and 7 give 3 and 7.
                    if (!datakinds.Contains(source.datakind)) datakinds.Add(source.datakind);
                }
            }

            // Sorted as numbers before conversion to text, so 10 follows 9 rather than 1.
            datakinds.Sort();

            comboBoxDatakind.Items.Clear();
            // The empty first entry stands for no filter; FillTable() maps it to -1.
            comboBoxDatakind.Items.Add("");
            foreach (long datakind in datakinds)
            {
                comboBoxDatakind.Items.Add(datakind.ToString());
            }
            comboBoxDatakind.SelectedItem = "";
        }


        /// <summary>
        /// Füllt die DataGridView mit Werten
        /// </summary>
        private void FillTable(long datakind)
        {
            int count = 0;
            // A new table is built and bound on every call, so the grid mirrors config.fields as
            // it is at that moment.
            DataTable table = new DataTable("Datenbank Felder");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Format", typeof(string));
            table.Columns.Add("Beschreibung", typeof(string));

            foreach (Xml.Field field in config.fields)
            {
                if (memoryFields.Contains(field.name)) continue;
                // A negative datakind shows every field; otherwise a field is kept when any of its
                // sources has that datakind, e.g. filter 7 keeps a field with sources 3 and 7 and
                // drops one with only 3.
                if ( (datakind >= 0) && (!ContainsDatakind(field, datakind)) ) continue;

                DataRow row = table.NewRow();
                row["Name"] = field.name;
                row["Format"] = field.format;
                row["Beschreibung"] = field.description;
                table.Rows.Add(row);
                count++;
            }

            dataGridView.DataSource = table;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // Column indexes follow the order the table columns were added; weights 40, 20 and 40
            // give name and description two fifths of the width each and format one fifth.
            dataGridView.Columns[0].FillWeight = 40;
            dataGridView.Columns[1].FillWeight = 20;
            dataGridView.Columns[2].FillWeight = 40;
            // Sorting by name makes the row order independent of the order in config.fields.
            dataGridView.Sort(dataGridView.Columns[0], System.ComponentModel.ListSortDirection.Ascending);

            LOGGER.DebugFormat("Anzahl teamBAU Felder: {0}", count);
        }

        private void FillTable()
        {
            long datakind = -1;
            if ((comboBoxDatakind.SelectedItem != null) && !"".Equals(comboBoxDatakind.SelectedItem))
            {
                // If the text does not parse, TryParse sets datakind to 0 and the grid is filtered
                // by 0; items added by FillComboBox always parse.
                long.TryParse((String)comboBoxDatakind.SelectedItem, out datakind);
            }
            FillTable(datakind);
        }

        private bool ContainsDatakind(Xml.Field field, long datakind)
        {
            bool rc = false;
            foreach (Xml.Source source in field.sources)
            {
                if (source.datakind == datakind)
                {
                    rc = true;
                    break;
                }
            }
            return rc;
        }


        private void comboBoxDatakind_SelectedValueChanged(object sender, EventArgs e)
        {
            FillTable();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // The Designer wires this button as both AcceptButton and CancelButton, so Enter and
            // Escape reach this handler too and the dialog closes with OK.
            this.DialogResult = DialogResult.OK;
        }

        private void editButton_Click(object sender, EventArgs e)
        {
            if (dataGridView.SelectedRows.Count > 0)
            {
                // MultiSelect is off, so the first selected row is the only one; its name is
                // mapped back to the Field through config.GetField.
                DataRow row = ((DataRowView)dataGridView.SelectedRows[0].DataBoundItem).Row;
                TextControl.TPREdit.Xml.Field field = config.GetField((String)row["Name"]);
                ShowFieldDialog(field);
            }
            else
            {
                MessageBox.Show("Kein Eintrag ausgewählt!", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void ShowFieldDialog(TextControl.TPREdit.Xml.Field field)
        {
            ReportFieldDialog d = new ReportFieldDialog(null, field, true);
            d.StartPosition = FormStartPosition.CenterParent;
            // Only an OK result rebuilds the grid, keeping the current combo box filter.
            if (d.ShowDialog(this) == DialogResult.OK)
            {
                FillTable();
            }
        }

        private void dataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            int row = e.RowIndex;
            // A double click on the column header reports RowIndex -1, which this check skips.
            if ((row >= 0) && (row < dataGridView.RowCount))
            {
                DataRow r = ((DataRowView)dataGridView.Rows[row].DataBoundItem).Row;
                TextControl.TPREdit.Xml.Field field = config.GetField((String)r["Name"]);
                ShowFieldDialog(field);
            }

        }
    }
}
