/*
 * The "data" chunk of a WAVE file: the samples, kept in a growing MemoryStream so that recording
 * can append to it. Reading skips other chunks (e.g. "LIST") that come before "data".
 */
using System;
using System.IO;
using System.Text;

namespace dorriVan.Multimedia
{
    public class WavedataSubChunk
    {
        #region Fields
        public const string DataId = "data";
        #endregion

        #region constructor
        public WavedataSubChunk()
        {
            SoundData = new MemoryStream();
        }

        public WavedataSubChunk(byte[] soundData)
            : this()
        {
            SoundData.Write(soundData, 0, soundData.Length);
        }
        #endregion

        #region Properties
        public MemoryStream SoundData { get; private set; }

        /// <summary>
        /// The whole chunk as written: 8-byte header and the samples (and a pad byte for an odd count).
        /// </summary>
        public int Size
        {
            get
            {
                int length = (int)SoundData.Length;
                return 8 + length + (length % 2);
            }
        }
        #endregion

        #region Read/Write
        public void ReadData(Stream s)
        {
            BinaryReader reader = new BinaryReader(s);
            string id = Encoding.UTF8.GetString(reader.ReadBytes(4), 0, 4);
            int size = reader.ReadInt32();
            while (id != DataId)
            {
                reader.ReadBytes(size + (size % 2));
                id = Encoding.UTF8.GetString(reader.ReadBytes(4), 0, 4);
                size = reader.ReadInt32();
            }
            byte[] data = reader.ReadBytes(size);
            SoundData = new MemoryStream();
            SoundData.Write(data, 0, data.Length);
        }

        public void WriteData(Stream s)
        {
            BinaryWriter writer = new BinaryWriter(s);
            int length = (int)SoundData.Length;
            writer.Write(Encoding.UTF8.GetBytes(DataId));
            writer.Write(length);
            writer.Write(SoundData.ToArray());
            if (length % 2 == 1)
                writer.Write((byte)0);
            writer.Flush();
        }
        #endregion
    }
}
