// Stands in for the Windows Phone platform: the launchers and choosers. A launcher tells the host what
// was asked (WindowsPhone.Host.Device.Tell); the camera takes the photo the host gives (Device.Camera),
// keeps it in the media library's camera roll and completes on the UI thread.
using System;
using System.IO;
using System.Windows;
using Microsoft.Xna.Framework.Media;
using WindowsPhone.Host;

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult { None, OK, Cancel }

    public class TaskEventArgs : EventArgs
    {
        public TaskEventArgs(TaskResult taskResult) { TaskResult = taskResult; }
        public TaskResult TaskResult { get; set; }
    }

    public class PhotoResult : TaskEventArgs
    {
        public PhotoResult(TaskResult taskResult) : base(taskResult) { }
        public Stream ChosenPhoto { get; internal set; }
        public string OriginalFileName { get; internal set; }
    }

    public abstract class ChooserBase<TTaskEventArgs> where TTaskEventArgs : TaskEventArgs
    {
        public event EventHandler<TTaskEventArgs> Completed;

        public abstract void Show();

        /// <summary>Raises Completed on the UI thread, as when the phone returns to the app.</summary>
        protected void FireCompleted(object sender, TTaskEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                var h = Completed;
                if (h != null) h(sender, e);
            });
        }
    }

    public sealed class CameraCaptureTask : ChooserBase<PhotoResult>
    {
        public override void Show()
        {
            Device.Tell("Camera: take a photo");
            var camera = Device.Camera;
            Stream photo = camera == null ? null : camera();
            if (photo == null)
            {
                FireCompleted(this, new PhotoResult(TaskResult.Cancel));
                return;
            }
            var picture = MediaLibrary.Keep("Camera Roll", "WP_" + DateTime.Now.ToString("yyyyMMdd_HHmmssfff") + ".jpg", photo);
            FireCompleted(this, new PhotoResult(TaskResult.OK) { ChosenPhoto = picture.GetImage(), OriginalFileName = picture.PhonePath });
        }
    }

    public sealed class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }

        public void Show()
        {
            Device.Tell("Email draft: To " + To + ", Subject " + Subject + ", Body " + Body);
        }
    }

    public sealed class WebBrowserTask
    {
        public Uri Uri { get; set; }

        public void Show()
        {
            if (Uri == null) throw new InvalidOperationException("WebBrowserTask needs a Uri.");
            Device.Tell("Browser opens " + Uri.OriginalString);
        }
    }
}
