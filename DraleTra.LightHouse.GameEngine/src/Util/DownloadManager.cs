/*
 * Downloads queued URIs one at a time with a single WebClient. Each request's stream is passed to
 * its callback, and overall progress is reported as a fraction of the queue. AddToDownload
 * enqueues an item and starts it if the client is idle. The completion handler dequeues the
 * finished item, reports progress, and either starts the next item or raises QueueEmptied. The
 * finished item stays at the head of the queue while it downloads.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Net;
using System.IO;

namespace DraleTra.LightHouse.GameEngine.Util
{
    public class DownloadManager
    {
        /// <summary>
        /// The only instance, created when the class is first used.
        /// </summary>
        private static DownloadManager instance = new DownloadManager();

        private DownloadManager()
        {
            streamsRead  = 0;
            webClient = new WebClient();
            webClient.OpenReadCompleted += new OpenReadCompletedEventHandler(webClient_OpenReadCompleted);
            webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(webClient_DownloadProgressChanged);
            toDownload = new Queue<DownloadInfo>();
        }

        public static DownloadManager Current { 
            get { return instance; } 
        }
        
        public delegate void PostDownload(Stream stream);

        private Queue<DownloadInfo> toDownload;
        private WebClient webClient;

        public DownloadInfo AddToDownload(Uri uri, PostDownload postDownloadCallback)
        {
            DownloadInfo dinfo = new DownloadInfo(uri, postDownloadCallback);
            // If a download is already running, the item waits. The completion handler starts it
            // later.
            toDownload.Enqueue(dinfo);
            ProcessDownloads();
            return dinfo;
        }

        public DownloadInfo AddToDownload(string relativeUri, PostDownload postDownloadCallback)
        {
            // The relative URI is passed to WebClient unchanged.
            Uri uri = new Uri(relativeUri, UriKind.Relative);
            return AddToDownload(uri, postDownloadCallback);
        }

        private void ProcessDownloads()
        {
            // WebClient allows one request at a time, so nothing starts while IsBusy. The head
            // item is peeked, not removed.
            if (toDownload.Count > 0 && !webClient.IsBusy)
                webClient.OpenReadAsync(this.toDownload.Peek().Uri);
        }
        
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        public event EventHandler QueueEmptied;

        public int RemainingCount { get {return toDownload.Count;} }
        public int ReadCount { get { return streamsRead; } }
        /// <summary>
        /// After a reset, progress is computed again from the remaining items only.
        /// </summary>
        public void ResetReadCount() { streamsRead = 0; }
        private int streamsRead;

        /// <summary>
        /// The finished item is still at the head of the queue, so it is dequeued here. A failed or
        /// cancelled request has no result: its callback is skipped and the queue moves on.
        /// </summary>
        private void webClient_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            DownloadInfo dinfo = toDownload.Dequeue();
            if (e.Error == null && !e.Cancelled)
            {
                dinfo.SetStream(e.Result);
                if(dinfo.PostDownloadMethod != null)
                    dinfo.PostDownloadMethod(dinfo.Stream);
                streamsRead++;
            }
            // Reports 0 for the next file once the finished item has been dequeued and counted.
            // Example: with 3 items, after the first succeeds, 1/3 is reported.
            OnProgressChanged(0);
            if (toDownload.Count == 0)
            {
                if (QueueEmptied != null)
                    QueueEmptied(this, EventArgs.Empty);
            }
                
            else
                ProcessDownloads();
        }

        private void webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            OnProgressChanged(e.ProgressPercentage / 100.0);
        }

        private void OnProgressChanged(double currentFileProgress)
        {
            if (ProgressChanged != null)
            {
                double totalProgress;
                // The total counts the file in progress, because it is still queued. A failed item
                // leaves both counts, so the total shrinks.
                double total = RemainingCount + streamsRead;
                if (total >= 1.0)
                {
                    double rTotal = 1.0 / total;
                    // Example: 1 read and 2 remaining, with the current file at 50%, gives 0.5/3 +
                    // 1/3 = 0.5.
                    totalProgress = (rTotal * currentFileProgress) + (streamsRead / total);
                }
                else
                    totalProgress = currentFileProgress;

                ProgressChanged(this, new ProgressChangedEventArgs(totalProgress));
            }
        }
    }
}
