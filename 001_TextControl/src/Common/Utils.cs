/*
 * Shared static helpers: deep copies through binary serialization, mapping byte arrays onto
 * structures through pinned memory, turning typed lists into DataTables through property
 * descriptors, reading embedded resources of the executing assembly, simple character checks, and
 * deriving the module name that LogUtils uses to find its "<name>-Log" appender. XmlFactory reads
 * and writes objects as XML with XmlSerializer, using the encoding named by Global.ENCODING. The
 * resource loaders report failures by logging, appending to an optional error list and returning
 * null. XmlFactory.LoadFromFile wraps parse and serialization errors in a plain Exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Marshal = System.Runtime.InteropServices.Marshal;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Drawing;
using System.Reflection;
using System.Xml;
using log4net;

namespace TextControl.Common
{
    /// <summary>
    /// Holds only static members; the LOGGER field declared at the end serves ReadFromByte,
    /// CreateTable and the resource loaders.
    /// </summary>
    class Utils
    {
        /// <summary>
        /// Builds the copy from the serialized bytes, so objects reachable through serialized
        /// fields come back as new instances rather than shared references.
        /// </summary>
        public static T Clone<T>(T source)
        {
            // The check uses the declared type T, not the runtime type of source, and runs before
            // the null test, so a null source of a non-serializable T still throws.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("Das Objekt muss serialisierbar sein.", "source");
            }

            // Don't serialize a null object, simply return the default for that object
            if (Object.ReferenceEquals(source, null))
            {
                return default(T);
            }

            IFormatter formatter = new BinaryFormatter();
            Stream stream = new MemoryStream();
            using (stream)
            {
                formatter.Serialize(stream, source);
                // Rewinding is required because Serialize leaves the position at the end, where
                // Deserialize would find no data.
                stream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }


        /// <summary>
        /// The array is pinned so the garbage collector cannot move it while PtrToStructure copies
        /// bytes into a new T according to T's marshalling layout; the array must hold at least
        /// Marshal.SizeOf(T) bytes, as no length check is made here.
        /// </summary>
        public static T ReadFromByte<T>(byte[] bytes)
        {
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            T structure = (T)Marshal.PtrToStructure(
                handle.AddrOfPinnedObject(), typeof(T));
            // Releasing the pin is fine here because the structure has already been copied out of
            // the array.
            handle.Free();
            return structure;
        }


        /// <summary>
        /// Copies exactly Marshal.SizeOf(T) bytes starting at offset into a scratch buffer before
        /// marshalling; for an 8-byte structure at offset 4, an array of 10 bytes fails the check
        /// (4 + 8 = 12 &gt; 10), while one of 12 bytes copies bytes 4 to 11.
        /// </summary>
        public static T ReadFromByte<T>(byte[] bytes, int offset) where T : new()
        {
            // The default instance serves both as the size probe for Marshal.SizeOf and as the
            // value returned when the array is too short.
            T structure = new T();
            byte[] tmp = new byte[Marshal.SizeOf(structure)];

            if (bytes.Length < offset + tmp.Length)
            {
                // A short array is only logged; the caller gets default field values and cannot
                // tell them apart from real data.
                LOGGER.ErrorFormat("Array nicht ausreichend!");
                return structure;
            }
            Array.Copy(bytes, offset, tmp, 0, tmp.Length);

            GCHandle handle = GCHandle.Alloc(tmp, GCHandleType.Pinned);
            IntPtr pointer = handle.AddrOfPinnedObject();
            structure = (T)Marshal.PtrToStructure(pointer, typeof(T));
            handle.Free();

            return structure;
        }

        /// <summary>
        /// Adds one row per list item and fills each column by property name from CreateTable's
        /// column set; an empty list yields a table with columns but no rows.
        /// </summary>
        public static DataTable GetDataTable<T>(IList<T> list)
        {
            DataTable dataTable = CreateTable<T>();
            Type entryType = typeof(T);
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(entryType);

            foreach (T item in list)
            {
                DataRow row = dataTable.NewRow();
                foreach (PropertyDescriptor prop in properties)
                {
                    row[prop.Name] = prop.GetValue(item);
                }
                dataTable.Rows.Add(row);
            }

            return dataTable;
        }

        /// <summary>
        /// Columns use the property's declared type; a nullable property such as int? gives a
        /// column of its underlying type.
        /// </summary>
        public static DataTable CreateTable<T>()
        {
            Type entryType = typeof(T);
            DataTable table = new DataTable(entryType.Name);
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(entryType);
            LOGGER.DebugFormat("Tabelle erzeugen für: {0}", entryType.Name);
            foreach (PropertyDescriptor prop in properties)
            {
                LOGGER.DebugFormat("Spalte hinzufügen für: {0}", prop.Name);
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            }
            return table;
        }

        /// <summary>
        /// resName must be the full manifest resource name as embedded in the executing assembly;
        /// errors may be null, in which case failures are only logged.
        /// </summary>
        public static byte[] GetBinaryResourceByName(string resName, List<string> errors)
        {
            byte[] barr = new byte[4096];
            Assembly _assembly = Assembly.GetExecutingAssembly();
            try
            {
                Stream resStream = _assembly.GetManifestResourceStream(resName);

                if (resStream != null)
                {
                    BinaryReader bin = new BinaryReader(resStream);
                    MemoryStream memStream = new MemoryStream();
                    int count = 0;
                    // Read returns 0 only at end of stream, and the last chunk may be partial, so
                    // count rather than the buffer size is written; a 10000-byte resource arrives
                    // as 4096, 4096 and 1808 bytes.
                    while ((count = (bin.Read(barr, 0, barr.Length))) > 0)
                    {
                        memStream.Write(barr, 0, count);
                    }

                    return memStream.ToArray();
                }
                else
                {
                    string msg = string.Format("Unerwarteter Fehler: Resource {0} nicht gefunden", resName);
                    LOGGER.Error(msg);
                    if (errors != null) errors.Add(msg);
                    return null;
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("Unerwarteter Fehler beim Laden der Resource {0}: {1}", resName, ex.Message);
                LOGGER.Error(msg, ex);
                if (errors != null) errors.Add(msg);
                return null;
            }
        }

        /// <summary>
        /// Uses the same lookup and error reporting as GetBinaryResourceByName, but decodes the
        /// stream directly into a Bitmap, so an unreadable image format also ends in the catch
        /// branch and returns null.
        /// </summary>
        public static Bitmap GetBitmapResourceByName(string resName, List<string> errors)
        {
            Bitmap img = null;
            Assembly _assembly = Assembly.GetExecutingAssembly();

            try
            {
                Stream resStream = _assembly.GetManifestResourceStream(resName);

                if (resStream != null)
                {
                    img = new Bitmap(resStream);
                }
                else
                {
                    string msg = string.Format("Unerwarteter Fehler: Resource {0} nicht gefunden", resName);
                    LOGGER.Error(msg);
                    if (errors != null) errors.Add(msg);
                    img = null;
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("Unerwarteter Fehler beim Laden der Resource {0}: {1}", resName, ex.Message);
                LOGGER.Error(msg, ex);
                if (errors != null) errors.Add(msg);
                img = null;
            }
            return img;
        }

        /// <summary>
        /// Returns true at the first control character; an empty string gives false.
        /// </summary>
        public static bool containsControl(string value)
        {
            foreach (char c in value)
            {
                if (char.IsControl(c)) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true at the first whitespace character as judged by char.IsWhiteSpace, which
        /// includes tabs and line breaks; an empty string gives false.
        /// </summary>
        public static bool containsWhiteSpace(string value)
        {
            foreach (char c in value)
            {
                if (char.IsWhiteSpace(c)) return true;
            }
            return false;
        }

        public static string GetModuleName()
        {
            // Modulname aus der Anwendung ermitteln
            String moduleName = Assembly.GetExecutingAssembly().GetName().FullName;
            // The IndexOf > 0 test keeps the whole string when there is no comma.
            moduleName = moduleName.IndexOf(',') > 0 ? moduleName.Substring(0, moduleName.IndexOf(',')) : moduleName;
            return moduleName;
        }

        #region Logger
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(Utils));
        #endregion
    }

    /// <summary>
    /// Allgemeine Hilfsfunktionen für XML-Dokumente.
    /// </summary>
    public class XmlFactory
    {
        /// <summary>
        /// Deserializes T from the file, reading it in the Global.ENCODING encoding; XmlException
        /// and InvalidOperationException (which XmlSerializer raises for content it cannot map) are
        /// rethrown as Exception with a prefixed message, while other errors such as a missing file
        /// pass through unchanged.
        /// </summary>
        public static T LoadFromFile<T>(string filename) where T : class
        {
            // default(Type) is null, so dataSet starts as null.
            T dataSet = default(Type) as T;

            try
            {

                using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (StreamReader streamReader = new StreamReader(filename, Encoding.GetEncoding(TextControl.External.Global.ENCODING)))
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    XmlReader xmlReader = XmlReader.Create(streamReader, settings);

                    System.Xml.Serialization.XmlSerializer producerDeserializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                    dataSet = (T)producerDeserializer.Deserialize(xmlReader);

                    streamReader.Close();
                    fileStream.Close();
                }

            }
            catch (XmlException xe)
            {
                throw new Exception("XML Parse Error: " + xe.Message, xe);
            }
            catch (InvalidOperationException ioe)
            {
                throw new Exception("XML Serialization Error: " + ioe.Message, ioe);
            }

            // Rückgabe von dataSet, welches die deserialisierten Objekte enthält
            return dataSet;
        }

        /// <summary>
        /// Schreibt ein Objekt in eine Datei.
        /// </summary>
        /// <typeparam name="T">Datentyp des Objekts.</typeparam>
        /// <param name="anyObject">Objekt mit Daten.</param>
        /// <param name="filename">Dateiname.</param>
        public static void WriteToFile<T>(T anyObject, string filename)
        {
            // The serializer is built for the runtime type of anyObject, so a derived instance
            // writes its own members; FileMode.Create truncates an existing file, and the output
            // is indented.
            System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(anyObject.GetType());
            FileStream fileStream = new FileStream(filename, FileMode.Create);
            StreamWriter streamWriter = new StreamWriter(fileStream, Encoding.GetEncoding(TextControl.External.Global.ENCODING));

            // Indentation
            var xmlWriterSettings = new XmlWriterSettings()
            {
                Indent = true,
                Encoding = Encoding.GetEncoding(TextControl.External.Global.ENCODING)
            };

            XmlWriter xmlWriter = XmlWriter.Create(streamWriter, xmlWriterSettings);

            xmlSerializer.Serialize(xmlWriter, anyObject);
            streamWriter.Close();
        }

        /// <summary>
        /// Schreibt ein Objekt in einen String.
        /// </summary>
        /// <typeparam name="T">Datentyp des Objekts.</typeparam>
        /// <param name="anyObject">Objekt mit Daten.</param>
        /// <returns>XML-String.</returns>
        public static string WriteToString<T>(T anyObject)
        {
            // Serializes into memory with the same settings as WriteToFile and returns the
            // indented XML text; StringWriter still allows ToString after Close.
            System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(anyObject.GetType());
            StringWriter streamWriter = new StringWriter();

            // Indentation
            var xmlWriterSettings = new XmlWriterSettings()
            {
                Indent = true,
                Encoding = Encoding.GetEncoding(TextControl.External.Global.ENCODING)
            };

            XmlWriter xmlWriter = XmlWriter.Create(streamWriter, xmlWriterSettings);
            xmlSerializer.Serialize(xmlWriter, anyObject);
            streamWriter.Close();

            return streamWriter.ToString();
        }
    }
}
