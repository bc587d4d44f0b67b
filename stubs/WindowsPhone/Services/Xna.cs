// Stands in for the Windows Phone platform: the XNA parts the phone gives Silverlight apps. The audio
// is a plain device: the host feeds what the microphone hears (Microphone.Feed) and reads back what a
// DynamicSoundEffectInstance played (DynamicSoundEffectInstance.BufferPlayed); their events come on the
// UI thread. The media library's pictures are the files below \My Documents\Pictures of the device root.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using WindowsPhone.Host;

namespace Microsoft.Xna.Framework
{
    public static class FrameworkDispatcher
    {
        /// <summary>On the phone this pumps the XNA events; the stand-in raises them on the UI thread itself.</summary>
        public static void Update() { }
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioChannels { Mono = 1, Stereo = 2 }

    public enum SoundState { Playing, Paused, Stopped }

    public enum MicrophoneState { Started, Stopped }

    public sealed class Microphone
    {
        static readonly Microphone microphone = new Microphone();
        readonly MemoryStream heard = new MemoryStream();
        TimeSpan bufferDuration = TimeSpan.FromSeconds(1);

        Microphone() { State = MicrophoneState.Stopped; }

        public static Microphone Default { get { return microphone; } }

        /// <summary>16-bit mono PCM at this rate.</summary>
        public int SampleRate { get { return 16000; } }

        public MicrophoneState State { get; private set; }

        /// <summary>How much audio each BufferReady brings: 100 to 1000 ms, in steps of 10 ms.</summary>
        public TimeSpan BufferDuration
        {
            get { return bufferDuration; }
            set
            {
                if (value.TotalMilliseconds < 100 || value.TotalMilliseconds > 1000 || value.Ticks % TimeSpan.FromMilliseconds(10).Ticks != 0)
                    throw new ArgumentOutOfRangeException("value", "BufferDuration must be 100 to 1000 ms, in steps of 10 ms.");
                bufferDuration = value;
            }
        }

        public event EventHandler<EventArgs> BufferReady;

        public int GetSampleSizeInBytes(TimeSpan duration)
        {
            return (int)(duration.Ticks * SampleRate / TimeSpan.TicksPerSecond) * 2;
        }

        public void Start()
        {
            lock (heard) { heard.SetLength(0); State = MicrophoneState.Started; }
        }

        public void Stop()
        {
            lock (heard) State = MicrophoneState.Stopped;
        }

        public int GetData(byte[] buffer) { return GetData(buffer, 0, buffer.Length); }

        /// <summary>Takes up to count bytes of what was heard, oldest first; gives the number of bytes taken.</summary>
        public int GetData(byte[] buffer, int offset, int count)
        {
            lock (heard)
            {
                var all = heard.ToArray();
                int n = Math.Min(count, all.Length);
                Array.Copy(all, 0, buffer, offset, n);
                heard.SetLength(0);
                heard.Write(all, n, all.Length - n);
                return n;
            }
        }

