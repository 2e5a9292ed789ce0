/*
 * Reads print records from an XML file rather than from the database. Each "Zeile" element is one
 * record, each "Spalte" in it gives a field's name, its type and its content as text, and an
 * "Ergaenzungen" block inside the record lists supplements whose Text, Davor and Danach parts fill
 * Text, TextBefore and TextAfter. Open creates a forward-only reader that Read advances one record
 * at a time, filling the inherited lists. ReadCount opens its own stream, so counting does not
 * move that cursor. Open must be called before Read, and Close releases the reader.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using TextControl.Common;
using log4net;

#pragma warning disable 1591

namespace TextControl.TPREdit.Print.PrintAdapter {
	public class Xml : AbstractPrintAdapter {

		private static readonly ILog LOGGER = LogManager.GetLogger(typeof(Xml));

		private string fileName = null;
		private XmlReader xmlReader = null;
		
		public Xml(string fileName) {
			LOGGER.InfoFormat("Adapter angelegt für: {0}", fileName);
			this.fileName = fileName;
		}

		public override int ReadCount() {
			// A separate stream and reader keep counting independent of the reader that Read uses.
			// Setting XmlResolver to null stops external references from being resolved.
			Stream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.CloseInput = true;
			settings.ValidationType = ValidationType.None;
			XmlTextReader textReader = new XmlTextReader(fileStream);
			textReader.XmlResolver = null;
			XmlReader xReader = XmlReader.Create(textReader, settings);
			// Counts every "Zeile" element at any depth, including nested ones.
			int i = 0;
			while (xReader.Read()) {
				if (xReader.NodeType == XmlNodeType.Element && xReader.Name.Equals("Zeile")) {
					i++;
				}
			}
			xReader.Close ();
			return i;
		}

		public override void Open() {
			// Closing any earlier reader lets Open be called again to restart from the top of the
			// file.
			if (this.xmlReader != null) {
				this.xmlReader.Close();
			}
			LOGGER.InfoFormat("Adapter geöffnet für: {0}", fileName);
			Stream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.CloseInput = true;
			settings.ValidationType = ValidationType.None;
			XmlTextReader textReader = new XmlTextReader(fileStream);
			textReader.XmlResolver = null;
			this.xmlReader = XmlReader.Create(textReader, settings);
		}

		/// <summary>
		/// The lists are cleared before searching, so at end of file the result is false. A "Zeile"
		/// with no "Spalte" also returns false, even if it carried supplements.
		/// </summary>
		public override bool Read() {
			bool flag = false;
			printValues.Clear ();
			supplements.Clear ();
			while (xmlReader.Read()) {
				if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name.Equals("Zeile")) {
					flag = true;
					break;
				}
			}
			if (flag) {
				LOGGER.DebugFormat("Datensatz lesen aus: {0}", fileName);
				ReadZeile ();
			}
			return printValues.Count > 0;
		}

		/// <summary>
		/// Turns one record's child nodes into PrintValues. The Typ attribute is resolved with
		/// Type.GetType and used to convert the content; for example, &lt;Spalte Name="Menge"
		/// Typ="System.Int32"&gt;5&lt;/Spalte&gt; yields the int 5. A "Spalte" with no content
		/// keeps a null Value.
		/// </summary>
		private void ReadZeile() {
			PrintValue value = null;
			while (xmlReader.Read()) {
				XmlNodeType nodeType = xmlReader.NodeType;
				if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name.Equals("Spalte")) {
					value = new PrintValue(xmlReader.GetAttribute("Name"), xmlReader.GetAttribute("Typ"), null);
					printValues.Add(value);
				} else if (nodeType == XmlNodeType.EndElement && xmlReader.Name.Equals("Spalte")) {
					value = null;
				} else if (nodeType == XmlNodeType.Element && xmlReader.Name.Equals("Ergaenzungen")) {
					ReadSupplements (); 
				} else if (nodeType == XmlNodeType.EndElement && xmlReader.Name.Equals("Zeile")) {
					break;
				} else if (nodeType == XmlNodeType.Text) {
					if (value != null) {
						// ReadContentAs leaves the reader on the next non-content node, and the
						// loop's next Read steps past it. For that reason value is reset here
						// instead of waiting for the "Spalte" end tag.
						value.Value = xmlReader.ReadContentAs(Type.GetType(value.Type), null);
						value = null;
					}
				} else if (nodeType == XmlNodeType.CDATA) {
					if (value != null) {
						// The "System.String:Base64" type marks CDATA content as Base64-encoded
						// UTF-8 bytes, which are decoded here to a string.
						if (value.Type.Equals("System.String:Base64")) {
							value.Value = Encoding.UTF8.GetString(Convert.FromBase64String((String)xmlReader.ReadContentAs(Type.GetType("System.String"), null)));
							value = null;
						} else {
							value.Value = xmlReader.ReadContentAs(Type.GetType(value.Type), null);
							value = null;
						}
					}
				}
			}
		}

		/// <summary>
		/// readMode selects the target of the next content node: 0 for Text, 1 for TextBefore, 2
		/// for TextAfter. It falls back to -1 after one assignment, so only the first content chunk
		/// after a tag is used. type comes from the Typ attribute of the current Text, Davor or
		/// Danach element and only affects CDATA decoding. Content outside an "Ergaenzung" is
		/// ignored.
		/// </summary>
		private void ReadSupplements() {
			Supplement supplement = null;
			string type = null;
			int readMode = -1;
			while (xmlReader.Read()) {
				XmlNodeType nodeType = xmlReader.NodeType;
				// Returning at the block's end tag hands control back to ReadZeile for the rest of
				// the record.
				if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name.Equals("Ergaenzungen")) {
					break;
				} else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name.Equals("Ergaenzung")) {
					supplement = new Supplement();
					supplement.Name = xmlReader.GetAttribute("Name");
					supplements.Add(supplement);
				} else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name.Equals("Ergaenzung")) {
					supplement = null;
				} else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name.Equals("Text")) {
					readMode = 0;
					type = xmlReader.GetAttribute("Typ");
				} else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name.Equals("Davor")) {
					readMode = 1;
					type = xmlReader.GetAttribute("Typ");
				} else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name.Equals("Danach")) {
					readMode = 2;
					type = xmlReader.GetAttribute("Typ");
				} else if (nodeType == XmlNodeType.Text) {
					if (supplement != null) {
						string value = (String)xmlReader.ReadContentAs(Type.GetType("System.String"), null);
						switch (readMode) {
							case 0:
								supplement.Text = value;
								break;
							case 1:
								supplement.TextBefore = value;
								break;
							case 2:
								supplement.TextAfter = value;
								break;
						}
						readMode = -1;
					}
				} else if (nodeType == XmlNodeType.CDATA) {
					if (supplement != null) {
						string s = null;
						if (type.Equals("System.String:Base64")) {
							s = Encoding.UTF8.GetString(Convert.FromBase64String((string)xmlReader.ReadContentAs(Type.GetType("System.String"), null)));
						} else {
							s = (string)xmlReader.ReadContentAs(Type.GetType("System.String"), null);
						}
						switch (readMode) {
							case 0:
								supplement.Text = s;
								break;
							case 1:
								supplement.TextBefore = s;
								break;
							case 2:
								supplement.TextAfter = s;
								break;
						}
						readMode = -1;
					}
				} 
			}
		}

		/// <summary>
		/// When Open was never called, only the log line runs. The reader field is not cleared
		/// afterwards.
		/// </summary>
		public override void Close() {
			LOGGER.InfoFormat("Adapter geschlossen für: {0}", fileName);
			if (this.xmlReader != null) {
				this.xmlReader.Close();
			}
		}
	}
}
