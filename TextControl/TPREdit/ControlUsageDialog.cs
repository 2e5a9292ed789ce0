/*
 * The constructor makes two passes over the usages. The first counts how often each block name
 * occurs. The second adds one row per usage with a running number per name, so each row can read
 * "n von total".
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TextControl.TPREdit.Print;

namespace TextControl.TPREdit
{
	/// <summary>
	/// Dialog that shows the block usage of the last preview: one row per inserted
	/// block in print order, with the page, line and step it started at and the carry values
	/// (the fields Print logs as "Verwendung"), and which use of the block it was ("2 von 5").
	/// </summary>
	public class ControlUsageDialog : Form
	{
		private ListView listView;
		private Panel buttonPanel;
		private Button closeButton;

		public ControlUsageDialog(List<ControlUsage> controlUsages)
		{
			InitializeComponent();

			Dictionary<string, int> counts = new Dictionary<string, int>();
			foreach (ControlUsage controlUsage in controlUsages)
			{
				int count;
				// A name not yet seen leaves count at 0, so its first occurrence stores 1.
				counts.TryGetValue(controlUsage.control.name, out count);
				counts[controlUsage.control.name] = count + 1;
			}

			Dictionary<string, int> numbers = new Dictionary<string, int>();
			// BeginUpdate holds off repainting until EndUpdate, so the rows are added without a
			// redraw for each one.
			listView.BeginUpdate();
			for (int i = 0; i < controlUsages.Count; i++)
			{
				ControlUsage controlUsage = controlUsages[i];
				string name = controlUsage.control.name;
				int number;
				numbers.TryGetValue(name, out number);
				// Example: a block used at positions 2 and 5 gets "1 von 2" and then "2 von 2".
				numbers[name] = ++number;
				ListViewItem item = new ListViewItem((i + 1).ToString());
				item.SubItems.Add(name);
				item.SubItems.Add(controlUsage.control.datakind.ToString());
				item.SubItems.Add(controlUsage.page.ToString());
				item.SubItems.Add(controlUsage.line.ToString());
				item.SubItems.Add(controlUsage.dataset.ToString());
				item.SubItems.Add(string.Format("{0} von {1}", number, counts[name]));
				item.SubItems.Add(controlUsage.comment);
				listView.Items.Add(item);
			}
			listView.EndUpdate();
			// counts.Count is the number of distinct block names, while controlUsages.Count is the
			// number of insertions.
			this.Text = string.Format("Verwendung der Textbausteine ({0} Einfügungen, {1} Textbausteine)", controlUsages.Count, counts.Count);
		}

		private void InitializeComponent()
		{
			this.listView = new ListView();
			this.buttonPanel = new Panel();
			this.closeButton = new Button();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();

			this.listView.Columns.Add("Nr.", 45, HorizontalAlignment.Right);
			this.listView.Columns.Add("Textbaustein", 130);
			this.listView.Columns.Add("Datenart", 60, HorizontalAlignment.Right);
			this.listView.Columns.Add("Seite", 50, HorizontalAlignment.Right);
			this.listView.Columns.Add("Zeile", 50, HorizontalAlignment.Right);
			this.listView.Columns.Add("Datensatz", 65, HorizontalAlignment.Right);
			this.listView.Columns.Add("Verwendung", 80);
			this.listView.Columns.Add("Übertrag", 180);
			this.listView.Dock = DockStyle.Fill;
			this.listView.FullRowSelect = true;
			this.listView.GridLines = true;
			this.listView.HideSelection = false;
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.TabIndex = 0;
			this.listView.View = View.Details;

			this.buttonPanel.Controls.Add(this.closeButton);
			this.buttonPanel.Dock = DockStyle.Bottom;
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new Size(684, 31);
			this.closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.closeButton.DialogResult = DialogResult.OK;
			this.closeButton.Location = new Point(601, 5);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new Size(75, 23);
			this.closeButton.TabIndex = 1;
			this.closeButton.Text = "Schliessen";
			this.closeButton.UseVisualStyleBackColor = true;

			this.AcceptButton = this.closeButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.closeButton;
			this.ClientSize = new Size(684, 411);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.buttonPanel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ControlUsageDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Verwendung der Textbausteine";
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
