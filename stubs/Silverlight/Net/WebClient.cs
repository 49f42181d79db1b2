// Headless stand-in for Silverlight's System.Net.WebClient (OpenReadAsync): relative URIs are files of the site, here the game's output folder.
#pragma warning disable CS0436 // this assembly itself still sees the BCL's System.Net.WebClient; this one replaces it for the game
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Interop;

namespace System.Net
{
    public class WebClient
    {
        static readonly HttpClient http = new HttpClient();

        public bool IsBusy { get; private set; }
        public event OpenReadCompletedEventHandler OpenReadCompleted;
        public event DownloadProgressChangedEventHandler DownloadProgressChanged;

        // Reads in the background; progress and completion are raised on the thread that asked (the UI thread).
        public void OpenReadAsync(Uri address)
        {
            if (IsBusy)
                throw new NotSupportedException("WebClient does not support concurrent I/O operations.");
            IsBusy = true;
            SynchronizationContext caller = SynchronizationContext.Current ?? PluginHost.Context ?? new SynchronizationContext();
            Task.Run(async () =>
            {
                var result = new MemoryStream();
                Exception error = null;
                try
                {
                    Uri uri = PluginHost.Resolve(address);
                    using (Stream stream = uri.IsFile ? File.OpenRead(uri.LocalPath) : await http.GetStreamAsync(uri))
                    {
                        long total = stream.CanSeek ? stream.Length : -1;
                        var buffer = new byte[65536];
                        int read;
                        while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            result.Write(buffer, 0, read);
                            int percent = total > 0 ? (int)(result.Length * 100 / total) : 0;
                            caller.Post(_ =>
                            {
                                if (DownloadProgressChanged != null)
                                    DownloadProgressChanged(this, new DownloadProgressChangedEventArgs(percent));
                            }, null);
                        }
                    }
                    result.Position = 0;
                }
                catch (Exception e)
                {
                    error = e is FileNotFoundException || e is DirectoryNotFoundException ? new WebException("The remote server returned an error: NotFound.", e) : e;
                }
                caller.Post(_ =>
                {
                    IsBusy = false;
                    if (OpenReadCompleted != null)
                        OpenReadCompleted(this, new OpenReadCompletedEventArgs(error == null ? result : null, error));
                }, null);
            });
        }
    }

    public class DownloadProgressChangedEventArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Carries only the percentage, where Silverlight's arguments also report BytesReceived and
        /// TotalBytesToReceive.
        /// </summary>
        internal DownloadProgressChangedEventArgs(int progressPercentage) : base(progressPercentage, null)
        {
        }
    }

    public class OpenReadCompletedEventArgs : AsyncCompletedEventArgs
    {
        readonly Stream result;

        /// <summary>
        /// Cancelled is always false and UserState always null here, since this stub has no
        /// CancelAsync and no OpenReadAsync overload that takes a user state, both of which
        /// Silverlight's WebClient has.
        /// </summary>
        internal OpenReadCompletedEventArgs(Stream result, Exception error) : base(error, false, null)
        {
            this.result = result;
        }

        // Throws when the request failed, as Silverlight's does.
        public Stream Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return result;
            }
        }
    }

    public delegate void OpenReadCompletedEventHandler(object sender, OpenReadCompletedEventArgs e);
    public delegate void DownloadProgressChangedEventHandler(object sender, DownloadProgressChangedEventArgs e);
}
