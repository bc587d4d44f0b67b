/*
 * The "fmt " chunk of a WAVE file: PCM format, channels, sample rate, byte rate, block align and
 * bits per sample (16 bytes of body; a longer body's extra bytes are skipped on reading).
 */
using System;
using System.IO;
using System.Text;

namespace dorriVan.Multimedia
{
    /// <summary>
    /// Holds the format values of a PCM "fmt " chunk. Readfmt expects the stream to be positioned
    /// at the chunk's id, and Writefmt always writes the 16-byte PCM form.
    /// </summary>
    public class WavefmtSubChunk
    {
        #region Fields
        public const string FmtId = "fmt ";
        /// <summary>
        /// The audio format code for uncompressed PCM.
        /// </summary>
        public const short PcmFormat = 1;
        private const int pcmBodySize = 16;
        #endregion

        #region constructor
        /// <summary>
        /// Mono, 16-bit, 16000 Hz PCM.
        /// </summary>
        public WavefmtSubChunk()
            : this(1, 16, 16000)
        {
        }

        /// <summary>
        /// Sets the format to PCM whatever is passed. The body size is the PCM size of 16 bytes.
        /// </summary>
        public WavefmtSubChunk(int channels, int bitsPerSample, int sampleRate)
        {
            AudioFormat = PcmFormat;
            NumChannels = channels;
            BitsPerSample = bitsPerSample;
            SampleRate = sampleRate;
            SubChunkSize = pcmBodySize;
        }
        #endregion

        #region Properties
        public int SubChunkSize { get; private set; }
        public int AudioFormat { get; private set; }
        public int NumChannels { get; private set; }
        public int SampleRate { get; private set; }
        public int BitsPerSample { get; private set; }

        /// <summary>
        /// Bytes per sample frame. Two channels of 16 bits give 2 * 16 / 8 = 4 bytes.
        /// </summary>
        public int BlockAlign
        {
            get { return NumChannels * BitsPerSample / 8; }
        }

        /// <summary>
        /// Bytes per second. The default mono 16-bit 16000 Hz gives 16000 * 2 = 32000.
        /// </summary>
        public int ByteRate
        {
            get { return SampleRate * BlockAlign; }
        }

        /// <summary>
        /// The whole chunk as written: 8-byte header and 16-byte body.
        /// </summary>
        public int Size
        {
            get { return 8 + pcmBodySize; }
        }
        #endregion

        #region Read/Write
        public void Readfmt(Stream s)
        {
            BinaryReader reader = new BinaryReader(s);
            // The fields are read in the order the chunk stores them.
            string id = Encoding.UTF8.GetString(reader.ReadBytes(4), 0, 4);
            if (id != FmtId)
                throw new InvalidDataException("The fmt chunk is missing.");
            SubChunkSize = reader.ReadInt32();
            AudioFormat = reader.ReadInt16();
            NumChannels = reader.ReadInt16();
            SampleRate = reader.ReadInt32();
            // The stored byte rate and block align are not kept. ByteRate and BlockAlign are
            // worked out again from the channels, bits and sample rate.
            reader.ReadInt32(); // byte rate
            reader.ReadInt16(); // block align
            BitsPerSample = reader.ReadInt16();
            // A body longer than 16 bytes has its extra bytes skipped. A size of 18 skips 2 bytes,
            // so the stream is left at the next chunk.
            if (SubChunkSize > pcmBodySize)
                reader.ReadBytes(SubChunkSize - pcmBodySize);
        }

        public void Writefmt(Stream s)
        {
            BinaryWriter writer = new BinaryWriter(s);
            writer.Write(Encoding.UTF8.GetBytes(FmtId));
            // The body size is always written as 16, even if a longer chunk was read. This matches
            // Size, which is always 24.
            writer.Write(pcmBodySize);
            writer.Write((short)AudioFormat);
            writer.Write((short)NumChannels);
            writer.Write(SampleRate);
            writer.Write(ByteRate);
            writer.Write((short)BlockAlign);
            writer.Write((short)BitsPerSample);
            writer.Flush();
        }
        #endregion
    }
}
