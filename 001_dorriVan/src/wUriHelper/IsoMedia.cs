/*
 * Records voice from the default microphone into an in-memory WaveFile (mono, 16-bit, at the
 * microphone's sample rate), plays it back through a DynamicSoundEffectInstance and saves it to a
 * storage file. Record, Play and Save each call Stop first, so recording and playback never run at
 * the same time. A 100 ms DispatcherTimer, started by Record and Play, calls RefreshInfo, which
 * updates the bindable Duration and State strings and raises ChangeState with the current mode.
 * While the microphone runs it appends a chunk to the wave stream every 500 ms.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Audio;
using dorriVan;
using dorriVan.Multimedia;
using Localization;
using System.Windows.Threading;

namespace wUriHelper
{
    public class IsoMedia : NotifyPropertyChanged, IDisposable
    {
        #region Declare
        private String fileName;
        private String state;
        private String duration;
        private Microphone microphone;
        private DynamicSoundEffectInstance player;
        private WaveFile wavFile;
        /// <summary>
        /// The timer runs only between Record or Play and Stop, refreshing Duration and State every
        /// 100 ms while it runs.
        /// </summary>
        private DispatcherTimer dpTimer;
        private DateTime dtStarted;
        #endregion Declare

        #region Contructor
        public IsoMedia()
        {
            microphone = Microphone.Default;
            microphone.BufferReady += new EventHandler<EventArgs>(OnMicrophoneBufferReady);
            // Each BufferReady delivers 500 ms of audio, sized by GetSampleSizeInBytes, and
            // OnMicrophoneBufferReady appends it to the wave stream.
            microphone.BufferDuration = TimeSpan.FromMilliseconds(500);
            wavFile = new WaveFile(1, 16, microphone.SampleRate);
            player = new DynamicSoundEffectInstance(microphone.SampleRate, AudioChannels.Mono);
            player.BufferNeeded += new EventHandler<EventArgs>(player_BufferNeeded);
            dpTimer = new DispatcherTimer();
            dpTimer.Interval = TimeSpan.FromMilliseconds(100);
            dpTimer.Tick += new EventHandler(timer_Tick);
            RefreshInfo();
        }
        public void Dispose()
        {
            dpTimer.Stop();
            microphone.BufferReady -= new EventHandler<EventArgs>(OnMicrophoneBufferReady);
            player.BufferNeeded -= new EventHandler<EventArgs>(player_BufferNeeded);
            player.Dispose();
        }
        #endregion Contructor

        #region Timer
        private void timer_Tick(object sender, EventArgs e)
        {
            RefreshInfo();
        }
        private void RefreshInfo()
        {
            // While idle Duration shows zero; otherwise the elapsed time since dtStarted is
            // formatted through a DateTime, so 75.3 s gives "00:01:15.3".
            Duration = (IsReady) ? "00:00:00" : new DateTime(DateTime.Now.Subtract(dtStarted).Ticks).ToString("HH:mm:ss.f");
            // The microphone is checked before the player, so Recording wins if both are active.
            if (microphone.State == MicrophoneState.Started)
            {
                OnChangeState(enIsoMediaState.Recording);
            }
            else if (player.State == SoundState.Playing)
            {
                OnChangeState(enIsoMediaState.Playing);
            }
            else OnChangeState(enIsoMediaState.Ready);
        }
        #endregion Timer

        #region Properties
        public String FileName
        {
            get { return fileName; }
            set
            {
                if (fileName != value)
                {
                    fileName = value;
                    OnPropertyChanged("FileName");
                }
            }
        }
        private void OnMicrophoneBufferReady(object sender, EventArgs args)
        {
            byte[] buffer = new byte[microphone.GetSampleSizeInBytes(microphone.BufferDuration)];
            microphone.GetData(buffer);
            wavFile.Stream.Write(buffer, 0, buffer.Length);
        }
        private void player_BufferNeeded(object sender, EventArgs e)
        {
            // Play submits the whole recording as one buffer, so zero pending buffers means
            // playback is over.
            if (player.PendingBufferCount == 0) player.Stop();
        }
        #endregion Properties

        #region Event ChangeState
        protected virtual void OnChangeState(enIsoMediaState state)
        {
            switch (state)
            {
                case enIsoMediaState.Ready:
                    State = wAppResources.Ready;
                    break;
                case enIsoMediaState.Playing:
                    State = wAppResources.Playing;
                    break;
                case enIsoMediaState.Recording:
                    State = wAppResources.Recording;
                    break;
            }
            // ChangeState is raised on every call, every 100 ms tick included, even when the mode
            // has not changed; State itself notifies only on a change.
            IsoMediaStateEventHandler handler = ChangeState;
            if (handler != null) handler(this, state);
        }
        public event IsoMediaStateEventHandler ChangeState;
        #endregion Event ChangeState

        public String State
        {
            get { return state; }
            set
            {
                if (state != value)
                {
                    state = value;
                    OnPropertyChanged("State");
                }
            }
        }

        public String Duration
        {
            get { return duration; }
            set
            {
                if (duration != value)
                {
                    duration = value;
                    OnPropertyChanged("Duration");
                }
            }
        }

        public Boolean IsReady
        {
            // Ready only when neither device is active; a paused player counts as not ready.
            get { return (microphone.State == MicrophoneState.Stopped && player.State == SoundState.Stopped); }
        }

        public void Record()
        {
            Stop();
            dtStarted = DateTime.Now;
            // Resetting the position and length discards the previous recording before new data is
            // appended.
            wavFile.Stream.Position = 0;
            wavFile.Stream.SetLength(0);
            microphone.Start();
            dpTimer.Start();
        }
        public void Play()
        {
            Stop();
            dtStarted = DateTime.Now;
            // With nothing recorded the player is not started, but the timer still runs and
            // reports Ready.
            if (wavFile.Stream.Length > 0)
            {
                byte[] soundData = new byte[wavFile.Stream.Length];
                wavFile.Stream.Position = 0;
                wavFile.Stream.Read(soundData, 0, soundData.Length);
                player.SubmitBuffer(soundData);
                player.Play();
            }
            dpTimer.Start();
        }
        public void Stop()
        {
            dpTimer.Stop();
            if (microphone.State == MicrophoneState.Started) microphone.Stop();
            // A paused player is also brought to Stopped, so IsReady becomes true.
            if (player.State == SoundState.Playing || player.State == SoundState.Paused) player.Stop();
            // Refreshing here publishes Ready and a zero Duration at once, since the timer no
            // longer ticks.
            RefreshInfo();
        }

        public void Save()
        {
            Stop();
            // Writes the recording through WaveFile.Write to a stream that Storage creates for
            // FileName, so FileName must be set first.
            if (microphone.State == MicrophoneState.Stopped)
            {
                using (System.IO.FileStream fs = Storage.I.CreateFileStream(FileName))
                {
                    wavFile.Write(fs);
                }
            }
        }

        public void LoadToMemoryStream(String fullFileName)
        {
            using (Stream ws = Storage.I.GetFileStream(fullFileName))
            {
                wavFile.Read(ws);
            }
        }
    }
}
