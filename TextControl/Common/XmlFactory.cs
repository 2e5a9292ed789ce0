namespace TextControl.Common
{
    using log4net;
    using System;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using TextControl.External;


    /// <summary>
    /// Vorlage für XML-Serialisierung + Dateispeicherung
    /// siehe auch: http://msdn.microsoft.com/en-us/library/83y7df3e(v=vs.110).aspx 
    /// </summary>
    public class XmlFactory
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(XmlFactory));

        /// <summary>
        /// reads an object from an XML file.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static T LoadFromFile<T>(String filename) where T : class
        {
            T theObject = null;
            try
            {
                // siehe auch https://msdn.microsoft.com/en-us/library/2sc169t4(v=vs.110).aspx
                FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);

                // The StreamReader's encoding decides how the text is decoded, since an XmlReader
                // over a TextReader ignores the encoding named in the XML declaration.
                // Global.ENCODING must match the one WriteToFile uses.
                StreamReader sr = new StreamReader(filename, Encoding.GetEncoding(Global.ENCODING));
                //parse the XML in the stream with an XMLReader
                XmlReaderSettings settings = new XmlReaderSettings();
                XmlReader reader = XmlReader.Create(sr, settings);

                //create the object serializer and specify our model class as the base type of object to be stored in the file
                XmlSerializer ser = new XmlSerializer(typeof(T));

                //deserialize the file into a new instance of our model class
                theObject = (T)ser.Deserialize(reader);

                sr.Close();
                fs.Close();
            }
            catch (XmlException ex)
            {
                // Each handler logs the file diagnostics first, then rethrows with the original
                // exception as inner exception. XmlException covers malformed XML,
                // InvalidOperationException covers the XmlSerializer's content errors, and the
                // last handler covers everything else, such as a missing file.
                XmlFactory.LOGGER.ErrorFormat("Fehler beim Lesen der Datei: {0}\r\n{1}", filename, Utils.GetFileInfo(filename));
                throw new Exception("XML Parse Error: " + ex.Message, ex);
            }
            catch (InvalidOperationException ex)
            {
                XmlFactory.LOGGER.ErrorFormat("Fehler beim Lesen der Datei: {0}\r\n{1}", filename, Utils.GetFileInfo(filename));
                throw new Exception("XML Serialization Error: " + ex.Message, ex);
            }
            catch (Exception ex)
            {
                XmlFactory.LOGGER.ErrorFormat("Fehler beim Lesen der Datei: {0}\r\n{1}", filename, Utils.GetFileInfo(filename));
                throw new Exception("Fehler beim Lesen der Datei: " + filename, ex);
            }
            return theObject;
        }

        /// <summary>
        /// speichert die Antwort als XML-Datei
        /// siehe auch: http://msdn.microsoft.com/en-us/library/83y7df3e(v=vs.110).aspx
        /// </summary>
        /// <param name="response">Object</param>
        /// <param name="filename"></param>
        public static void WriteToFile<T>(T anyObject, String filename)
        {
            try
            {
                //create an object serializer to serialize into XML.
                //provide the base type of anyObject that is being written.
                XmlSerializer ser = new XmlSerializer(anyObject.GetType());

                //OpenFile for all access since we may do reading in the future
                FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);

                // create a StreamWriter for writing to our file
                StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding(Global.ENCODING));

                //create an XmlWriter to handle the pretty printing and character encoding
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.Encoding = Encoding.GetEncoding(Global.ENCODING);
                XmlWriter xw = XmlWriter.Create(sw, settings);

                //serialize and close our StreamWriter
                ser.Serialize(xw, anyObject);
                sw.Close();
            }
            catch (Exception ex)
            {
                XmlFactory.LOGGER.ErrorFormat("Fehler beim Schreiben der Datei: {0}\r\n{1}", filename, Utils.GetFileInfo(filename));
                throw new Exception("Fehler beim Schreiben der Datei: " + filename, ex);
            }
        }

        /// <summary>
        /// erzeugt einen XML-String
        /// </summary>
        /// <param name="response">Object</param>
        /// <returns>String</returns>
        public static String WriteToString<T>(T anyObject)
        {
            // siehe auch http://msdn.microsoft.com/en-us/library/83y7df3e(v=vs.110).aspx
            //create an object serializer to serialize into XML.
            //provide the base type of _settings that is being written.
            XmlSerializer ser = new XmlSerializer(anyObject.GetType());

            // schreiben
            StringWriter sw = new StringWriter();

            //create an XmlWriter to handle the pretty printing and character encoding
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // Ignored for a TextWriter target: the declaration names utf-16, the StringWriter's
            // encoding, not Global.ENCODING.
            settings.Encoding = Encoding.GetEncoding(Global.ENCODING);
            XmlWriter xw = XmlWriter.Create(sw, settings);
            //serialize and close
            ser.Serialize(xw, anyObject);
            sw.Close();
            return sw.ToString();
        }
    }
}
