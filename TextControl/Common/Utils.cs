/*
 * Static helpers for the control, sharing no state besides the class logger. They provide a
 * translucent highlight colour, deep copies made by a serializer round trip, and fixed-layout
 * structures read out of byte arrays. They turn typed lists into DataTables whose columns mirror
 * the element type's public properties, and load embedded resources as bytes or bitmaps. The
 * resource loaders log failures, add them to an optional caller list, and return null rather than
 * throwing. GetFileInfo builds a plain-text diagnostic report that XmlFactory appends to its read
 * and write error logs.
 */
namespace TextControl.Common
{
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Windows.Forms;

    class Utils
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(Utils));

        /// <summary>
        /// Color to use in the stylePicker for highlighting the used styles
        /// </summary>
        public static Color HIGHLIGHT_COLOR
        {
            get
            {
                // Alpha 64 of 255 makes the yellow about a quarter opaque, so it tints the entry
                // behind it instead of hiding it.
                return Color.FromArgb(64, Color.Yellow.R, Color.Yellow.G, Color.Yellow.B);
            }
        }

        /// <summary>
        /// Deep clone using Serialization
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static T Clone<T>(T source)
        {
            // The check uses the declared type T, not the runtime type, and runs before the null
            // check, so a non-serializable T throws even when source is null.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("Das Objekt muss serialisierbar sein.", "source");
            }

            // Don't serialize a null object, simply return the default for that object.
            if ((source) == null)
            {
                return default(T);
            }

            // The runtime type is used so a derived instance comes back as the derived type. The
            // fifth argument, preserveObjectReferences true, keeps shared references and cycles
            // intact in the copy. int.MaxValue lifts the limit on graph size.
            DataContractSerializer serializer = new DataContractSerializer(source.GetType(), null, int.MaxValue, false, true, null);
            Stream stream = new MemoryStream();
            using (stream)
            {
                serializer.WriteObject(stream, source);
                // Rewinding is required because WriteObject leaves the position at the end, where
                // ReadObject would find no data.
                stream.Seek(0, SeekOrigin.Begin);
                return (T)serializer.ReadObject(stream);
            }
        }

        /// <summary>
        /// Byte-Array auslesen und Object aus den Daten erzeugen
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static T ReadFromByte<T>(Byte[] bytes)
        {
            // Pinning stops the garbage collector from moving the array while the marshaller
            // copies from its address. The array must hold at least Marshal.SizeOf(T) bytes.
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            T ret = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            // Releases the pin once the structure has been copied out; the returned value no
            // longer refers to the array.
            handle.Free();
            return ret;
        }

        /// <summary>
        /// Byte-Array auslesen und Object mit einem Offset aus den Daten erzeugen
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static T ReadFromByte<T>(Byte[] bytes, int offset) where T : new()
        {
            // The instance serves two purposes: Marshal.SizeOf needs it to measure the layout, and
            // it is the value returned when the array is too short.
            T ret = new T();
            Byte[] mybytes = new Byte[Marshal.SizeOf(ret)];
            // Example: an 8-byte structure at offset 10 needs 18 bytes, so a 16-byte array logs an
            // error and returns the default-constructed T.
            if (bytes.Length < offset + mybytes.Length)
            {
                Utils.LOGGER.ErrorFormat("Array nicht ausreichend!");
                return ret;
            }
            // Copying the slice into its own buffer makes the pinned address point straight at the
            // structure's first byte.
            Array.Copy(bytes, offset, mybytes, 0, mybytes.Length);
            GCHandle handle = GCHandle.Alloc(mybytes, GCHandleType.Pinned);
            IntPtr pointer = handle.AddrOfPinnedObject();
            ret = (T)Marshal.PtrToStructure(pointer, typeof(T));
            handle.Free();
            return ret;
        }

        /// <summary>
        /// convert a List of objects to a System.Data.DataTable
        /// </summary>
        /// <param name="list"></param>
        /// <returns>a table</returns>
        public static DataTable GetDataTable<T>(IList<T> list)
        {
            // CreateTable reads the same TypeDescriptor property set, so every prop.Name written
            // below has a matching column.
            DataTable table = CreateTable<T>();
            Type entityType = typeof(T);
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(entityType);

            foreach (T item in list)
            {
                DataRow row = table.NewRow();

                foreach (PropertyDescriptor prop in properties)
                {
                    row[prop.Name] = prop.GetValue(item);
                }

                table.Rows.Add(row);
            }

            return table;
        }

        /// <summary>
        /// Creates a System.Data.DataTable
        /// </summary>
        /// <typeparam name="T">Class with atributes</typeparam>
        /// <returns>a table</returns>
        public static DataTable CreateTable<T>()
        {
            Type entityType = typeof(T);
            // The table is named after the element type, and each property becomes a column of the
            // same name.
            DataTable table = new DataTable(entityType.Name);
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(entityType);
            LOGGER.DebugFormat("Tabelle erzeugen für: {0}", entityType.Name);

            foreach (PropertyDescriptor prop in properties)
            {
                LOGGER.DebugFormat("Spalte hinzufügen für: {0}", prop.Name);
                // DataColumn does not accept Nullable<T> as a column type, so such properties get
                // a column of their underlying type.
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            }
            return table;
        }

        /// <summary>
        /// liest eine Binary-Datei aus den Resourcen
        /// </summary>
        /// <returns>byte[]</returns>
        public static byte[] GetBinaryResourceByName(string resName, List<string> errors)
        {
            // https://msdn.microsoft.com/de-de/library/aa687481(v=VS.100).aspx

            byte[] buffer = new byte[4096];
            // Only resources embedded in the assembly that contains Utils can be found. resName
            // must be the full manifest resource name.
            Assembly controlAssembly = Assembly.GetExecutingAssembly();
            try
            {

                // GetManifestResourceStream returns null when no resource has that name, which is
                // handled by the else branch.
                Stream stream = controlAssembly.GetManifestResourceStream(resName);
                if (stream != null)
                {
                    BinaryReader reader = new BinaryReader(stream);
                    MemoryStream ms = new MemoryStream();
                    int bytesRead = 0;
                    // Copies in 4096-byte chunks until Read returns 0 at the end of the stream.
                    // Example: a 10000-byte resource takes three reads of 4096, 4096 and 1808
                    // bytes.
                    while ((bytesRead = reader.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        ms.Write(buffer, 0, bytesRead);
                    }
                    return ms.ToArray();
                }
                else
                {
                    String msg = String.Format("Unerwarteter Fehler: Resource {0} nicht gefunden", resName);
                    Utils.LOGGER.Error(msg);
                    // The error list is optional. With null, the message goes only to the log.
                    if (errors != null) errors.Add(msg);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading becomes a logged message and a null result, so callers
                // must check for null instead of catching.
                String msg = String.Format("Unerwarteter Fehler beim Laden der Resource {0}: {1}", resName, ex.Message);
                Utils.LOGGER.Error(msg, ex);
                if (errors != null) errors.Add(msg);
                return null;
            }
        }

        /// <summary>
        /// liest eine Bitmap-Datei aus den Resourcen
        /// </summary>
        /// <returns>Bitmap</returns>
        public static Bitmap GetBitmapResourceByName(string resName, List<string> errors)
        {
            Bitmap bitmap = null;
            Assembly controlAssembly = Assembly.GetExecutingAssembly();
            try
            {
                Stream stream = controlAssembly.GetManifestResourceStream(resName);
                if (stream != null)
                {
                    // The bitmap is decoded from the resource stream. An invalid image throws here
                    // and is turned into a null result by the catch below.
                    bitmap = new Bitmap(stream);
                }
                else
                {
                    String msg = String.Format("Unerwarteter Fehler: Resource {0} nicht gefunden", resName);
                    Utils.LOGGER.Error(msg);
                    if (errors != null) errors.Add(msg);
                    bitmap = null;
                }
            }
            catch (Exception ex)
            {
                String msg = String.Format("Unerwarteter Fehler beim Laden der Resource {0}: {1}", resName, ex.Message);
                Utils.LOGGER.Error(msg, ex);
                if (errors != null) errors.Add(msg);
                bitmap = null;
            }
            return bitmap;
        }

        /// <summary>
        /// Check string for control characters
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool containsControl(String value)
        {
            // A null string counts as containing no control characters.
            if (value != null)
            {
            foreach (char c in value)
              {
                  if (Char.IsControl(c))
                  {
                      return true;
              }
            }
            }
            return false;
        }

        /// <summary>
        /// Check string for white space characters
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool containsWhiteSpace(String value)
        {
            // Unlike containsControl, there is no null check, so a null value throws
            // NullReferenceException in the foreach.
            foreach (char c in value)
            {
                if (Char.IsWhiteSpace(c))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// get the name of the Module (the part of assembly name before the ,)
        /// </summary>
        /// <returns></returns>
        public static string GetModuleName()
        {
            string assemblyName = Assembly.GetExecutingAssembly().GetName().FullName;
            // Keeps the text before the first comma of the full assembly name, which is the simple
            // name. If there is no comma, or the comma is at index 0, the whole name is returned.
            assemblyName = assemblyName.IndexOf(',') > 0 ? assemblyName.Substring(0, assemblyName.IndexOf(',')) : assemblyName;
            return assemblyName;
        }

        /// <summary>
        /// Builds a multi-line report of existence, size, attributes, timestamps, owner, group and
        /// access rules. Failures are written into the text rather than thrown, so it can be called
        /// safely from the error handlers in XmlFactory.
        /// </summary>
        public static string GetFileInfo(String filename)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                // Every entry starts with CRLF, so the report begins on its own line after the log
                // message that precedes it.
                sb.AppendFormat("\r\nFile:               {0}", filename);
                sb.AppendFormat("\r\nFile Exists:        {0}", File.Exists(filename));
                // For a missing file, the report stops after the existence line.
                if (File.Exists(filename))
                {
                    try
                    {
                        FileInfo fileInfo = new FileInfo(filename);
                        sb.AppendFormat("\r\nFile Size:          {0}", fileInfo.Length);
                        sb.AppendFormat("\r\nFile ReadOnly:      {0}", fileInfo.IsReadOnly);
                        sb.AppendFormat("\r\nFile Attributes:    {0}", File.GetAttributes(filename));
                        sb.AppendFormat("\r\nFile Creation:      {0}", File.GetCreationTime(filename));
                        sb.AppendFormat("\r\nFile Last Access:   {0}", File.GetLastAccessTime(filename));
                        sb.AppendFormat("\r\nFile Last Write:    {0}", File.GetLastWriteTime(filename));
                        System.Security.AccessControl.FileSecurity fileAccess = File.GetAccessControl(filename);
                        // The owner is translated to an NTAccount so it prints as a readable
                        // account name rather than a SID.
                        System.Security.Principal.IdentityReference identity = fileAccess.GetOwner(typeof(System.Security.Principal.NTAccount));
                        sb.AppendFormat("\r\nFile Owner:         {0}", identity);
                        fileAccess = File.GetAccessControl(filename);
                        identity = fileAccess.GetGroup(typeof(System.Security.Principal.NTAccount));
                        sb.AppendFormat("\r\nFile Group:         {0}", identity);
                        // The two true arguments include both explicit and inherited rules.
                        foreach (System.Security.AccessControl.AuthorizationRule rule in fileAccess.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount)))
                        {
                            if (rule is System.Security.AccessControl.FileSystemAccessRule)
                            {
                                System.Security.AccessControl.FileSystemAccessRule accessRule = (System.Security.AccessControl.FileSystemAccessRule)rule;
                                identity = accessRule.IdentityReference;
                                sb.AppendFormat("\r\nFile Authorization: {0} - {1}: {2}", identity, accessRule.AccessControlType, accessRule.FileSystemRights);
                            }
                            else
                            {
                                sb.AppendFormat("\r\nUnknown Authorization: {0}", rule);
                            }
                        }
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        // Access denied partway through keeps the lines already appended and adds
                        // the exception text after them.
                        sb.AppendFormat("File Access Denied: {0}\r\n{1}", filename, ex.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches any other failure, such as an invalid path, so the method always returns
                // a string.
                sb.AppendFormat("Informationen für {0} konnten nicht erzeugt werden\r\n{1}", filename, ex.ToString());
            }
            return sb.ToString();
        }
    }
}
