/*
 * Plays one MP3 through a fixed pool of MediaElements so the same sound can overlap itself. Each
 * element gets its own in-memory copy of the source stream, and BuffersLoaded fires once all of
 * them have opened. PlaySound hands out elements in turn, no more often than MinTimeInBetweenPlays
 * allows. When an element finishes, it is reloaded from a fresh copy so it can play again. The
 * source is either a stream given directly or a URI fetched through DownloadManager.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using DraleTra.LightHouse.GameEngine.Media;
using System.Windows.Resources;
using DraleTra.LightHouse.GameEngine.Util;

namespace DraleTra.LightHouse.GameEngine.Sounds
{
    public class BufferedSound3 : BaseSound
    {
        public event EventHandler BuffersLoaded;

        /// <summary>
        /// Default spacing of 100 ms between plays.
        /// </summary>
        public TimeSpan MinTimeInBetweenPlays = new TimeSpan(0, 0, 0, 0, 100);

        private BufferedSound3(int bufferCount)
        {
            
            currentBufferIdx = 0;
            loadedCount = 0;
            this.bufferCount = bufferCount;
            buffers = new List<MediaElement>(bufferCount);
            bufferSources = new Dictionary<MediaElement, Stream>(bufferCount);
            lastPlayTime = TimeSpan.Zero;

            for (int i = 0; i < bufferCount; i++)
            {
                MediaElement newElement = new MediaElement();
                newElement.AutoPlay = false;
                newElement.MediaFailed += new EventHandler<ExceptionRoutedEventArgs>(buffer_MediaFailed);
                newElement.MediaEnded += new RoutedEventHandler(buffer_MediaEnded);
                // Each element joins the game's sound collection as soon as it is created, before
                // any source is set.
                GameManager.Current.Sounds.CollectionToAddTo.Add(newElement);
                buffers.Add(newElement);
            }
        }

        public BufferedSound3(string relativeUri, int bufferCount) : this(new Uri(relativeUri, UriKind.Relative), bufferCount) { }
        public BufferedSound3(Uri uri, int bufferCount) : this(bufferCount)
        {

            // The buffers are filled in the download callback, so BuffersLoaded can fire long
            // after construction.
            DownloadManager.Current.AddToDownload(uri, (s) => {
                SetBuffersFromStream(s);
            });
        }
        
        public BufferedSound3(Stream stream, int bufferCount)
            : this(bufferCount)
        {
            SetBuffersFromStream(stream);
        }

        private void SetBuffersFromStream(Stream stream)
        {
            // The source is kept so buffer_MediaEnded can copy it again for reloads.
            source = stream;
            foreach (MediaElement me in buffers)
            {
                me.MediaOpened += new RoutedEventHandler(buffer_MediaOpened);
                // Each element reads its own stream independently. Adding to the dictionary throws
                // on a second call, so an instance takes only one source.
                bufferSources.Add(me, CopyStream(source));
                me.SetSource(new Mp3MediaStreamSource(bufferSources[me]));
            }
        }

        void buffer_MediaOpened(object sender, RoutedEventArgs e)
        {
            MediaElement me = (MediaElement)sender;
            // Unsubscribed after the first open, so reloads after playback don't add to
            // loadedCount again.
            me.MediaOpened -= new RoutedEventHandler(buffer_MediaOpened);
            loadedCount++;
            // Fires once, when the last of the bufferCount elements has opened.
            if (loadedCount == bufferCount && BuffersLoaded != null)
            {
                BuffersLoaded(this, EventArgs.Empty);
            }
        }

        private MemoryStream CopyStream(Stream stream)
        {
            int read;
            MemoryStream mem = new MemoryStream();
            byte[] buffer = new byte[32768];
            // Rewinds the source first, so the source must be seekable; the copy is rewound before
            // it is returned.
            stream.Position = 0;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                mem.Write(buffer, 0, read);
            }
            mem.Position = 0;
            return mem;
        }

        int loadedCount;
        List<MediaElement> buffers;
        Dictionary<MediaElement, Stream> bufferSources;
        Stream source;
        int bufferCount;
        TimeSpan lastPlayTime;
        int currentBufferIdx;

        internal override void VolumeChange(double amountOfChange)
        {
            foreach (MediaElement me in buffers)
            {
                // The change is relative: volume 0.5 with 0.2 becomes 0.6, and -1 silences the
                // element.
                me.Volume += me.Volume * amountOfChange;
            }
        }

        /// <summary>
        /// Play the sound buffer
        /// </summary>
        /// <param name="volume">between 0 and 1</param>
        /// <param name="balance">between -1 and 1</param>
        public override MediaElement PlaySound(double volume, double balance)
        {
            // Compares the clock's ticks, so the spacing check is based on the clock time of the
            // last play and runs on past midnight.
            if (lastPlayTime + MinTimeInBetweenPlays < new TimeSpan(DateTime.UtcNow.Ticks))
            {
                // Round-robin: with three buffers, plays use 0, 1, 2, 0 and so on. bufferCount
                // must be at least 1 here.
                MediaElement me = buffers[currentBufferIdx];
                currentBufferIdx++;
                if (currentBufferIdx >= bufferCount)
                {
                    currentBufferIdx = 0;
                }
                // An element that is still playing restarts from the beginning, which cuts off its
                // previous play.
                me.Position = TimeSpan.Zero;
                me.Volume = volume;
                me.Balance = balance;
                me.Play();
                lastPlayTime = new TimeSpan(DateTime.UtcNow.Ticks);
                return me;
            }
            // Too soon after the previous play, nothing is played and null is returned.
            return null;
        }

        void buffer_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
        }

        void buffer_MediaEnded(object sender, RoutedEventArgs e)
        {
            MediaElement me = (MediaElement)sender;
            me.Stop();
            // A new copy replaces the consumed stream so the element can open and play again.
            bufferSources[me] = CopyStream(source);
            me.SetSource(new Mp3MediaStreamSource(bufferSources[me]));
        }

        override public void StopSound()
        {
            foreach (MediaElement me in buffers)
            {
                me.Stop();
            }
        }
    }
}
