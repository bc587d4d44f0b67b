/*
 * Checks the library's device services on the simulated phone. IsoMedia records from the
 * microphone into a WAV file and plays it back. TileHelper fills both faces of the app tile and
 * runs a periodic agent. wLogger shows notifications and exceptions on the system tray and in a
 * log file. Where a test hooks a static event or changes a logger setting, it puts it back in
 * finally.
 */
using System;
using System.Linq;
using dorriVan;
using dorriVan.Multimedia;
using Localization;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.Audio;
using WindowsPhone.Host;
using wUriHelper;
using Xunit;

namespace Tests.Library
{
    [Collection("phone")]
    public class ServiceTests
    {
        [Fact]
        public void What_the_microphone_hears_is_recorded_saved_as_WAV_loaded_and_played()
        {
            Phone.Use();
            // These 32000 bytes repeat only every 256, so a lost or reordered chunk would show in
            // the comparisons.
            var voice = Enumerable.Range(0, 32000).Select(i => (byte)(i * 7)).ToArray();
            var rec = Ui.Invoke(() => new IsoMedia { FileName = Phone.NewFolder() + ".wav" });
            Ui.Invoke(rec.Record);
            // The simulated microphone is fed after Record, so the bytes go to this recorder.
            Microphone.Default.Feed(voice);
            // State is a localized text and is compared with the resource strings.
            Assert.True(Phone.Until(() => rec.State == wAppResources.Recording));
            Ui.WaitIdle();
            // Save ends recording and leaves the state Ready; Dispose comes before the file is
            // read back.
            Ui.Invoke(rec.Save);
            Assert.Equal(wAppResources.Ready, rec.State);
            Ui.Invoke(rec.Dispose);
            // The WAV data read back equals the fed bytes unchanged.
            Assert.Equal(voice, new WaveFile(Storage.I.GetFileStream(rec.FileName)).Stream.ToArray());

            byte[] played = null;
            Action<DynamicSoundEffectInstance, byte[]> heard = (p, b) => played = b;
            DynamicSoundEffectInstance.BufferPlayed += heard;
            try
            {
                var player = Ui.Invoke(() => new IsoMedia());
                // Loads the WAV from the store into memory and plays it. The buffer played must
                // hold the same bytes, and the state goes to Playing and then back to Ready.
                Ui.Invoke(() => { player.LoadToMemoryStream(rec.FileName); player.Play(); });
                Assert.True(Phone.Until(() => player.State == wAppResources.Playing));
                Assert.True(Phone.Until(() => played != null));
                Assert.Equal(voice, played);
                Assert.True(Phone.Until(() => player.State == wAppResources.Ready));
                Ui.Invoke(player.Dispose);
            }
            finally { DynamicSoundEffectInstance.BufferPlayed -= heard; }
        }

        [Fact]
        public void The_tile_gets_both_faces_and_its_agent_is_restarted()
        {
            Phone.Frame();
            string agent = Phone.NewFolder();
            // Old background images are deleted so the waits below can only pass on files these
            // calls write.
            foreach (var f in new[] { "Background.jpg", "Background2.jpg" }) Storage.I.DeleteFile("Shared/ShellContent/" + f);
            TileHelper.Set("t", "42%", "back", "one\r\ntwo", agent);
            // A second Set with 43% updates the tile again; the first active tile is then read.
            TileHelper.Set("t", "43%", "back", "one\r\ntwo", agent);

            var tile = ShellTile.ActiveTiles.First().Data;
            Assert.True(Phone.Until(() => tile.BackTitle == "back" && tile.BackBackgroundImage != null));
            // Both images live under Shared/ShellContent, the store folder a tile's images are
            // taken from.
            Assert.Equal("isostore:/Shared/ShellContent/Background.jpg", tile.BackgroundImage.OriginalString);
            Assert.Equal("isostore:/Shared/ShellContent/Background2.jpg", tile.BackBackgroundImage.OriginalString);
            // Each file is polled until it is non-empty and starts with 0xFF; an IOException while
            // it is still being written counts as not yet.
            foreach (var f in new[] { "Background.jpg", "Background2.jpg" })
                Assert.True(Phone.Until(() => { try { var jpeg = (System.IO.MemoryStream)Storage.I.GetMemoryStream("Shared/ShellContent/" + f); return jpeg.Length > 0 && jpeg.ToArray()[0] == 0xFF; } catch (System.IO.IOException) { return false; } }));
            // The agent name is registered as a PeriodicTask, and StopAgentIfStarted removes it.
            Assert.IsType<PeriodicTask>(ScheduledActionService.Find(agent));
            TileHelper.StopAgentIfStarted(agent);
            Assert.Null(ScheduledActionService.Find(agent));
        }

        [Fact]
        public void A_notification_shows_on_the_tray_and_hides_after_its_delay()
        {
            Phone.Frame();
            // A 300 ms delay lets the hide be seen within the 3000 ms wait; 5000 is put back
            // afterwards.
            wLogger.DelayNotify = 300;
            try
            {
                wLogger.Notify("hello");
                Assert.True(Phone.Until(() => Ui.TrayText == "hello"));
                // A plain notification shows no running progress. NotifyProgress shows an
                // indeterminate one that stays until NotifyHide.
                Assert.False(Ui.TrayIndicator.IsIndeterminate);
                Assert.True(Phone.Until(() => Ui.TrayText == null, 3000));
                wLogger.NotifyProgress("working");
                Assert.True(Phone.Until(() => Ui.TrayText == "working"));
                Assert.True(Ui.TrayIndicator.IsIndeterminate);
                wLogger.NotifyHide();
                Assert.True(Phone.Until(() => Ui.TrayText == null));
            }
            finally { wLogger.DelayNotify = 5000; }
        }

        [Fact]
        public void An_exception_is_told_on_the_tray_and_written_to_the_log_file()
        {
            Phone.Frame();
            // The text is unique, so a line left in Log.txt by another test cannot satisfy the
            // wait.
            string text = "boom " + Guid.NewGuid();
            wLogger.ToLogFile = true;
            try
            {
                // Setting Exception both writes the message to the log file and puts it on the
                // tray.
                wLogger.I.Exception = new Exception(text);
                Assert.True(Phone.Until(() => Storage.I.GetTextFromFile("Log.txt").Contains(text)));
                Assert.True(Phone.Until(() => Ui.TrayText == text));
            }
            finally { wLogger.ToLogFile = false; wLogger.I.Exception = null; }
        }
    }
}
