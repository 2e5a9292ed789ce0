/*
 * Builds the catalogue of print fields and the lookup tables derived from it. Fields come from
 * three layers in order: fixed internal fields such as date, page and copy, then fields and
 * relation fields from the configuration, then fields from the report's system categories, which
 * replace any earlier entry with the same name. From the final catalogue it derives the sorted
 * list of source columns, a map from data kind to column to fields, the carry fields with their
 * data kinds, and the relation fields grouped by control field. BuildFields runs these steps in
 * order and rebuilds every collection. The properties hand out the live collections, and their
 * setters replace them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text;
using log4net;
using TextControl.TPREdit.Config;
using TextControl.TPREdit.Xml;

#pragma warning disable 1591

namespace TextControl.TPREdit.Print {
	class PrintFieldManager {
		private static readonly ILog LOGGER = LogManager.GetLogger(typeof(PrintFieldManager));

		private Dictionary<string, PrintField> fieldDictionary = null;
		/// <summary>
		/// Maps a data kind to a lowercased column name to the print fields fed by that column for
		/// that kind.
		/// </summary>
		private Dictionary<long, Dictionary<string, List<PrintField>>> datakindFieldDictionary = null;
		/// <summary>
		/// Maps a control field's name to the relation fields that it controls.
		/// </summary>
		Dictionary<string, List<RelationField>> controlRelationFieldDictionary = null;
		private List<string> columns = null;
		private List<string> carryFieldNames = null;
		private List<long> carryFieldDatakinds = null;

		public PrintFieldManager() {
			columns = new List<string>();
			fieldDictionary = new Dictionary<string, PrintField>();
			datakindFieldDictionary = new Dictionary<long, Dictionary<string, List<PrintField>>>();
			controlRelationFieldDictionary = new Dictionary<string, List<RelationField>>();
			carryFieldNames = new List<string>();
			carryFieldDatakinds = new List<long>();
		}

		/// <summary>
		/// Empties the existing collections in place, so anyone holding a reference to them sees
		/// them empty.
		/// </summary>
		public void Clear() {
			columns.Clear();
			fieldDictionary.Clear();
			datakindFieldDictionary.Clear();
			controlRelationFieldDictionary.Clear();
			carryFieldNames.Clear();
			carryFieldDatakinds.Clear();
		}
		/// <summary>
		/// The setter swaps in another list, which the next BuildFields then clears and refills.
		/// </summary>
		public List<String> Columns {
			get {
				return columns;
			}
			set {
				columns = value;
			}
		}
		public Dictionary<string, List<RelationField>> ControlRelationFieldDictionary {
			get {
				return controlRelationFieldDictionary;
			}
			set {
				controlRelationFieldDictionary = value;
			}
		}
		public Dictionary<long, Dictionary<string, List<PrintField>>> DatakindFieldDictionary {
			get {
				return datakindFieldDictionary;
			}
			set {
				datakindFieldDictionary = value;
			}
		}
		public Dictionary<string, PrintField> FieldDictionary {
			get {
				return fieldDictionary;
			}
			set {
				fieldDictionary = value;
			}
		}
		public List<String> CarryFieldNames {
			get {
				return carryFieldNames;
			}
			set {
				carryFieldNames = value;
			}
		}
		public List<long> CarryFieldDatakinds {
			get {
				return carryFieldDatakinds;
			}
			set {
				carryFieldDatakinds = value;
			}
		}

		/// <summary>
		/// Order matters. Internal fields go in first, so configured fields with the same names are
		/// skipped; report fields come later and override both. The lookup tables are built only
		/// after the catalogue is final, and relation marking runs last so its type change is not
		/// undone. Within these steps, only missing control fields are added to errors. The errors
		/// list is appended to, never cleared.
		/// </summary>
		public void BuildFields(Config.Config config, UserReport userReport, bool user, List<string> errors) {
			fieldDictionary.Clear();
			BuildInternalFields(fieldDictionary, errors);
			BuildConfiguredFields(fieldDictionary, userReport, config, errors);
			BuildReportFields(fieldDictionary, userReport, user, errors);
			BuildDictionaries(fieldDictionary, errors);
			LOGGER.DebugFormat("Anzahl Druckfelder: {0}", fieldDictionary.Count);
			PrepareCarryFields();
			MarkRelationControlFields(config, errors);
		}

		/// <summary>
		/// Each relation field whose control field exists turns that field's type into
		/// RelationControl and is added to its list, so two relation fields sharing control "X"
		/// give ["X"] = [r1, r2]. A missing control field is logged and added to errors, and the
		/// loop continues.
		/// </summary>
		private void MarkRelationControlFields(Config.Config config, List<string> errors) {
			controlRelationFieldDictionary.Clear();
			foreach(RelationField relationField in config.relationFields) {
				if (fieldDictionary.ContainsKey(relationField.controlFieldName)) {
					PrintField controlPrintField = fieldDictionary[relationField.controlFieldName];
					controlPrintField.type = PrintFieldType.RelationControl;
					List<RelationField> ctReFields = null;
					if (controlRelationFieldDictionary.ContainsKey(controlPrintField.name)) {
						ctReFields = controlRelationFieldDictionary[controlPrintField.name];
					}
					else {
						ctReFields = new List<RelationField>();
						controlRelationFieldDictionary[controlPrintField.name] = ctReFields;
					}
					ctReFields.Add(relationField);
				}
				else {
					string errorMessage = String.Format("Steuerfeld '{0}' für Bezugsfeld {1} fehlt", relationField.controlFieldName, relationField.name);
					LOGGER.Error (errorMessage);
					errors.Add(errorMessage);
				}
			}
		}

		/// <summary>
		/// One timestamp feeds both date fields so they agree. Their value is stored as
		/// year.month.day separated by dots. "AktDatum"/"Date", "Seite"/"Page" and "Kopie"/"Copy"
		/// are built as pairs under both names. The page and copy fields get no value and are
		/// marked delayed.
		/// </summary>
		private void BuildInternalFields(Dictionary<string, PrintField> fieldDictionary, List<string> errors) {
			DateTime dt = System.DateTime.Now;
			Parameters parameters = new Parameters();
			Field field = new Field();
			field.name = "AktDatum";
			field.format = FieldFormat.Datum;
			field.description = "Das aktuelle Datum im Format TT.MM.JJJJ";
			PrintField printField = new PrintField(field);
			printField.type = PrintFieldType.Internal;
			printField.value = dt.ToString("yyyy.MM.dd");
			printField.GetValue (parameters);
			if (!fieldDictionary.ContainsKey(field.name)) {
				fieldDictionary.Add(field.name, printField);
			} else {
				string errorMessage = String.Format("Internes Feld {0} ignoriert, da bereits definiert", field.name);
				LOGGER.Error (errorMessage);
			}
			field = new Field();
			field.name = "Date";
			field.format = FieldFormat.Datum;
			field.description = "Das aktuelle Datum im Format TT.MM.JJJJ";
			printField = new PrintField(field);
			printField.type = PrintFieldType.Internal;
			printField.value = dt.ToString("yyyy.MM.dd");
			printField.GetValue (parameters);
			if (!fieldDictionary.ContainsKey(field.name)) {
				fieldDictionary.Add(field.name, printField);
			} else {
				string errorMessage = String.Format("Internes Feld {0} ignoriert, da bereits definiert", field.name);
				LOGGER.Error (errorMessage);
			}
			field = new Field();
			field.name = "Seite";
			field.format = FieldFormat.Zahl;
			field.description = "Die aktuelle Seitennummer (nur Kopf & Fuss)";
			printField = new PrintField(field);
			printField.type = PrintFieldType.Internal;
			printField.delayed = true;
			if (!fieldDictionary.ContainsKey(field.name)) {
				fieldDictionary.Add(field.name, printField);
			} else {
				string errorMessage = String.Format("Internes Feld {0} ignoriert, da bereits definiert", field.name);
				LOGGER.Error (errorMessage);
			}
			field = new Field ();
			field.name = "Page";
			field.format = FieldFormat.Zahl;
			field.description = "Die aktuelle Seitennummer (nur Kopf & Fuss)";
			printField = new PrintField(field);
			printField.type = PrintFieldType.Internal;
			printField.delayed = true;
			if (!fieldDictionary.ContainsKey(field.name)) {
				fieldDictionary.Add(field.name, printField);
			} else {
				string errorMessage = String.Format("Internes Feld {0} ignoriert, da bereits definiert", field.name);
				LOGGER.Error (errorMessage);
			}
			field = new Field();
			field.name = "Kopie";
			field.format = FieldFormat.Zahl;
			field.description = "Das Kopie-Feld (Kopie Markierung beim Drucken): Wenn das Dokument kein Hintergrundbild definiert, wird die Kopie durch das Wasserzeichen \"Kopie\" markiert. Sonst wird das Feld mit dem Wort \"Kopie\" belegt. Die Verwendung des Wasserzeichen \"Kopie\" kann über die Optionen deaktiviert werden.";
			printField = new PrintField(field);
			printField.type = PrintFieldType.Internal;
			printField.delayed = true;
			if (!fieldDictionary.ContainsKey(field.name)) {
				fieldDictionary.Add(field.name, printField);
			} else {
				string errorMessage = String.Format("Internes Feld {0} ignoriert, da bereits definiert", field.name);
				LOGGER.Error (errorMessage);
			}
			field = new Field ();
			field.name = "Copy";
			field.format = FieldFormat.Zahl;
			field.description = "Das Kopie-Feld (Kopie Markierung beim Drucken)";
			printField = new PrintField(field);
			printField.type = PrintFieldType.Internal;
			printField.delayed = true;
			if (!fieldDictionary.ContainsKey(field.name)) {
				fieldDictionary.Add(field.name, printField);
			} else {
				string errorMessage = String.Format("Internes Feld {0} ignoriert, da bereits definiert", field.name);
				LOGGER.Error (errorMessage);
			}
		}

    /// <summary>
    /// Among configured fields, the first definition of a name wins, and later duplicates are only
    /// logged. Relation fields become Config-type PrintFields, but without the field-option
    /// preparation that plain fields get.
    /// </summary>
    private void BuildConfiguredFields(Dictionary<string, PrintField> fieldDictionary, UserReport userReport, Config.Config config, List<string> errors) {
			foreach(Field field in config.fields) {
				if (!fieldDictionary.ContainsKey(field.name)) {
					PrintField printField = new PrintField(field);
					printField.type = PrintFieldType.Config;
					printField.fieldOptions = field.fieldOptions;
					printField.PrepareFieldOptions();
					fieldDictionary.Add(field.name, printField);

				} else {
					PrintField printField = fieldDictionary[field.name];
					if (printField != null) {
						string errorMessage = String.Format("Konfiguriertes Feld {0} ignoriert, da bereits definiert", field.name);
						LOGGER.Error (errorMessage);
					}
				}
			}
			foreach(RelationField relationField in config.relationFields) {
				if (!fieldDictionary.ContainsKey(relationField.name)) {
					PrintField printField = new PrintField(relationField);
					printField.type = PrintFieldType.Config;
					fieldDictionary.Add(relationField.name, printField);
				} else {
					string errorMessage = String.Format("Konfiguriertes Feld {0} ignoriert, da bereits definiert", relationField.name);
					LOGGER.Error (errorMessage);
				}
			}
		}
		/// <summary>
		/// Every field of every category is added and replaces any entry of the same name, whether
		/// internal, configured or from an earlier category, so the last occurrence wins. With user
		/// set and the user report defining the field, that report's options are taken. Otherwise
		/// the system field's options are used. Null options leave the PrintField's own defaults in
		/// place.
		/// </summary>
		private void BuildReportFields(Dictionary<string, PrintField> fieldDictionary, UserReport userReport, bool user, List<string> errors) {
			foreach(FieldCategory fieldCategory in userReport.System.fieldCategories) {
				foreach(Field field in fieldCategory.fields) {
					// Was steht im individuellen Bericht? Hat der Vorrang?
					Field uReportField = user ? userReport.GetField(field.name) : null;
					List<FieldOption> fieldOptions = user && uReportField != null ? uReportField.fieldOptions : field.fieldOptions;

					if (fieldDictionary.ContainsKey(field.name)) {
						string errorMessage = String.Format("Berichts-Feld {0} überschreibt konfiguriertes Feld (TPREdit.xml)", field.name);
						fieldDictionary.Remove(field.name);
						LOGGER.Info(errorMessage);
					}
					PrintField printField = new PrintField(field);
					printField.type = PrintFieldType.Report;
					if (fieldOptions != null) {
						printField.fieldOptions = fieldOptions;
					}
					printField.PrepareFieldOptions();
					fieldDictionary.Add(field.name, printField);
				}
			}
		}
		/// <summary>
		/// Only fields whose source is a Field contribute. For example, field F with sources
		/// (1,"A") and (2,"a") adds column "a" once, and sets [1]["a"] = [F] and [2]["a"] = [F].
		/// The columns list is sorted after all fields are processed.
		/// </summary>
		private void BuildDictionaries(Dictionary<string, PrintField> fieldDictionary, List<string> errors) {
			datakindFieldDictionary.Clear();
			columns.Clear();
			foreach(PrintField printField in fieldDictionary.Values) {
				if (printField.source is Field) { 
					Field field = (Field)printField.source;
					foreach(Source source in field.sources) { 
						String sql_column = source.column.ToLower();
						if (!columns.Contains(sql_column)) {
							columns.Add(sql_column);
						}
						// Abarbeitung Zuordnung Datenart - Tabellenspalte - Feld (unter beachtung der zu übertragenden Felder)
						Dictionary<string, List<PrintField>> subElement = null;
						// The inner map is created on the first sight of a data kind and then read
						// back, so both paths continue with the same object.
						if (!datakindFieldDictionary.ContainsKey(source.datakind)) {
							subElement = new Dictionary<string, List<PrintField>>();									
							datakindFieldDictionary.Add (source.datakind, subElement);
						}
						subElement = datakindFieldDictionary[source.datakind];
						List<PrintField> printFields = null;
						if (subElement.ContainsKey(sql_column)) {
							printFields  = subElement[sql_column];
						} else {
							printFields = new List<PrintField>();
							subElement.Add(sql_column, printFields);
						}
						printFields.Add (printField);
					}						
				}
				
			}
			columns.Sort();
		}

		/// <summary>
		/// Must run after the catalogue is final. Every carry field is forced to delayed, its name
		/// is listed in dictionary order, and the data kinds of its sources are collected without
		/// duplicates. Because this changes the same PrintField objects held in the other maps,
		/// they see the change too.
		/// </summary>
		private void PrepareCarryFields() {
			carryFieldNames.Clear();
			carryFieldDatakinds.Clear();
			foreach(PrintField printField in fieldDictionary.Values) {
				if (printField.carry) {
					printField.delayed = true;
					carryFieldNames.Add(printField.name);
					if (printField.source is Field) { 
						Field field = (Field)printField.source;
						foreach(Source source in field.sources) { 
							// Liste Datenarten, die zu übertragen sind
							if (!carryFieldDatakinds.Contains(source.datakind)) {
								carryFieldDatakinds.Add(source.datakind); 
							}
						}						
					}				
				}
			}			
			// The comma-separated list is only built when debug logging is on.
			if (LOGGER.IsDebugEnabled) {
				if (carryFieldNames.Count>0) {
					bool first = true;
					StringBuilder sb = new StringBuilder();
					foreach (string cf in carryFieldNames) {
						if (!first) {
							sb.Append(", ");
						}
						sb.Append(cf);
						first = false;
					}
					LOGGER.DebugFormat("Übertragsfelder: {0}", sb.ToString());						
				} else {
					LOGGER.DebugFormat("Keine Übertragsfelder gefunden");						
				}
			}
		}
	}
}
