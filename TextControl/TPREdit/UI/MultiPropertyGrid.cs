/*
 * Builds PropertyTable views of print fields, images, report settings and text controls, and shows
 * them in a PropertyGrid under a combo box of names. Each Add method reads the mode and read-only
 * flag from RuntimeConfig, so that property must be set before any Add call. The Add methods
 * create the rows, store the table in namedObjects under the caller's name, replacing any earlier
 * entry, and rebuild the combo box list. Picking a name in the combo box shows that table in the
 * grid. AddReport also keeps the DataModel, which the grid's value-changed handler reads later to
 * refresh the system-state flags of a text control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TextControl.Xml;
using System.IO;
using TextControl.TPREdit.UI;
using System.ComponentModel;
using System.Reflection;
using Size = System.Drawing.Size;

namespace TextControl.TPREdit.UI
{

	/// <summary>
	/// Rund um Element
	/// </summary>
	public partial class MultiPropertyGrid : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Class-wide log4net logger, used by AddControl to trace whether user-level data was found
		/// for a control.
		/// </summary>
		private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(typeof(MultiPropertyGrid));

		/// <summary>
		/// Maps each display name to its PropertyTable; its key order gives the combo box order and
		/// decides which table Remove shows next.
		/// </summary>
		private Dictionary<string, TextControl.Common.PropertyTable> namedObjects = new Dictionary<string, TextControl.Common.PropertyTable>();
		/// <summary>
		/// Supplies editMode, readOnly and the field-option config to every Add method; left null
		/// until the RuntimeConfig property is set.
		/// </summary>
		private RuntimeConfig runtimeConfig;
		/// <summary>
		/// Set only by AddReport; propertyGrid_PropertyValueChanged reads its UserReport, so a
		/// control edit in Systemverwalter mode needs AddReport to have run first.
		/// </summary>
		private DataModel dataModel;

		public MultiPropertyGrid()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Must be assigned before AddField, AddReport or AddControl, since each of them reads
		/// editMode or readOnly from it straight away.
		/// </summary>
		public RuntimeConfig RuntimeConfig
		{
			get { return runtimeConfig; }
			set { runtimeConfig = value; }
		}

		/// <summary>
		/// Builds a table that shows a print field only: every row gets the ReadOnly attribute.
		/// Fixed rows come first, then optional rows that depend on the field, then one row per
		/// field option and one per data source.
		/// </summary>
		public TextControl.Common.PropertyTable AddField(string name, TextControl.TPREdit.Print.PrintField field,
			TextControl.TPREdit.Xml.UserReport userReport)
		{
			// True in every mode except Entwickler; only then does the System row get added for
			// report fields.
			bool editMode = (runtimeConfig.editMode != TextControl.TPREdit.Config.EditMode.Entwickler);

			// One shared attribute array marks each row in this method as not editable in the
			// grid.
			Attribute[] onlyRead = new Attribute[] { ReadOnlyAttribute.Yes };

			TextControl.Common.PropertyTable properties = new TextControl.Common.PropertyTable(field);

			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Name", "name", typeof(System.String), "Allgemein", "Die Bezeichnung des Feldes", onlyRead));

			properties["Name"] = field.name;

			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Format", "format", typeof(System.String), "Allgemein", "Der Datentyp des Feldes", onlyRead));

			properties["Format"] = field.format;

			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Beschreibung", "description", typeof(System.String), "Allgemein", "Eine Beschreibung des Feldes", onlyRead));

			properties["Beschreibung"] = field.description;

			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Typ", typeof(System.String), "Allgemein", "Typ des Feldes", onlyRead));

			properties["Typ"] = field.type;

			// The Master row appears only when a master field name is set; for null or empty names
			// it is left out.
			if(!string.IsNullOrEmpty(field.masterFieldName))
			{
				properties.Properties.Add(
					new TextControl.Common.PropertySpec("Master", typeof(System.String), "Allgemein", "Masterfeld für Löschfunktion", onlyRead));

				properties["Master"] = field.masterFieldName;
			}

			// A carry field gets a fixed "Ja" row; if carry is false there is no row at all, not a
			// "Nein" row.
			if(field.carry)
			{
				properties.Properties.Add(
					new TextControl.Common.PropertySpec("Übertrag", typeof(System.String), "Allgemein", "Das Feld ist ein Übertragsfeld", onlyRead));

				properties["Übertrag"] = "Ja";
			}
			

			// Only report-type fields in a non-Entwickler mode get a System row, and userReport is
			// read only on this path.
			if (editMode && (field.type == TextControl.TPREdit.Print.PrintFieldType.Report))
			{
				TextControl.TPREdit.Xml.Field userField = userReport.User.GetField(field.name);

				properties.Properties.Add(
					new TextControl.Common.PropertySpec("System", typeof(System.String), "Allgemein", "Feld ist im Systemzustand", onlyRead));

				// "Ja" means the user report has no field of this name, so the field is still in
				// its system state; "Nein" means a user-level entry exists.
				properties["System"] = ((userField == null) ? "Ja" : "Nein");
			}
		
			foreach (TextControl.TPREdit.Xml.FieldOption option in field.fieldOptions)
			{
				// If the config has no description for the option, the row's help text falls back
				// to "..." and the row is still added.
				TextControl.TPREdit.Config.FieldOptionDescription fieldOptionDescription =
				 this.runtimeConfig.config.GetFieldOptionDescription(option.name);

				properties.Properties.Add(
					new TextControl.Common.PropertySpec(option.name.ToString(), typeof(System.String), "Optionen",
						(fieldOptionDescription != null) ? fieldOptionDescription.description : "...", onlyRead));

				properties[option.name.ToString()] = option.parameter;
			}

			// Source rows exist only when the field's source is an Xml.Field; any other source
			// type adds no Quelle rows.
			if (field.source is TextControl.TPREdit.Xml.Field)
			{
				TextControl.TPREdit.Xml.Field source = (TextControl.TPREdit.Xml.Field)field.source;

				foreach (TextControl.TPREdit.Xml.Source fieldSource in source.sources)
				{
					// Zero-pads the data kind to four digits so each source gets its own row name,
					// e.g. datakind 7 gives "DA0007" and its value is the column used for that
					// kind.
					string propertyName = String.Format("DA{0:0000}", fieldSource.datakind);

					properties.Properties.Add(
						new TextControl.Common.PropertySpec(propertyName, typeof(System.String), "Quelle",
							String.Format("Für Datenart {0} wird Spalte {1} verwendet", fieldSource.datakind, fieldSource.column), onlyRead));

					properties[propertyName] = fieldSource.column;
				}
			}

			// The indexer adds the table or replaces the one already stored under this name, so
			// adding the same name twice keeps only the newer table.
			namedObjects[name] = properties;

			// Rebuilds the combo box so the new name can be picked while the current selection
			// stays.
			UpdateComboBox();

			return properties;
		}

		/// <summary>
		/// Shows an image's name, file, size, position and scaling, all read-only; sizes and
		/// positions are turned from twips into millimetres first.
		/// </summary>
		public TextControl.Common.PropertyTable AddImage(string name, TXTextControl.Image image)
		{
			// 1440 twips per inch divided by 25.4 mm per inch gives about 56.69 twips per
			// millimetre, the divisor for each length below.
			double factor = 1440 / 25.4;
			Attribute[] onlyRead = new Attribute[] { ReadOnlyAttribute.Yes };

			TextControl.Common.PropertyTable properties = new TextControl.Common.PropertyTable(image);

			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Name", typeof(System.String), "Allgemein", "Die Bezeichnung des Bildes", onlyRead));

			properties["Name"] = image.Name;

			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Datei", typeof(System.String), "Allgemein", "Der Dateiname des Bildes", onlyRead));

			properties["Datei"] = image.FileName;

			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Höhe", typeof(System.Double), typeof(MillimeterConverter), "Maße", "Die Höhe des Bildes", onlyRead));

			// The displayed height includes the vertical scaling: e.g. 2835 twips at 50 % gives
			// 2835 × 0.5 / 56.69 ≈ 25 mm.
			properties["Höhe"] = (((double)image.Size.Height * (image.VerticalScaling / 100.0)) / factor);

			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Breite", typeof(System.Double), typeof(MillimeterConverter), "Maße", "Die Breite des Bildes", onlyRead));

			properties["Breite"] = (((double)image.Size.Width * (image.HorizontalScaling / 100.0)) / factor);

			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Y-Position", typeof(System.Double), typeof(MillimeterConverter), "Position", "Die vertikale Position des Bildes", onlyRead));

			// Position is not scaled, only turned into millimetres: a Y of 1417 twips shows as
			// about 25 mm.
			properties["Y-Position"] = image.Location.Y / factor;

			properties.Properties.Add(
				new TextControl.Common.PropertySpec("X-Position", typeof(System.Double), typeof(MillimeterConverter), "Position", "Die horizontale Position des Bildes", onlyRead));

			properties["X-Position"] = image.Location.X / factor;
			
			// Scaling values stay as whole percentages and are formatted by PercentageConverter,
			// not turned into lengths.
			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Y-Skalierung", typeof(System.Int32), typeof(PercentageConverter), "Skalierung", "Die Skalierung des Bildes in Y Richtung", onlyRead));

			properties["Y-Skalierung"] = image.VerticalScaling;

			properties.Properties.Add(
				new TextControl.Common.PropertySpec("X-Skalierung", typeof(System.Int32), typeof(PercentageConverter), "Skalierung", "Die Skalierung des Bildes in X Richtung", onlyRead));

			properties["X-Skalierung"] = image.HorizontalScaling;

		 		
			namedObjects[name] = properties;

			UpdateComboBox();

			return properties;
		}

		/// <summary>
		/// Builds the report table from names, file, path, version data, margins, header and footer
		/// distances and page size. If print parameters exist, it adds read-only rows for the
		/// dynamic options, chosen by report type. It also stores the DataModel for later use by
		/// the value-changed handler.
		/// </summary>
		public TextControl.Common.PropertyTable AddReport(string name, DataModel dataModel)
		{
		  	// Kept for propertyGrid_PropertyValueChanged, which looks up user controls through
		  	// this model.
		  	this.dataModel = dataModel;
		  
		  	TextControl.TPREdit.Xml.UserReport userReport = dataModel.UserReport;

			// In any mode except Entwickler, user-level page settings win over system ones where
			// they exist.
			bool editMode = (runtimeConfig.editMode != TextControl.TPREdit.Config.EditMode.Entwickler);

			Attribute[] onlyRead = new Attribute[] { ReadOnlyAttribute.Yes };
			// A null attribute array leaves the row editable; only when the runtime is read-only
			// are these rows locked like the fixed ones.
			Attribute[] readOnlyAttribs = (runtimeConfig.readOnly) ? onlyRead : null;
			
			// Falls back to the system page size when the mode is Entwickler or the user format
			// has no size; margin and header/footer distance below follow the same rule
			// separately, so the three may come from different levels.
			TextControl.Xml.Size pageSize =
				(editMode && (userReport.User.format.page.size != null)) ?
				userReport.User.format.page.size :
				userReport.System.format.page.size;

			TextControl.Xml.Margin pageMargin =
				(editMode && (userReport.User.format.page.margin != null)) ?
				userReport.User.format.page.margin :
				userReport.System.format.page.margin;

			TextControl.Xml.HeaderFooterDistance headerFooterDistance =
				(editMode && (userReport.User.format.page.headerFooterDistance != null)) ?
				userReport.User.format.page.headerFooterDistance :
				userReport.System.format.page.headerFooterDistance;

			// The table is built on the system report even when the shown page values come from
			// the user level.
			TextControl.Common.PropertyTable properties = new TextControl.Common.PropertyTable(userReport.System);


			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Name", typeof(System.String), "Allgemein", "Die Bezeichnung des Reports", onlyRead));

			// Name and file follow the same mode rule as the page values: user values outside
			// Entwickler mode, system values inside it.
			properties["Name"] = editMode ? userReport.UserName : userReport.SystemName;


			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Datei", typeof(System.String), "Allgemein", "Der Dateiname", onlyRead));

			properties["Datei"] = editMode ? userReport.UserFileName : userReport.SystemFileName;


			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Pfad", typeof(System.String), "Allgemein", "Das Verzeichnis", onlyRead));

			// Shows only the directory part of the current document path.
			properties["Pfad"] = System.IO.Path.GetDirectoryName(dataModel.CurrentDocument);


			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Variante", "reportType", typeof(TextControl.TPREdit.Xml.ReportType), "Optionen", "Die Variante des Reports", readOnlyAttribs)
			);

			properties["Variante"] = userReport.System.reportType;


			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Version", "version", typeof(System.Int64), "Optionen", "Die Version", readOnlyAttribs)
			);
				
			properties["Version"] = userReport.System.version;


			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Ausgabestand", "subversion", typeof(System.Int64), "Optionen", "Der Ausgabestand", readOnlyAttribs)
			);
				
			properties["Ausgabestand"] = userReport.System.subversion;


			// Ränder

			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Oben", pageMargin, "top", typeof(System.Double), typeof(MillimeterConverter), "Rand", "Der obere Rand", readOnlyAttribs)
			);

			properties["Oben"] = pageMargin.top;


			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Unten", pageMargin, "bottom", typeof(System.Double), typeof(MillimeterConverter), "Rand", "Der untere Rand", readOnlyAttribs)
			);

			properties["Unten"] = pageMargin.bottom;


			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Rechts", pageMargin, "right", typeof(System.Double), typeof(MillimeterConverter), "Rand", "Der rechte Rand", readOnlyAttribs)
			);
				
			properties["Rechts"] = pageMargin.right;


			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Links", pageMargin, "left", typeof(System.Double), typeof(MillimeterConverter), "Rand", "Der linke Rand", readOnlyAttribs)
			);
				
			properties["Links"] = pageMargin.left;



		properties.Properties.Add(
			  new TextControl.Common.PropertySpec("AbstandObenErste", headerFooterDistance, "firstPageHeaderDistance", typeof(System.Double), typeof(MillimeterConverter), "Kopf und Fuß Abstände", "Abstand des ersten Kopfes zum Seitenrand", readOnlyAttribs)
		  );

		properties["AbstandObenErste"] = headerFooterDistance.firstPageHeaderDistance;


		properties.Properties.Add(
			  new TextControl.Common.PropertySpec("AbstandUntenErste", headerFooterDistance, "firstPageFooterDistance", typeof(System.Double), typeof(MillimeterConverter), "Kopf und Fuß Abstände", "Abstand des ersten Fusses zum Seitenrand", readOnlyAttribs)
		  );
			  
		properties["AbstandUntenErste"] = headerFooterDistance.firstPageFooterDistance;


		properties.Properties.Add(
			  new TextControl.Common.PropertySpec("AbstandOben", headerFooterDistance, "headerDistance", typeof(System.Double), typeof(MillimeterConverter), "Kopf und Fuß Abstände", "Abstand des Kopfes zum Seitenrand", readOnlyAttribs)
		  );

		properties["AbstandOben"] = headerFooterDistance.headerDistance;


		properties.Properties.Add(
			  new TextControl.Common.PropertySpec("AbstandUnten", headerFooterDistance, "footerDistance", typeof(System.Double), typeof(MillimeterConverter), "Kopf und Fuß Abstände", "Abstand des Fusses zum Seitenrand", readOnlyAttribs)
		  );
			  
		properties["AbstandUnten"] = headerFooterDistance.footerDistance;



			// Seite

			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Breite", pageSize, "width", typeof(System.Double), typeof(MillimeterConverter), "Seite", "Die Breite der Seite", readOnlyAttribs)
			);

			// Page width and height are rounded to two decimals for display, e.g. 209.9999 shows
			// as 210.
			properties["Breite"] = System.Math.Round(pageSize.width, 2);


			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Höhe", pageSize, "height", typeof(System.Double), typeof(MillimeterConverter), "Seite", "Die Höhe der Seite", readOnlyAttribs)
			);

			properties["Höhe"] = System.Math.Round(pageSize.height, 2);


			// Without print parameters no dynamic option rows are added at all, for any report
			// type.
			if (dataModel.PrintParameters != null)
			{
				// Each dynamic option below is one bit of this mask; its meaning differs by report
				// type, so the same bit feeds different rows in each branch.
				uint optionBits = dataModel.PrintParameters.OptionBits;

				if (dataModel.UserReport.System.reportType == TextControl.TPREdit.Xml.ReportType.Universal)
				{
					// For Universal reports each option takes two bits: the lower one decides
					// whether the row is shown and the next one gives its value, e.g. 0x0100 set
					// and 0x0200 clear shows VorwortSeite as false.
					if ((optionBits & 0x0100) != 0)
					{
						properties.Properties.Add(
							new TextControl.Common.PropertySpec("VorwortSeite", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Seitenwechsel nach dem Vorwort", onlyRead)
						);

						properties["VorwortSeite"] = ((optionBits & 0x0200) != 0);
					}

					if ((optionBits & 0x0400) != 0)
					{
						properties.Properties.Add(
							new TextControl.Common.PropertySpec("NachwortSeite", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Nachwort auf eine neue Seite", onlyRead)
						);

						properties["NachwortSeite"] = ((optionBits & 0x0800) != 0);
					}

					if ((optionBits & 0x1000) != 0)
					{
						properties.Properties.Add(
							new TextControl.Common.PropertySpec("PosSeiteVor", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Seitenwechsel vor der Position", onlyRead)
						);

						properties["PosSeiteVor"] = ((optionBits & 0x2000) != 0);
					}

					if ((optionBits & 0x4000) != 0)
					{
						properties.Properties.Add(
							new TextControl.Common.PropertySpec("PosSeiteNach", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Position auf eine neue Seite", onlyRead)
						);

						properties["PosSeiteNach"] = ((optionBits & 0x8000) != 0);
					}

					if ((optionBits & 0x020000) != 0)
					{
						properties.Properties.Add(
							new TextControl.Common.PropertySpec("PosZusammen", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Position zusammenhalten", onlyRead)
						);

						properties["PosZusammen"] = ((optionBits & 0x020000) != 0);

					}
				}
				else if (dataModel.UserReport.System.reportType == TextControl.TPREdit.Xml.ReportType.Angebot)
				{
					// Angebot reports always get these five rows, each read from one low bit of
					// the mask, with no separate presence bit.
					properties.Properties.Add(
						new TextControl.Common.PropertySpec("Lohnkosten", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Lohnkosten drucken", onlyRead)
					);

					properties["Lohnkosten"] = ((optionBits & 0x01) != 0);


					properties.Properties.Add(
						new TextControl.Common.PropertySpec("Materialkosten", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Materialkosten drucken", onlyRead)
					);

					properties["Materialkosten"] = ((optionBits & 0x02) != 0);


					properties.Properties.Add(
						new TextControl.Common.PropertySpec("Restkosten", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Restkosten drucken", onlyRead)
					);

					properties["Restkosten"] = ((optionBits & 0x10) != 0);


					properties.Properties.Add(
						new TextControl.Common.PropertySpec("VobNachwort", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Vob Nachwort drucken", onlyRead)
					);

					properties["VobNachwort"] = ((optionBits & 0x04) != 0);

					properties.Properties.Add(
						new TextControl.Common.PropertySpec("Preise", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Preise drucken", onlyRead)
					);

					properties["Preise"] = ((optionBits & 0x08) != 0);


				}
				else if (dataModel.UserReport.System.reportType == TextControl.TPREdit.Xml.ReportType.Blankett)
				{

					// Blankett reports reuse the low bits 0x01 to 0x08 with other meanings, and
					// read Summen from 0x040000.
					properties.Properties.Add(
						new TextControl.Common.PropertySpec("AusfLV", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Ausf.-Leistungsverzeichnis drucken", onlyRead)
					);

					properties["AusfLV"] = ((optionBits & 0x01) != 0);


					properties.Properties.Add(
						new TextControl.Common.PropertySpec("Sollmengen", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Sollmengen drucken", onlyRead)
					);

					properties["Sollmengen"] = ((optionBits & 0x02) != 0);


					properties.Properties.Add(
						new TextControl.Common.PropertySpec("LohnEP", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Lohn-Einzelpreise drucken", onlyRead)
					);

					properties["LohnEP"] = ((optionBits & 0x04) != 0);


					properties.Properties.Add(
						new TextControl.Common.PropertySpec("Preise", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Preise drucken", onlyRead)
					);

					properties["Preise"] = ((optionBits & 0x08) != 0);


					properties.Properties.Add(
						new TextControl.Common.PropertySpec("Summen", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Summen drucken", onlyRead)
					);

					properties["Summen"] = ((optionBits & 0x040000) != 0);

				}

				// Every report type other than Universal, Angebot and Blankett included, gets
				// these ten rows, which read bits 0x0100 to 0x020000 one per row.
				if (dataModel.UserReport.System.reportType != TextControl.TPREdit.Xml.ReportType.Universal)
				{
					properties.Properties.Add(
						new TextControl.Common.PropertySpec("Eventualposition", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Eventualposition drucken", onlyRead)
					);

					properties["Eventualposition"] = ((optionBits & 0x0100) != 0);

					properties.Properties.Add(
						new TextControl.Common.PropertySpec("TitelSeite", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Jeder Titel auf eine neue Seite", onlyRead)
					);

					properties["TitelSeite"] = ((optionBits & 0x0200) != 0);


					properties.Properties.Add(
						new TextControl.Common.PropertySpec("VorwortSeite", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Vorwort auf eine neue Seite", onlyRead)
					);

					properties["VorwortSeite"] = ((optionBits & 0x0400) != 0);


					properties.Properties.Add(
						new TextControl.Common.PropertySpec("SummenTitelSeite", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Summenblätter auf eine neue Seite", onlyRead)
					);

					properties["SummenTitelSeite"] = ((optionBits & 0x0800) != 0);


					properties.Properties.Add(
						new TextControl.Common.PropertySpec("SummenEndeSeite", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Summenschlußblatt auf eine neue Seite", onlyRead)
					);

					properties["SummenEndeSeite"] = ((optionBits & 0x1000) != 0);


					properties.Properties.Add(
						new TextControl.Common.PropertySpec("NachwortSeite", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Nachwort auf eine neue Seite", onlyRead)
					);

					properties["NachwortSeite"] = ((optionBits & 0x2000) != 0);


					properties.Properties.Add(
						new TextControl.Common.PropertySpec("ZulagenSeite", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Zulagen auf eine neue Seite", onlyRead)
					);

					properties["ZulagenSeite"] = ((optionBits & 0x4000) != 0);

					properties.Properties.Add(
						new TextControl.Common.PropertySpec("RechListSeite", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Rechnungsausgangsliste auf eine neue Seite", onlyRead)
					);

					properties["RechListSeite"] = ((optionBits & 0x8000) != 0);


					properties.Properties.Add(
						new TextControl.Common.PropertySpec("MarkPosSeite", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Markierte Positionen auf neue Seite", onlyRead)
					);

					properties["MarkPosSeite"] = ((optionBits & 0x010000) != 0);


					properties.Properties.Add(
						new TextControl.Common.PropertySpec("PosZusammen", typeof(System.Boolean), typeof(BooleanOptionConverter), "Dynamische Optionen", "Positionen zusammenhalten", onlyRead)
					);

					properties["PosZusammen"] = ((optionBits & 0x020000) != 0);

				}
			}
			
			// Stored and listed like the other tables; replaces any table already under this name.
			namedObjects[name] = properties;

			UpdateComboBox();

			return properties;
		}

		/// <summary>
		/// Builds the table for a text control named controlName. Outside Entwickler mode it
		/// prefers the user-level control and its options over the system ones. Content controls
		/// also get option rows, plus read-only rows for dynamic options that differ from the
		/// stored ones.
		/// </summary>
		public TextControl.Common.PropertyTable AddControl(string name,
			TextControl.TPREdit.Xml.UserReport userReport, string controlName, TextControl.TPREdit.Xml.ControlOptions dynamicControlOptions)
		{
			Attribute[] onlyRead = new Attribute[] { ReadOnlyAttribute.Yes };

			Attribute[] readOnlyAttribs = (runtimeConfig.readOnly) ? onlyRead : null;

		
			// The three mode flags decide which rows are locked: Anwender locks all options,
			// Systemverwalter adds system-state rows, and Entwickler is the only mode where the
			// name may be edited.
			bool isAnwenderModus = (runtimeConfig.editMode == TextControl.TPREdit.Config.EditMode.Anwender);
			bool isSysVerwalterModus = (runtimeConfig.editMode == TextControl.TPREdit.Config.EditMode.Systemverwalter);
			bool isEntwicklerModus = (TextControl.TPREdit.RuntimeConfig.Instance.editMode == TextControl.TPREdit.Config.EditMode.Entwickler);

			// The system control is the default; its options stay in use unless a user control
			// with its own options replaces them below.
			TextControl.TPREdit.Xml.Control control = userReport.System.GetControl(controlName);
		
			TextControl.TPREdit.Xml.ControlOptions options = control.controlOptions;

			TextControl.TPREdit.Xml.Control userControl = userReport.User.GetControl(controlName);
			LOGGER.DebugFormat("Benutzercontrol gefunden: {0} ({1})", userControl != null, controlName);


			// A user control replaces the system control, but if it has no options of its own the
			// system options stay; so options can come from the system while name and data come
			// from the user.
			if (!isEntwicklerModus)
			{
				if (userControl != null)
				{
					control = userControl;

					if (userControl.controlOptions != null)
					{
						options = userControl.controlOptions;
					}
				}
			}


			TextControl.Common.PropertyTable properties = new TextControl.Common.PropertyTable(control);

			// The name row is editable only in Entwickler mode when the runtime is not read-only;
			// in other modes it is always locked.
			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Name", "name",
					typeof(System.String), "Allgemein", "Die Bezeichnung des Bausteins", isEntwicklerModus ? readOnlyAttribs : onlyRead));

			properties["Name"] = control.name;

			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Beschreibung", "description",
					typeof(System.String), "Allgemein", "Die Beschreibung", readOnlyAttribs));

			properties["Datenart"] = control.datakind;

			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Datenart",
					typeof(System.String), "Allgemein", "Die Datenart", onlyRead));

			properties["Typ"] = control.type;

			properties.Properties.Add(
				new TextControl.Common.PropertySpec("Typ",
					typeof(System.String), "Allgemein", "Der Typ des Bausteins", onlyRead));

			properties["Beschreibung"] = control.description;



			// The SysDaten row is shown only to Systemverwalter; "Ja" means no user control or no
			// user data, so the system text is in use.
			if (isSysVerwalterModus)
			{
				properties.Properties.Add(
					new TextControl.Common.PropertySpec("SysDaten",
						typeof(System.String), "Allgemein", "Textbaustein ist im Systemzustand", onlyRead));

				properties["SysDaten"] = ((userControl != null) && (userControl.data != null)) ? "Nein" : "Ja";

			  LOGGER.DebugFormat("Benutzerdaten gefunden: {0} ({1})", userControl != null, controlName);
			}




			// Only Content controls get option rows; other control types end after the general
			// rows.
			if (control.type == TextControl.TPREdit.Xml.ControlType.Content)
			{

				if (isSysVerwalterModus)
				{
					properties.Properties.Add(
						new TextControl.Common.PropertySpec("SysOptionen",
							typeof(System.String), "Optionen", "Optionen sind im Systemzustand", onlyRead));

					properties["SysOptionen"] = ((userControl != null) && (userControl.controlOptions != null)) ?
						"Nein" : "Ja";
				}

				// Anwender mode always locks the options; in other modes they are editable unless
				// the runtime is read-only.
				properties.Properties.Add(
					new TextControl.Common.PropertySpec("VorherSeitenwechsel", options,
						"pagebreakBefore", typeof(System.Boolean), typeof(BooleanOptionConverter),
						"Optionen", "Seitenwechsel vor dem Textbaustein", (isAnwenderModus ? onlyRead : readOnlyAttribs)));

				properties["VorherSeitenwechsel"] = options.pagebreakBefore;

				properties.Properties.Add(
				  new TextControl.Common.PropertySpec("NachherSeitenwechsel", options,
					  "pagebreakAfter", typeof(System.Boolean), typeof(BooleanOptionConverter),
					  "Optionen", "Seitenwechsel nach dem Textbaustein", (isAnwenderModus ? onlyRead : readOnlyAttribs)));

				properties["NachherSeitenwechsel"] = options.pagebreakAfter;

				properties.Properties.Add(
					new TextControl.Common.PropertySpec("Zusammenhalten", options,
						"holdTogether", typeof(System.Boolean), typeof(BooleanOptionConverter),
					 "Optionen", "Die Zeilen des Textbausteins auf einer Seite zusammenhalten",
						(isAnwenderModus ? onlyRead : readOnlyAttribs)));

				properties["Zusammenhalten"] = options.holdTogether;


				properties.Properties.Add(
					new TextControl.Common.PropertySpec("LangtextAbsaetze", options,
						"longIndents", typeof(System.Boolean), typeof(BooleanOptionConverter),
						"Optionen", "Absatzformatierung aus Langtext übernehmen", (isAnwenderModus ? onlyRead : readOnlyAttribs)));

				properties["LangtextAbsaetze"] = options.longIndents;

				properties.Properties.Add(
					new TextControl.Common.PropertySpec("LangtextFontname", options,
						"longFontname", typeof(System.Boolean), typeof(BooleanOptionConverter),
						"Optionen", "Zeichensatz aus Langtext übernehmen", (isAnwenderModus ? onlyRead : readOnlyAttribs)));

				properties["LangtextFontname"] = options.longFontname;

				properties.Properties.Add(
					new TextControl.Common.PropertySpec("LangtextFontgroesse", options,
						"longFontsize", typeof(System.Boolean), typeof(BooleanOptionConverter),
						"Optionen", "Zeichengrösse aus Langtext übernehmen", (isAnwenderModus ? onlyRead : readOnlyAttribs)));

				properties["LangtextFontgroesse"] = options.longFontsize;

				properties.Properties.Add(
					new TextControl.Common.PropertySpec("OhneEndezeile", options,
						"noEndline", typeof(System.Boolean), typeof(BooleanOptionConverter),
						"Optionen", "Textbaustein ohne Endezeile", (isAnwenderModus ? onlyRead : readOnlyAttribs)));

				properties["OhneEndezeile"] = options.noEndline;

				properties.Properties.Add(
					new TextControl.Common.PropertySpec("LangtextMitKurztext", options,
						"longWithShorttext", typeof(System.Boolean), typeof(BooleanOptionConverter),
						"Optionen", "Textbaustein (Position) Langtext mit Kurztext", (isAnwenderModus ? onlyRead : readOnlyAttribs)));

				properties["LangtextMitKurztext"] = options.longWithShorttext;


				// Dynamische Optionen

				if (dynamicControlOptions != null)
				{
					// Each dynamic row is added only when the value differs from the stored
					// option; its name ends in a space so it gets its own row next to the regular
					// one, e.g. stored false and dynamic true adds "VorwortSeitenwechsel " showing
					// true.
					if (dynamicControlOptions.pagebreakBefore != options.pagebreakBefore)
					{
						properties.Properties.Add(
							new TextControl.Common.PropertySpec("VorherSeitenwechsel ", options,
								"pagebreakBefore", typeof(System.Boolean), typeof(BooleanOptionConverter),
								"Dynamische Optionen", "Seitenwechsel vor dem Textbaustein", onlyRead));

						properties["VorherSeitenwechsel "] = dynamicControlOptions.pagebreakBefore;

					}

					if (dynamicControlOptions.pagebreakAfter != options.pagebreakAfter)
					{
						properties.Properties.Add(
							new TextControl.Common.PropertySpec("NachherSeitenwechsel ", options,
								"pagebreakAfter", typeof(System.Boolean), typeof(BooleanOptionConverter),
								"Dynamische Optionen", "Seitenwechsel nach dem Textbaustein", onlyRead));

						properties["NachherSeitenwechsel "] = dynamicControlOptions.pagebreakAfter;

					}

					if (dynamicControlOptions.holdTogether != options.holdTogether)
					{
						properties.Properties.Add(
							new TextControl.Common.PropertySpec("Zusammenhalten ", options,
								"holdTogether", typeof(System.Boolean), typeof(BooleanOptionConverter),
							 "Dynamische Optionen", "Die Zeilen des Textbausteins auf einer Seite zusammenhalten",
								onlyRead));

						properties["Zusammenhalten "] = dynamicControlOptions.holdTogether;

					}

					if (dynamicControlOptions.longIndents != options.longIndents)
					{
						properties.Properties.Add(
							new TextControl.Common.PropertySpec("LangtextAbsaetze ", options,
								"longIndents", typeof(System.Boolean), typeof(BooleanOptionConverter),
								"Dynamische Optionen", "Absatzformatierung aus Langtext übernehmen", onlyRead));

						properties["LangtextAbsaetze "] = dynamicControlOptions.longIndents;

					}

					if (dynamicControlOptions.longFontname != options.longFontname)
					{
						properties.Properties.Add(
							new TextControl.Common.PropertySpec("LangtextFontname ", options,
								"longFontname", typeof(System.Boolean), typeof(BooleanOptionConverter),
								"Optionen", "Zeichensatz aus Langtext übernehmen", onlyRead));

						properties["LangtextFontname "] = dynamicControlOptions.longFontname;

					}

					if (dynamicControlOptions.longFontsize != options.longFontsize)
					{
						properties.Properties.Add(
							new TextControl.Common.PropertySpec("LangtextFontgroesse ", options,
								"longFontsize", typeof(System.Boolean), typeof(BooleanOptionConverter),
								"Dynamische Optionen", "Zeichengrösse aus Langtext übernehmen", onlyRead));

						properties["LangtextFontgroesse "] = dynamicControlOptions.longFontsize;

					}

					if (dynamicControlOptions.noEndline != options.noEndline)
					{
						properties.Properties.Add(
							new TextControl.Common.PropertySpec("OhneEndezeile ", options,
								"noEndline", typeof(System.Boolean), typeof(BooleanOptionConverter),
								"Dynamische Optionen", "Textbaustein ohne Endezeile", onlyRead));

						properties["OhneEndezeile "] = dynamicControlOptions.noEndline;

					}

					if (dynamicControlOptions.longWithShorttext != options.longWithShorttext)
					{
						properties.Properties.Add(
							new TextControl.Common.PropertySpec("LangtextMitKurztext ", options,
								"longWithShorttext", typeof(System.Boolean), typeof(BooleanOptionConverter),
								"Dynamische Optionen", "Textbaustein (Position) Langtext mit Kurztext", onlyRead));

						properties["LangtextMitKurztext "] = dynamicControlOptions.longWithShorttext;
					}


				}

			}

			// Stored and listed like the other tables; replaces any table already under this name.
			namedObjects[name] = properties;

			UpdateComboBox();

			return properties;
		}


		/// <summary>
		/// Removes a table by name; unknown names do nothing. If the removed table was on show, the
		/// first remaining entry in dictionary order is shown, or nothing if the dictionary is now
		/// empty.
		/// </summary>
		public void Remove(string name)
		{
			if (namedObjects.ContainsKey(name))
			{
				namedObjects.Remove(name);

				// SelectedItem holds a string, so this checks whether the removed name is the one
				// on show.
				if (name.Equals(comboBox.SelectedItem))
				{
					comboBox.SelectedItem = null;
					propertyGrid.SelectedObject = null;

					// Takes only the first entry, so after removal the grid shows whichever name
					// the dictionary gives first.
					Dictionary<string, TextControl.Common.PropertyTable>.Enumerator enumerator = namedObjects.GetEnumerator();

					if (enumerator.MoveNext())
					{
						name = enumerator.Current.Key;

						comboBox.SelectedItem = name;
						propertyGrid.SelectedObject = namedObjects[name];
					}
				
				}

				// Rebuilds the list so the removed name disappears while the new selection stays.
				UpdateComboBox();
			}
		}

		/// <summary>
		/// Empties the combo box, grid and dictionary together so none of them keeps a stale name.
		/// </summary>
		public void Clear()
		{
			comboBox.Items.Clear();

			comboBox.SelectedItem = null;
			propertyGrid.SelectedObject = null;

			namedObjects.Clear();
		}

		/// <summary>
		/// Shows the table for a name and syncs the combo box to it. A null or empty name clears
		/// the grid, while an unknown name changes nothing.
		/// </summary>
		public void Show(string name)
		{
			if (!String.IsNullOrEmpty(name))
			{
				if (namedObjects.ContainsKey(name))
				{
					// Setting SelectedItem can fire comboBox_SelectedIndexChanged, which calls
					// Show again with the same name and just sets the same values.
					comboBox.SelectedItem = name;
					propertyGrid.SelectedObject = namedObjects[name];
				}
			}
			else
			{
				propertyGrid.SelectedObject = null;
			}
		}

		/// <summary>
		/// Returns the BackedObject of the named table, or null for a null, empty or unknown name.
		/// </summary>
		public object GetBackedObject(string name)
		{
			object result = null;

			if (!String.IsNullOrEmpty(name))
			{
				if (namedObjects.ContainsKey(name))
				{
					TextControl.Common.PropertyTable properties = namedObjects[name];
					result = properties.BackedObject;
				}
			}
			return result;
		}

		/// <summary>
		/// Refills the combo box from the dictionary keys in key order and then restores the name
		/// that was selected before.
		/// </summary>
		private void UpdateComboBox()
		{
			// Saved first, since clearing Items drops the selection.
			String selectedName = (String)comboBox.SelectedItem;

			comboBox.Items.Clear();

			foreach (String name in namedObjects.Keys)
			{
				comboBox.Items.Add(name);
			}

			comboBox.SelectedItem = selectedName;
		}

		/// <summary>
		/// The user's choice goes through Show, so picking in the combo box and calling Show behave
		/// the same.
		/// </summary>
		private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			Show((String)comboBox.SelectedItem);
		}

		/// <summary>
		/// After an edit in the grid, refreshes the SysDaten and SysOptionen rows of a text control
		/// table against the current user report. Other tables and other modes are left as they
		/// are.
		/// </summary>
		private void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			TextControl.Common.PropertyTable properties = (TextControl.Common.PropertyTable)this.propertyGrid.SelectedObject;

			if (properties != null)
			{
				// Only tables built on an Xml.Control are checked; field, image and report tables
				// are skipped.
				if (properties.BackedObject is TextControl.TPREdit.Xml.Control)
				{
					bool isSysVerwalterModus = (runtimeConfig.editMode == TextControl.TPREdit.Config.EditMode.Systemverwalter);

					// Only Systemverwalter mode shows these rows, so only there are they
					// refreshed.
					if (isSysVerwalterModus)
					{
						TextControl.TPREdit.Xml.Control control = (TextControl.TPREdit.Xml.Control)properties.BackedObject;
						TextControl.TPREdit.Xml.Control userControl = dataModel.UserReport.User.GetControl(control.name);

						// Same test as AddControl: a missing user control, or one without data or
						// options, counts as system state ("Ja").
						bool isSysData = ((userControl == null) || (userControl.data == null));
						bool isSysOptions = ((userControl == null) || (userControl.controlOptions == null));

						properties["SysDaten"] = isSysData ? "Ja" : "Nein";
						properties["SysOptionen"] = isSysOptions ? "Ja" : "Nein";
					}
				}
			}
		}
	}
}
