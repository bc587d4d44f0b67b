/*
 * Persists objects as XML through streams that subclasses supply. A subclass opens its storage in
 * GetDataStream, Save serializes the instance into that stream, and DeserializeFromXML reads an
 * instance back from a stream. Failures are handed to wLogger.I.Exception instead of being thrown,
 * so a caller sees either nothing happen or a null result.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml.Serialization;

namespace dorriVan
{
    public abstract class BaseSerializable : NotifyPropertyChanged
    {
        /// <summary>
        /// Return null when the storage can't be opened; both static helpers treat a null stream as
        /// nothing to do.
        /// </summary>
        public abstract Stream GetDataStream(FileMode fileMode, FileAccess fileAccess);

        public virtual void Save()
        {
            try
            {
                // OpenOrCreate keeps the old file content, and SerializeToXML truncates it before
                // writing.
                using (Stream stream = GetDataStream(FileMode.OpenOrCreate, FileAccess.Write))
                {
                    SerializeToXML(this, stream);
                }
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
            }
        }

        public static void SerializeToXML(object entry, Stream stream)
        {
            try
            {
                if (stream != null)
                {
                    XmlSerializer serializer = new XmlSerializer(entry.GetType());

                    // Serializing into memory first means a serializer exception is raised before
                    // the target is truncated, so the old file survives a failed save.
                    MemoryStream ms = new MemoryStream();
                    using (TextWriter tw = new StreamWriter(ms))
                    {
                        serializer.Serialize(tw, entry);
                        tw.Flush();
                        // Without this truncation, a shorter document would leave the tail of the
                        // previous one in the file.
                        stream.SetLength(0);
                        ms.WriteTo(stream);
                        tw.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
            }
        }

        public static object DeserializeFromXML(Type type, Stream stream)
        {
            String info = "";
            object result = null;
            try
            {
                // A null or zero-length stream yields null rather than an exception.
                if ((stream != null) && (stream.Length > 0))
                {
                    XmlSerializer serializer = new XmlSerializer(type);

                    // Disposing the StreamReader also closes the stream that was passed in.
                    using (TextReader tr = new StreamReader(stream))
                    {
                        result = serializer.Deserialize(tr);
                        tr.Close();
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
                // Besides being logged, a read or parse error is shown to the user in a message
                // box, and null is returned.
                MessageBox.Show(info + ex.Message);
                return result;
            }
        }
    }
}
