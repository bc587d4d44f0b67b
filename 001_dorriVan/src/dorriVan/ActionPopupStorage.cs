/*
 * Persists the model's items as an XML-serialized Collection<T> in a storage file named after the
 * model, so a Name of "Tasks" uses "Tasks.xml". Read loads the file, when a stream is available,
 * before handing over to the base read, and Write replaces the file's content with the current
 * Items. Stream and serializer failures are mostly logged through wLogger and turned into null
 * results rather than thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Serialization;


namespace dorriVan
{
    public class ActionPopupStorage<T> : ActionPopupModel<T>
        where T: class, new()
    {
        public ActionPopupStorage(String modelName = "{default}")
            : this(modelName, Storage.I, ActionWorkers.I)
        { }

        public ActionPopupStorage(ActionWorkers actionWorkers, String modelName)
           : this(modelName, Storage.I, actionWorkers) { }

        public ActionPopupStorage(Storage storage, ActionWorkers actionWorkers)
            : this("{default}", storage, actionWorkers) { }


        public ActionPopupStorage(String modelName, Storage storage, ActionWorkers actionWorkers)
            : base(modelName, actionWorkers)
        {
            // An empty Name leaves FileName unset, which makes GetDataStream return null, so
            // nothing is read or written.
            if (Name != "") FileName = Name + ".xml";
            STG = storage;
        }

        protected String fileName;
        public String FileName 
        { 
            get { return fileName; }
            set 
            {
                // Null or empty values are ignored, so a file name cannot be cleared once it is
                // set.
                if (fileName != value && !String.IsNullOrEmpty(value))
                {
                    fileName = value;
                    OnPropertyChanged("FileName");
                }
            }
        }

        public Storage STG { get; protected set; }

        public virtual Stream GetDataStream(FileMode fileMode, FileAccess fileAccess)
        {
            try
            {
                // Returns null when no file name is set or when opening throws, and callers treat
                // null as no data.
                if (!String.IsNullOrEmpty(FileName)) return STG.GetFileStream(FileName, fileMode, fileAccess);
                return null;
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
                return null;
            }
        }

        protected override void Read(ref IList<T> items, Action asyncReadResult)
        {
            try
            {
                using (Stream sm = GetDataStream(FileMode.Open, FileAccess.Read))
                {
                    // With no stream, the items are left as they came in.
                    if (sm != null)
                    {
                        items = DeserializeFromXML(sm);
                        sm.Close();
                    }
                }
            }
            catch (Exception e1)
            {
                throw e1;
            }
            finally
            {
                // The base read runs in every case, even after a failed load.
                base.Read(ref items, asyncReadResult);
            }
        }

        protected override void Write()
        {
            try
            {
                // OpenOrCreate keeps the old bytes, so SerializeToXML truncates the stream first;
                // otherwise a shorter document would leave a tail of the previous one.
                using (Stream sm = GetDataStream(FileMode.OpenOrCreate, FileAccess.Write))
                {
                    if (sm != null)
                    {
                        this.SerializeToXML(Items, sm);
                        sm.Close();
                    }
                }
            }
            catch (Exception e1)
            {
                throw e1;
            }
        }

        public void SerializeToXML(IList<T> entry, Stream stream)
        {
            try
            {
                // The serializer is built for Collection<T>, the same type the deserializers
                // expect.
                XmlSerializer xmlS = new XmlSerializer(typeof(Collection<T>));
                MemoryStream ms = new MemoryStream();
                // The document is written to memory first, so a failing serializer leaves the
                // stream as it was.
                using (TextWriter writer = new StreamWriter(ms))
                {
                    xmlS.Serialize(writer, entry);
                    writer.Flush();
                    stream.SetLength(0);
                    ms.WriteTo(stream);
                    stream.Flush();
                }
            }
            catch (Exception ex) { wLogger.I.Exception = ex; }
        }
        
        public Collection<T> DeserializeFromXML(Stream stream)
        {
            try
            {
                Collection<T> collection = null;
                // Disposing the reader closes the given stream as well.
                using (StreamReader reader = new StreamReader(stream))
                {
                    collection = DeserializeFromXML(reader);
                }
                return collection;
            }
            catch (Exception ex) { wLogger.I.Exception = ex; return null; }
        }

        public Collection<T> DeserializeFromXML(String text)
        {
            try
            {
                Collection<T> collection = null;
                // Null or empty text gives null, and any failure is swallowed without logging,
                // unlike the other overloads.
                if (!String.IsNullOrEmpty(text))
                {
                    using (StringReader reader = new StringReader(text))
                    {
                        collection = DeserializeFromXML(reader);
                    }
                }
                return collection;
            }
            catch { return null; }
        }

        public Collection<T> DeserializeFromXML(TextReader textReader)
        {
            try
            {
                StreamReader streamReader = textReader as StreamReader;
                // An empty stream returns null instead of raising a serializer error; readers that
                // are not StreamReaders skip this check.
                if (streamReader != null && streamReader.BaseStream.Length == 0) return null;
                XmlSerializer serializer = new XmlSerializer(typeof(Collection<T>));
                return (Collection<T>)serializer.Deserialize(textReader);
            }
            catch (Exception ex) { wLogger.I.Exception = ex; return null; }
        }

    }
}
