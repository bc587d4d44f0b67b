/*
 * Round-trips a WAV file through a memory stream and checks how 8-bit samples are mixed into
 * existing data. Only WaveFile is used, with no phone host.
 */
using System.IO;
using System.Text;
using dorriVan.Multimedia;
using Xunit;

namespace Tests.Library
{
    public class WaveFileTests
    {
        [Fact]
        public void A_wave_written_then_read_gives_its_format_and_data()
        {
            var wave = new WaveFile(2, 16, 8000);
            wave.SetData(new byte[] { 1, 2, 3, 4 }, 1);
            var file = new MemoryStream();
            wave.Write(file);

            byte[] bytes = file.ToArray();
            // The RIFF tag is at byte 0 and the WAVE form type at byte 8, after the four-byte
            // size.
            Assert.Equal("RIFF", Encoding.ASCII.GetString(bytes, 0, 4));
            Assert.Equal("WAVE", Encoding.ASCII.GetString(bytes, 8, 4));
            var read = new WaveFile(new MemoryStream(bytes));
            Assert.Equal(2, read.NumChannels);
            Assert.Equal(16, read.BitsPerSample);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, read.Stream.ToArray());
        }

        [Fact]
        public void Mixing_adds_samples_around_0x80_clamps_and_stops_at_the_data_end()
        {
            var wave = new WaveFile(1, 8, 8000);
            wave.SetData(new MemoryStream(new byte[] { 0x40, 0xC0, 0x00, 0x90 }));
            // Per byte, the result is old + added − 0x80. 0x40+0x60 gives 0x20, 0xC0+0xE0 clamps
            // to 0xFF, 0x00+0x00 gives the low clamp shown as 0x01, 0x90+0x90 gives 0xA0, and the
            // fifth byte lies past the data.
            wave.MixData(new byte[] { 0x60, 0xE0, 0x00, 0x90, 0x90 }, 0);
            // From offset 3, 0x90 added to 0xA0 gives 0xB0; the second byte is past the end and
            // dropped.
            wave.MixData(new MemoryStream(new byte[] { 0x90, 0x90 }), 3);

            Assert.Equal(new byte[] { 0x20, 0xFF, 0x01, 0xB0 }, wave.Stream.ToArray());
        }
    }
}