        /// <summary>For the host: what the microphone hears (16-bit mono PCM at SampleRate). Heard only while
        /// Started; each full BufferDuration of it raises BufferReady on the UI thread.</summary>
        public void Feed(byte[] pcm)
        {
            int ready;
            lock (heard)
            {
                if (State != MicrophoneState.Started) return;
                heard.Write(pcm, 0, pcm.Length);
                ready = (int)(heard.Length / GetSampleSizeInBytes(bufferDuration));
            }
            for (int i = 0; i < ready; i++)
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    var h = BufferReady;
                    if (h != null) h(this, EventArgs.Empty);
                });
        }
    }

    /// <summary>Plays the 16-bit PCM buffers it is given, one after the other, each taking its own time.</summary>
    public sealed class DynamicSoundEffectInstance : IDisposable
    {
        readonly Queue<byte[]> pending = new Queue<byte[]>();
        Timer timer;

        public DynamicSoundEffectInstance(int sampleRate, AudioChannels channels)
        {
            if (sampleRate < 8000 || sampleRate > 48000) throw new ArgumentOutOfRangeException("sampleRate");
            SampleRate = sampleRate;
            Channels = channels;
            State = SoundState.Stopped;
        }

        /// <summary>For the host: each buffer this instance has played, as it finishes.</summary>
        public static event Action<DynamicSoundEffectInstance, byte[]> BufferPlayed;

        public int SampleRate { get; private set; }
        public AudioChannels Channels { get; private set; }
        public SoundState State { get; private set; }
        public int PendingBufferCount { get { lock (pending) return pending.Count; } }

        /// <summary>Raised on the UI thread when two buffers or fewer are left to play.</summary>
        public event EventHandler<EventArgs> BufferNeeded;

        public void SubmitBuffer(byte[] buffer) { SubmitBuffer(buffer, 0, buffer.Length); }

        public void SubmitBuffer(byte[] buffer, int offset, int count)
        {
            if (buffer == null || count <= 0 || count % (2 * (int)Channels) != 0) throw new ArgumentException("The buffer must hold whole 16-bit samples.");
            var copy = new byte[count];
            Array.Copy(buffer, offset, copy, 0, count);
            lock (pending) pending.Enqueue(copy);
        }

        public void Play()
        {
            lock (pending)
            {
                if (State == SoundState.Playing) return;
                State = SoundState.Playing;
            }
            PlayNext();
        }

        public void Stop()
        {
            lock (pending)
            {
                State = SoundState.Stopped;
                StopTimer();
                pending.Clear();
            }
        }

        void StopTimer()
        {
            if (timer != null) { timer.Dispose(); timer = null; }
        }

        /// <summary>Starts the first pending buffer; when its time has passed, it is played and the next one starts.</summary>
        void PlayNext()
        {
            bool need;
            lock (pending)
            {
                if (State != SoundState.Playing) return;
                need = pending.Count <= 2;
                if (pending.Count > 0)
                {
                    var buffer = pending.Peek();
                    long ms = buffer.Length / (2 * (int)Channels) * 1000L / SampleRate;
                    StopTimer();
                    timer = new Timer(_ => Played(buffer), null, ms, Timeout.Infinite);
                }
            }
            if (need) RaiseBufferNeeded();
        }

        void Played(byte[] buffer)
        {
            lock (pending)
            {
                if (State != SoundState.Playing || pending.Count == 0 || pending.Peek() != buffer) return;
                pending.Dequeue();
            }
            var h = BufferPlayed;
            if (h != null) h(this, buffer);
            PlayNext();
        }

        void RaiseBufferNeeded()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                var h = BufferNeeded;
                if (h != null) h(this, EventArgs.Empty);
            });
        }

        public void Dispose() { Stop(); }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>A picture of the media library: a JPEG file below \My Documents\Pictures.</summary>
    public sealed class Picture : IDisposable
    {
        readonly string file;

        internal Picture(string file, string phonePath)
        {
            this.file = file;
            PhonePath = phonePath;
        }

        /// <summary>The picture's name, as it was saved (no extension).</summary>
        public string Name { get { return Path.GetFileNameWithoutExtension(file); } }

        /// <summary>Its phone path (the stand-in's own, for a camera photo's OriginalFileName).</summary>
        internal string PhonePath { get; private set; }

        public Stream GetImage() { return new MemoryStream(File.ReadAllBytes(file), false); }

        public void Dispose() { }
    }

    public sealed class PictureCollection : IEnumerable<Picture>, IDisposable
    {
        readonly List<Picture> pictures;

        internal PictureCollection(List<Picture> pictures) { this.pictures = pictures; }

        public int Count { get { return pictures.Count; } }

        public Picture this[int index] { get { return pictures[index]; } }

        public IEnumerator<Picture> GetEnumerator() { return pictures.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return pictures.GetEnumerator(); }

        public void Dispose() { }
    }

    public sealed class MediaLibrary : IDisposable
    {
        const string Folder = @"\My Documents\Pictures";

        /// <summary>Every picture of the library (Saved Pictures, Camera Roll, ...), by path.</summary>
        public PictureCollection Pictures
        {
            get
            {
                string root = Device.MapPath(Folder);
                Directory.CreateDirectory(root);
                var files = Directory.GetFiles(root, "*", SearchOption.AllDirectories)
                    .Where(f => new[] { ".jpg", ".jpeg", ".png" }.Contains(Path.GetExtension(f).ToLowerInvariant()))
                    .OrderBy(f => f, StringComparer.Ordinal);
                return new PictureCollection(files.Select(f => new Picture(f, Folder + "\\" + Path.GetRelativePath(root, f).Replace('/', '\\'))).ToList());
            }
        }

        public Picture SavePicture(string name, Stream source) { return Keep("Saved Pictures", name, source); }

        public Picture SavePicture(string name, byte[] imageBuffer) { return Keep("Saved Pictures", name, new MemoryStream(imageBuffer)); }

        /// <summary>Writes the JPEG from the stream's position as name.jpg in the album (name_1.jpg... when taken).</summary>
        internal static Picture Keep(string album, string name, Stream source)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("A picture needs a name.", "name");
            string dir = Device.MapPath(Folder + "\\" + album);
            Directory.CreateDirectory(dir);
            string bare = name.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) ? name.Substring(0, name.Length - 4) : name;
            string file = Path.Combine(dir, bare + ".jpg");
            for (int i = 1; File.Exists(file); i++) file = Path.Combine(dir, bare + "_" + i + ".jpg");
            using (var fs = File.Create(file)) source.CopyTo(fs);
            return new Picture(file, Folder + "\\" + album + "\\" + Path.GetFileName(file));
        }

        public void Dispose() { }
    }
}
