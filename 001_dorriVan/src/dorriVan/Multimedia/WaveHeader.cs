/*
 * The RIFF header of a WAVE file: "RIFF", the size of the rest of the file, "WAVE" (12 bytes,
 * little-endian sizes).
 */
using System;
using System.IO;
using System.Text;

namespace dorriVan.Multimedia
{
    public class WaveHeader
    {
        #region Fields
        public const string RiffId = "RIFF";
        public const string WaveId = "WAVE";
        #endregion

        public WaveHeader()
        {
            ChunkId = RiffId;
            Format = WaveId;
            ChunkSize = 4;
        }

        #region Properties
        public string ChunkId { get; set; }
        /// <summary>
        /// Bytes after this field: 4 for "WAVE" plus the whole fmt and data chunks.
        /// </summary>
        public int ChunkSize { get; set; }
        public string Format { get; set; }
        #endregion

        /// <summary>
        /// fmtSize and dataSize are the whole chunks as written, their 8-byte headers included.
        /// </summary>
        public void SetChunkSize(int fmtSize, int dataSize)
        {
            ChunkSize = 4 + fmtSize + dataSize;
        }

        #region Read/Write
        public void ReadHeader(Stream s)
        {
            BinaryReader reader = new BinaryReader(s);
            ChunkId = Encoding.UTF8.GetString(reader.ReadBytes(4), 0, 4);
            ChunkSize = reader.ReadInt32();
            Format = Encoding.UTF8.GetString(reader.ReadBytes(4), 0, 4);
            if (ChunkId != RiffId || Format != WaveId)
                throw new InvalidDataException("Not a RIFF/WAVE stream.");
        }

        public void WriteHeader(Stream s)
        {
            BinaryWriter writer = new BinaryWriter(s);
            writer.Write(Encoding.UTF8.GetBytes(RiffId));
            writer.Write(ChunkSize);
            writer.Write(Encoding.UTF8.GetBytes(WaveId));
            writer.Flush();
        }
        #endregion
    }
}
